/*
 * Triples the launch number, hides the text and skips colour and sprite refreshes.
 */
namespace BelmeRix
{
	public class CNBPlaneNoTextBrick : CNBPlaneBrick
	{
		private void Awake()
		{
			base.Awake();
			doRefreshBrickUI = delegate
			{
				_curNumber *= 3f;
				_numberText.text = string.Empty;
				canChangeBrickColor = false;
				canShowBrickText = false;
			};
		}
	}
}
