/*
 * Hides the text and skips all colour and sprite refreshes, keeping the launch number.
 */
namespace BelmeRix
{
	public class CNBPlaneGoldenBrick : CNBPlaneBrick
	{
		private void Awake()
		{
			base.Awake();
			doRefreshBrickUI = delegate
			{
				_numberText.text = string.Empty;
				canChangeBrickColor = false;
				canShowBrickText = false;
			};
		}
	}
}
