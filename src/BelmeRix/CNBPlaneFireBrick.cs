/*
 * Triples the launch number, hides the text, and ignores bullet damage, so it despawns at the
 * bottom border.
 */
namespace BelmeRix
{
	public class CNBPlaneFireBrick : CNBPlaneBrick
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
				canAttack = false;
				ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
			};
		}
	}
}
