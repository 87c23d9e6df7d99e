/*
 * Triples the launch number and still shows it, with no colour or sprite refresh.
 */
namespace BelmeRix
{
	public class CNBPlaneIceBrick : CNBPlaneBrick
	{
		private void Awake()
		{
			base.Awake();
			doRefreshBrickUI = delegate
			{
				_curNumber *= 3f;
				canChangeBrickColor = false;
				ShowBrickScore();
				ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
			};
		}
	}
}
