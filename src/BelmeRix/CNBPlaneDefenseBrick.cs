/*
 * Cuts each hit's damage to a quarter and refreshes the number and colour without reloading
 * sprites.
 */
namespace BelmeRix
{
	public class CNBPlaneDefenseBrick : CNBPlaneBrick
	{
		private void Awake()
		{
			base.Awake();
			doRefreshBrickUI = delegate
			{
				defenseParam = 4f;
				canChangeBrickColor = false;
				ShowBrickScore();
				RefreshBrickColor(false);
				ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
			};
		}
	}
}
