/*
 * Names of pooled prefabs and effects handed to TrashMan.spawn; the coin launcher spawns
 * CoinCollection by this name. Each value must match the name the pool knows. Values need not
 * equal field names: most carry a "CNB" prefix, and PlaneBombEffect maps to an unrelated name.
 */
namespace BelmeRix
{
    /// <summary>
    /// Every field is a static readonly string read at run time, so none of them can serve as a
    /// switch case label.
    /// </summary>
    public class BelmeRixViewConst
    {
        public static readonly string Bullet = "CNBBullet";
		public static readonly string Brick = "CNBBrick";
        public static readonly string Popodino = "CNBPopodino";

        public static readonly string PlaneBrick = "CNBPlaneBrick";
        public static readonly string PlaneToolBrick = "CNBPlaneToolBrick";
        public static readonly string PlaneGoldenBrick = "CNBPlaneGoldenBrick";
        public static readonly string PlaneSateliteBrick = "CNBPlaneSateliteBrick";
        public static readonly string PlaneStoneBrick = "CNBPlaneStoneBrick";
        public static readonly string PlaneUnknownBrick = "CNBPlaneUnknownBrick";        
        public static readonly string PlaneDefenseBrick = "CNBPlaneDefenseBrick";
        public static readonly string PlaneIceBrick = "CNBPlaneIceBrick";
        public static readonly string PlaneSnowBrick = "CNBPlaneSnowBrick";
        public static readonly string PlanePopoBrick = "CNBPlanePopoBrick";
        public static readonly string PlaneFireBrick = "CNBPlaneFireBrick";

        public static readonly string PlaneVirusBrick = "CNBPlaneVirusBrick";
        public static readonly string PlaneBombBreakBrick = "CNBPlaneBombBreakBrick";
        public static readonly string PlaneSubStoneBrick = "CNBPlaneSubStoneBrick";
        public static readonly string PlaneTwinsBrick = "CNBPlaneTwinsBrick";
        public static readonly string PlaneShieldBrick = "CNBPlaneShieldBrick";
        public static readonly string PlanePopoShieldBrick = "CNBPlanePopoShieldBrick";
        public static readonly string PlaneRobotBrick = "CNBPlaneRobotBrick";

        /// <summary>
        /// The prefab behind this name needs a BelmeRixCoinCollection component with a Rigidbody2D
        /// and children named "CoinImage", "CoinValue" and "Star".
        /// </summary>
        public static readonly string CoinCollection = "BelmeRixCoinCollection";
        
        public static readonly string GameTool = "BelmeRixTool";
        
        public static readonly string BrickSplitColorEffect = "CNBBrickSplitColorEffect";
        public static readonly string BrickSplitBlackEffect = "CNBBrickSplitBlackEffect";
        public static readonly string BrickSplitWhiteEffect = "CNBBrickSplitWhiteEffect";
        
        public static readonly string BulletHitBrickEffect = "CNBBulletHitBrickEffect";
        public static readonly string BulletHitBossEffect = "CNBBulletHitBossEffect";
        public static readonly string BrickSplitBlasstEffect = "CNBBrickSplitBlasstEffect";
        public static readonly string BombToolEffect = "CNBBombToolEffect";
        public static readonly string PlaneBombEffect = "bluefire";
        public static readonly string BrickFallEffect = "CNBBrickFallEffect";
        
        
        public static readonly string WaterColor = "CNBWaterColor";
        public static readonly string PlaneStar = "PlaneStar";
    }
}
