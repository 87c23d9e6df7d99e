/*
 * Holds the tuning constants and config tables for a brick-shooting game with cannon, Popodino and
 * plane modes, and makes the random rolls that turn those tables into brick health, drop amounts,
 * launch chances and reward multiples. Init loads every table once, builds the plane-mode prefab
 * name set, and then calls PreLoadDataStartLevel, which caches the rows for the current level,
 * filters the drop types and sets difficulty from the fail count. The Get and Can methods read
 * those cached fields, so they depend on both calls having run for the current level and mode.
 * Most lookups walk a stage list, take the row whose (StartPercent, EndPercent] range holds a
 * percent, and read that row's per-ID column through the private mapping helpers near the end. All
 * state is static and shared, and each PreLoadDataStartLevel call overwrites the Cur* and
 * MeetRequirements* fields.
 */
using CNBData;
using BelmeRixModel;
using CNBRoot;
using CNBUtil;
using CNBView;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
    /// <summary>
    /// All members are static, so every caller shares one copy of the loaded tables and the
    /// per-level cache. Init must run before any Get or Can method that reads a table.
    /// </summary>
    public static class BelmeRixDataSetting
    {
        /// <summary>
        /// 飞弹发射速度
        /// </summary>
        public static readonly float BulletMoveUpSpeed = 80;

        public static readonly float BulletMoveUpSpeedPlaneMode = 60;

        /// <summary>
        /// 基础速度系数
        /// </summary>
        public static readonly float BaseBulletFireSpeed = 1f;

        /// <summary>
        /// 基础威力系数
        /// </summary>
        public static readonly float BaseBulletFirePower = 1f;

        /// <summary>
        /// 两条射线发射速度（米/秒）
        /// </summary>
        public static readonly float BulletLaunchSplitLinesFireSpeed = 20f;

        /// <summary>
        /// 定帧小球发射特效时间
        /// </summary>
        public static readonly float BulletLaunchFixedFrameBaseTime = 0.0173f;

        /// <summary>
        /// 砖块变小系数
        /// </summary>
        public static readonly float SmallScale = 0.97f;

        /// <summary>
        /// 砖块变大系数
        /// </summary>
        public static readonly float BigScale = 1.03f;

        #region Game Screen Size
        /// <summary>
        /// Set by Init. The y value is the design resolution height, and x is the real screen width
        /// scaled by the same height ratio, so the border keeps the screen's aspect ratio in design
        /// units.
        /// </summary>
        public static Vector2 ScreenBorderSize;
        #endregion

        public const float PopodinoModeBrickSize = 104f;

        #region Brick
        #region Brick Attributes
        /// <summary>
        /// 发射速度
        /// </summary>
        public static readonly Vector2 BrickInitialLaunchSpeed = new Vector2(8f, 0);

        /// <summary>
        /// 砖块分裂角度
        /// </summary>
        public static readonly List<float> BrickSplitInitialAngle= new List<float> { 60, 70, 72 };

        /// <summary>
        /// 砖块分裂自转角速度
        /// </summary>
        public static readonly float BrickAllLifeAngleVelocity = 28;

        /// <summary>
        /// 分裂初始速度
        /// </summary>
        public static readonly List<float> BrickSplitInitialSpeed = new List<float> { 16.877178f, 20.376781f, 21.670230f };

        /// <summary>
        /// 碰撞砖块弹射速度
        /// </summary>
        public static readonly List<Vector2> BrickBouncingSpeed = new List<Vector2> { new Vector2(8.15f, 21f), new Vector2(8.15f, 24f), new Vector2(8.15f, 27f), new Vector2(8.15f, 30f) };

        /// <summary>
        /// 砖块下落重力
        /// </summary>
        public static readonly List<float> BrickFallDownGravityScale = new List<float> { 4.913611f, 5.303948f, 5.640625f, 5.933596f };

        /// <summary>
        /// 砖块初始化平移时间
        /// </summary>
        public static readonly List<float> BrickInitialTranslationTime = new List<float>() { 0.42f, 0.90f, 1.32f, 1.80f };

        /// <summary>
        /// 砖块被击中改变大小外形时间
        /// </summary>
        public static readonly float HitBrickChangeSizeTime = 0.03f;

        /// <summary>
        /// 砖块被击中改变大小
        /// </summary>
        public static readonly float HitBrickChangeSize = 1.15f;

        #endregion
        #region Config
        /// <summary>
        /// Filled by Init from the level-bricks table and exposed for readers outside this class.
        /// </summary>
        public static Dictionary<int, CNBLevelBrickCountControllModel> LevelBrickCountControllDic;
        public static readonly List<float> BrickLaunchHeightList = new List<float> { 0.6f, 0.8f }; 
        public static readonly List<float> BrickSizeList = new List<float> { 130, 200, 300, 400 };
        /// <summary>
        /// Stage rows with StartPercent, EndPercent and an ID. GetSingleBrickScoreByPercent and
        /// GetSingleBrickPartByPercent pick a row by percent. The min/max helpers for all three
        /// modes also iterate it to get stage IDs. Each ID selects one of the S1 to S4 parameter
        /// pairs.
        /// </summary>
        private static List<DALTALINSingleBrickScoreStageCountModel> SingleBrickScoreStageCountConfig;
        /// <summary>
        /// Popodino's own stage rows, read only by GetSinglePopodinoPartByPercent.
        /// </summary>
        private static List<DALTALINSingleBrickScoreStageCountModel> SinglePopodinoScoreStageCountConfig;
        /// <summary>
        /// Keyed by BelmeRixData.GameLevel when PreLoadDataStartLevel picks the current row. Each
        /// row carries S1 to S4 P1/P2 pairs and a LevelParameter.
        /// </summary>
        private static Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel> SingleBrickScoreStageLevelParameterCountConfig;
        /// <summary>
        /// Same row shape as the cannon table, but the Popodino score helpers read it through the
        /// cached current-level row.
        /// </summary>
        private static Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel> PopodinoModeBrickScoreStageLevelParameterCountConfig;
        /// <summary>
        /// Keyed by BelmeRixData.GameLevel. The current row's Row count drives
        /// GetCurLevelPopodinoBricksCount.
        /// </summary>
        private static Dictionary<int, DALTALINPopodinoModeBrickArrangeModel> PopodinoModeBrickArrangeModelConfig;
        /// <summary>
        /// Current-level row cached by PreLoadDataStartLevel, so score rolls during play need no
        /// dictionary lookup.
        /// </summary>
        private static DALTALINSingleBrickScoreLevelParameterModel CurLevelSingleBrickScoreStageLevelParameterCountConfig;
        /// <summary>
        /// Current-level Popodino parameter row. GetSinglePopodinoScoreByPart and
        /// GetMinAndMaxPopodinoModeBrickScoreAtCurLevel read it.
        /// </summary>
        private static DALTALINSingleBrickScoreLevelParameterModel CurLevelPopodinoModeBrickScoreStageLevelParameterCountConfig;
        /// <summary>
        /// Public current-level Popodino arrange row, set by PreLoadDataStartLevel and read by
        /// GetCurLevelPopodinoBricksCount.
        /// </summary>
        public static DALTALINPopodinoModeBrickArrangeModel CurLevelPopodinoModeBrickArrangeCountConfig;

        //特殊规则:时间内必出
        public static float BrickLaunchWaitForSecondsForLast = 3;
        /// <summary>
        /// Both wait times start at 3 and 2 seconds. PreLoadDataStartLevel overwrites them with the
        /// difficulty row whose fail-count range holds the current fail count. If no row matches,
        /// they keep their previous values.
        /// </summary>
        public static float BrickLaunchWaitForSecondsForLastBrickCrash = 2;

        /// <summary>
        /// Stage rows by percent. The matching row's ID picks S1 to S4 density from the after-crash
        /// table.
        /// </summary>
        private static List<CNBBrickLaunchOpportunityStageCountModel> BrickLaunchOpportunityStageCountConfig;
        /// <summary>
        /// Keyed by the small-brick count that CanLaunchBrickAfterBrickSmallBrick receives. A count
        /// with no row throws KeyNotFoundException when the dictionary is indexed.
        /// </summary>
        private static Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> BrickLaunchOpportunityAfterCrashBrickAppearDensityConfig;
        /// <summary>
        /// Keyed by small-brick count as well. CanLaunchBrickNotCrashBrickInTime reads its Density
        /// directly, with no stage step.
        /// </summary>
        private static Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig; 

        /// <summary>
        /// Cannon-mode coin stage rows. Each row holds weights DropCoinType1 to DropCoinType7 for
        /// one percent range.
        /// </summary>
        private static List<CNBBrickSplitDropCoinStageDensityModel> DropCoinStageDensityConfig;
        /// <summary>
        /// Popodino coin stage rows. GetBrickSplitDropCoinTotalValueByPercent chooses between this
        /// list and the cannon list by CurGameMode.
        /// </summary>
        private static List<CNBBrickSplitDropCoinStageDensityModel> PopodinoDropCoinStageDensityConfig;
        /// <summary>
        /// Gem stage rows for every mode. Each row holds a probability for gem types 101 to 104.
        /// </summary>
        private static List<DALTALINBrickSplitDropGemStageProbabilityModel> DropGemStageProbabilityConfig;
        /// <summary>
        /// Type rows that hold both coin and gem entries. FilterRequirementDropType separates them
        /// by DropType and by EffectiveCondition.
        /// </summary>
        private static Dictionary<int, DALTALINBrickSplitDropCoinTypeModel> DropCoinTypeConfig;
        /// <summary>
        /// Popodino version of the type table. FilterRequirementDropType uses it only when the mode
        /// is Popodino.
        /// </summary>
        private static Dictionary<int, DALTALINBrickSplitDropCoinTypeModel> PopodinoDropCoinTypeConfig;

        /// <summary>
        /// Coin type rows allowed at the current level and mode, keyed by model ID. They are
        /// rebuilt in place on every PreLoadDataStartLevel call.
        /// </summary>
        private static Dictionary<int, DALTALINBrickSplitDropCoinTypeModel> MeetRequirementsDropCoinTypeModels;
        /// <summary>
        /// Gem type rows allowed at the current level and mode. They are rebuilt the same way and
        /// read by GetBrickSplitDropGemByPercent.
        /// </summary>
        private static Dictionary<int, DALTALINBrickSplitDropCoinTypeModel> MeetRequirementsDropGemTypeModels;

        /// <summary>
        /// Rows with an inclusive MinFailTimes to MaxFailTimes range. Each row supplies the two
        /// wait times and CurLevelDegreeOfDifficulty.
        /// </summary>
        private static List<DALTALINCurFailTimesLevelDifficultyDynamicChangeModel> CurFailTimesLevelDifficultyDynamicChangeConfig;
        /// <summary>
        /// Rows with an inclusive LevelMin to LevelMax range, holding the level-up multiples, the
        /// fail multiples and their weights.
        /// </summary>
        private static List<BelmeRixResultRewardMultipleTypeModel> GameResultRewardMultipleTypeConfig;

        /// <summary>
        /// The last row whose level range held CurrentGameLevel at the last filter. The filter
        /// never resets it, so with no match it keeps the earlier value, or null before any match.
        /// </summary>
        private static BelmeRixResultRewardMultipleTypeModel MeetRequirementsGameResultRewardMultipleType;
        #endregion
        #endregion

        #region Popodino
        /// <summary>
        /// popodino小球每一行的个数
        /// </summary>
        public static Dictionary<int, int> PopodinoBallsRowData;
        #endregion

        #region Plane Mode

        /// <summary>
        /// Plane-mode stage rows by percent, read by GetSinglePlanePartByPercent.
        /// </summary>
        private static List<DALTALINSingleBrickScoreStageCountModel> PlaneModeSingleBrickScoreStageCountConfig;

        /// <summary>
        /// Keyed by BelmeRixController.CurrentGameLevel. It feeds the cached plane score row.
        /// </summary>
        private static Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel> PlaneModeBrickScoreStageLevelParameterCountConfig;

        /// <summary>
        /// Reuses the score-parameter row shape. Here P1, P2 and LevelParameter become down-speed
        /// factors in GetSinglePlaneDownSpeedByPart.
        /// </summary>
        private static Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel> PlaneModeBrickDownSpeedArrangeModelConfig;

        /// <summary>
        /// Current-level plane score row, set in PreLoadDataStartLevel.
        /// </summary>
        private static DALTALINSingleBrickScoreLevelParameterModel CurLevelPlaneModeBrickScoreStageLevelParameterCountConfig;

        /// <summary>
        /// Current-level plane down-speed row, set in PreLoadDataStartLevel.
        /// </summary>
        private static DALTALINSingleBrickScoreLevelParameterModel CurLevelPlaneModeBrickDownSpeedStageLevelParameterCountConfig;

        /// <summary>
        /// Used as a name set: every value Init adds is true. Init builds a new dictionary each
        /// time it runs, so calling it again does not hit duplicate keys.
        /// </summary>
        public static Dictionary<string, bool> PlaneModeBrickPrefabNames;

        /// <summary>
        /// Filled by Init from the plane brick size table and exposed for readers outside this
        /// class.
        /// </summary>
        public static Dictionary<int, CNBLevelBrickSizeControllModel> PlaneModeBrickSizeArrangeModelConfig;

        private static Action<DALTALINCurFailTimesLevelDifficultyDynamicChangeModel> CurFailTimesLevelDifficultyDynamicChangeConfigAction;

        private static Action<BelmeRixResultRewardMultipleTypeModel> GameResultRewardMultipleTypeChangeAction;
        #endregion
        #region Global Game Data
        /// <summary>
        /// Multiplies the random health roll in the cannon, Popodino and plane score methods. It
        /// starts at 1, and PreLoadDataStartLevel replaces it from the fail-count row. Example: at
        /// 1.2, a roll of 10 becomes 12 before the floors apply.
        /// </summary>
        public static float CurLevelDegreeOfDifficulty = 1f;
        #endregion
        /// <summary>
        /// Order matters: screen values first, then every table, then PreLoadDataStartLevel, which
        /// indexes tables that must already be loaded.
        /// </summary>
        public static void Init()
        {
            // The cast makes the aspect-ratio division a float division. A 1080x2340 screen gives
            // about 2.17, so 8 per row. A 1080x1920 screen gives about 1.78, so 9 per row.
            // GetCurLevelPopodinoBricksCount caps each row at this value.
            oneLineMaxPopodinoCount = (float)Screen.height / Screen.width > 2f ? 8 : 9;
            // Example: screen height 2340 and design height 1920 give a heightScale of 1.21875. A
            // width of 1080 then becomes about 886 design units in ScreenBorderSize.
            float heightScale = Screen.height / WindowManager.GetDesignResolution().y;
            ScreenBorderSize = new Vector2(Screen.width / heightScale, WindowManager.GetDesignResolution().y);

            // Every table name passes through AdjustResourcePath before loading, so each table
            // here is read from whatever path that manager returns.
            var levelBrickCountConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINLevelBricksConfig");
            LevelBrickCountControllDic = CNBLevelBrickCountControllModel.GetLevelBrickCountControllModels(levelBrickCountConfigFileName);
            // 读取砖块随关卡涨的配置表
            foreach (var item in LevelBrickCountControllDic)
            {
            }

            #region Single Brick Score Stage Count 
            // 砖块在百分比内其分值发展的 "阶段" 配置表
            var singleBrickScoreStageCountConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINSingleBrickScoreStageCountConfig");
            // GetSingleBrickScoreByPercent reloads this same table on its own if the field is
            // still null when it runs.
            SingleBrickScoreStageCountConfig = DALTALINSingleBrickScoreStageCountModel.GetSingleBrickScoreStageCountConfig(singleBrickScoreStageCountConfigFileName);

            var singlePopodinoScoreStageCountConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINSinglePopodinoScoreStageCountConfig");
            SinglePopodinoScoreStageCountConfig = DALTALINSingleBrickScoreStageCountModel.GetSingleBrickScoreStageCountConfig(singlePopodinoScoreStageCountConfigFileName);

            var planeScoreStageCountConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINPlaneModeSingleBrickScoreStageCountConfig");
            PlaneModeSingleBrickScoreStageCountConfig = DALTALINSingleBrickScoreStageCountModel.GetSingleBrickScoreStageCountConfig(planeScoreStageCountConfigFileName);
            #endregion
            #region Single Brick Score Level Param
            // 百分比内各阶段计分值公式1参数 和 公式2参数 配置表
            var singleBrickScoreStageLevelParameterCountConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINSingleBrickScoreLevelParameterConfig");
            // Keyed by level. PreLoadDataStartLevel indexes it with GameLevel right after loading.
            SingleBrickScoreStageLevelParameterCountConfig = DALTALINSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig(singleBrickScoreStageLevelParameterCountConfigFileName);
            foreach (var item in SingleBrickScoreStageLevelParameterCountConfig)
            {
            }
            var popodinoModeBrickScoreStageLevelParameterCountConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINPopodinoModeBrickScoreStageLevelParameterConfig");
            PopodinoModeBrickScoreStageLevelParameterCountConfig = DALTALINSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig(popodinoModeBrickScoreStageLevelParameterCountConfigFileName);
            foreach (var item in PopodinoModeBrickScoreStageLevelParameterCountConfig)
            {

            }
            var popodinoModeBrickArrangeModelConfigName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINPopodinoModeBrickArrangeModelConfig");
            // The arrange rows are keyed by level like the parameter tables, and
            // PreLoadDataStartLevel caches one of them.
            PopodinoModeBrickArrangeModelConfig = DALTALINPopodinoModeBrickArrangeModel.GetDALTALINPopodinoModeBrickArrangeModelConfig(popodinoModeBrickArrangeModelConfigName);
            foreach (var item in PopodinoModeBrickArrangeModelConfig)
            {

            }

            var planeModeBrickScoreStageLevelParameterCountConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINPlaneModeBrickScoreStageLevelParameterConfig");
            // Plane score parameters, indexed later by CurrentGameLevel rather than GameLevel.
            PlaneModeBrickScoreStageLevelParameterCountConfig = DALTALINSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig(planeModeBrickScoreStageLevelParameterCountConfigFileName);
            foreach (var item in PlaneModeBrickScoreStageLevelParameterCountConfig)
            {

            }
            var planeModeBrickDownSpeedArrangeModelConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINPlaneModeDownSpeedStageLevelParameterConfig");
            // Loaded with the score-parameter reader, so the down-speed table must use the same
            // columns: S1 to S4 P1/P2 and LevelParameter.
            PlaneModeBrickDownSpeedArrangeModelConfig = DALTALINSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig(planeModeBrickDownSpeedArrangeModelConfigFileName);
            foreach (var item in PlaneModeBrickDownSpeedArrangeModelConfig)
            {

            }
            var planeModeBrickSizeArrangeModelConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINPlaneModeBrickSizeArrangeConfig");
            // Loaded with the level brick-size reader into the public plane size field.
            PlaneModeBrickSizeArrangeModelConfig = CNBLevelBrickSizeControllModel.GetLevelBrickSizeControllModels(planeModeBrickSizeArrangeModelConfigFileName);
            foreach (var item in PlaneModeBrickSizeArrangeModelConfig)
            {

            }
            #endregion
            #region Coins、Gems

            var coinsStageDensityConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINBrickSplitDropCoinStageDensityConfig");
            // Cannon coin stage weights. The Popodino list below is chosen instead in Popodino
            // mode.
            DropCoinStageDensityConfig = CNBBrickSplitDropCoinStageDensityModel.GetBrickSplitDropCoinStageDensityConfig(coinsStageDensityConfigFileName);

            var popodinoCoinsStageDensityConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINPopodinoSplitDropCoinStageDensityConfig");
            PopodinoDropCoinStageDensityConfig= CNBBrickSplitDropCoinStageDensityModel.GetBrickSplitDropCoinStageDensityConfig(popodinoCoinsStageDensityConfigFileName);


            var gemsStageProbabilityConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINBrickSplitDropGemStageProbabilityConfig");
            // Only one gem stage table exists, so gem odds per stage are the same in every mode.
            DropGemStageProbabilityConfig = DALTALINBrickSplitDropGemStageProbabilityModel.GetBrickSplitDropGemStageProbabilityConfig(gemsStageProbabilityConfigFileName);

            var dropCoinTypeConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINBrickSplitDropCoinTypeConfig");
            // The cannon type table, which also serves as the default for any mode other than
            // Popodino in FilterRequirementDropType.
            DropCoinTypeConfig = DALTALINBrickSplitDropCoinTypeModel.GetBrickSplitDropCoinTypeConfig(dropCoinTypeConfigFileName);
            foreach (var item in DropCoinTypeConfig)
            {

            }

            var popodinoDropCoinTypeConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINPopodinoSplitDropCoinTypeConfig");
            // Popodino type table, with gem rows included, filtered the same way as the cannon
            // table.
            PopodinoDropCoinTypeConfig = DALTALINBrickSplitDropCoinTypeModel.GetBrickSplitDropCoinTypeConfig(popodinoDropCoinTypeConfigFileName);
            foreach (var item in PopodinoDropCoinTypeConfig)
            {

            }

            #endregion

            #region BrickStronger

            var brickLaunchOpportunityAfterCrashBrickAppearDensityConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig");
            // Rows keyed by small-brick count, each with S1 to S4 densities for the stage chosen
            // by percent.
            BrickLaunchOpportunityAfterCrashBrickAppearDensityConfig =  BelmeRixModel.BrickLaunchOpportunityAfterCrashBrickAppearDensityModel.GetBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig(brickLaunchOpportunityAfterCrashBrickAppearDensityConfigFileName);

            var brickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig");
            // Rows keyed by small-brick count, each with one Density, used when no brick was
            // crashed in time.
            BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig = BelmeRixModel.BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel.GetBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig(brickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfigFileName);

            var brickLaunchOpportunityStageCountConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINBrickLaunchOpportunityStageCountConfig");
            // Percent stages whose IDs pick the S column in the after-crash table.
            BrickLaunchOpportunityStageCountConfig = CNBBrickLaunchOpportunityStageCountModel.GetBrickLaunchOpportunityStageCountConfig(brickLaunchOpportunityStageCountConfigFileName);

            #endregion
            #region Control Game Difficulty
            // 连续失败动态改变关卡难度
            var curFailTimesLevelDifficultyDynamicChangeConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINCurFailTimesLevelDifficultyDynamicChangeConfig");
            // Read only by PreLoadDataStartLevel, which matches the current fail count against
            // each row's inclusive range.
            CurFailTimesLevelDifficultyDynamicChangeConfig = DALTALINCurFailTimesLevelDifficultyDynamicChangeModel.GetCurFailTimesLevelDifficultyDynamicChangeConfig(curFailTimesLevelDifficultyDynamicChangeConfigFileName);

            // 关卡完成奖励值倍率
            var gameResultRewardMultipleTypeConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("BelmeRixResultRewardMultipleTypeConfig");
            // Read by FilterRequirementGameResultMultiple to cache the row for the current level.
            GameResultRewardMultipleTypeConfig = BelmeRixResultRewardMultipleTypeModel.GetGameResultRewardMultipleTypeConfig(gameResultRewardMultipleTypeConfigFileName);
            #endregion
            // Dictionary.Add throws on a repeated key, so the BelmeRixViewConst names added here
            // must differ from each other and from the literal names.
            PlaneModeBrickPrefabNames = new Dictionary<string, bool>();
            PlaneModeBrickPrefabNames.Add(BelmeRixViewConst.PlaneBrick, true);
            PlaneModeBrickPrefabNames.Add(BelmeRixViewConst.PlaneToolBrick, true);
            PlaneModeBrickPrefabNames.Add(BelmeRixViewConst.PlaneGoldenBrick, true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneIceBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneKnifeBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneNoMoveBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSateliteBallBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSateliteDiamondBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSateliteRoundBallBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSateliteTriangleBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSateliteTwoTriangleBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSateliteWindBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSelfRotateBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneWingBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneUnknownBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneDefenseBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSnowBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlanePopoBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneFireBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneVirusBrick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite001Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite006Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite011Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite014Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite017Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite018Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite019Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite020Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite021Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite022Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite024Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite025Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite026Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite027Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite030Brick", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneSatelite031Brick", true);
            PlaneModeBrickPrefabNames.Add(BelmeRixViewConst.PlaneBombBreakBrick, true);
            PlaneModeBrickPrefabNames.Add(BelmeRixViewConst.PlaneSubStoneBrick, true);
            PlaneModeBrickPrefabNames.Add(BelmeRixViewConst.PlaneShieldBrick, true);
            PlaneModeBrickPrefabNames.Add(BelmeRixViewConst.PlanePopoShieldBrick, true);
            PlaneModeBrickPrefabNames.Add(BelmeRixViewConst.PlaneRobotBrick, true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneBoss001", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneBoss002", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneBoss003", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneBoss004", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneBoss005", true);
            PlaneModeBrickPrefabNames.Add("CNBPlaneBoss006", true);

            // Uses the same path adjustment as the other tables. The field is declared further
            // down with the other plane-mode members.
            PlaneBrickShowLevelConfigModel = DALTALINPlaneBrickShowLevelConfigModel.GetPlaneBrickShowLevelConfigModel(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINPlaneBrickShowLevelConfig"));

            // Must come after all loads, because it indexes the level tables and filters the type
            // tables loaded above.
            PreLoadDataStartLevel();
        }
        /// <summary>
        /// 游戏开始时通过根据当前关卡加载对应当前关卡的游戏数据（这样在游戏过程中不用再实时频繁地获取游戏数据）
        /// </summary>
        public static void PreLoadDataStartLevel()
        {
            // Both filters and the result-multiple filter read CurGameMode and CurrentGameLevel,
            // so the controller must already hold the coming level and mode.
            FilterRequirementDropType(ref MeetRequirementsDropCoinTypeModels, BelmeRixCoinCollectionLauncher.DropType.Coin);
            FilterRequirementDropType(ref MeetRequirementsDropGemTypeModels, BelmeRixCoinCollectionLauncher.DropType.Gem);

            FilterRequirementGameResultMultiple();

            // These indexers throw KeyNotFoundException if the level has no row in the table.
            // Popodino rows are keyed by BelmeRixData.GameLevel, while the plane rows below are
            // keyed by BelmeRixController.CurrentGameLevel.
            CurLevelSingleBrickScoreStageLevelParameterCountConfig = SingleBrickScoreStageLevelParameterCountConfig[MonoSingleton<BelmeRixData>.Instance.GameLevel];
            // GameLevel also sets the brick score floor in GetSingleBrickScoreByPercent and the
            // Popodino rolls.
            CurLevelPopodinoModeBrickScoreStageLevelParameterCountConfig = PopodinoModeBrickScoreStageLevelParameterCountConfig[MonoSingleton<BelmeRixData>.Instance.GameLevel];
            CurLevelPopodinoModeBrickArrangeCountConfig = PopodinoModeBrickArrangeModelConfig[MonoSingleton<BelmeRixData>.Instance.GameLevel];

            CurLevelPlaneModeBrickScoreStageLevelParameterCountConfig= PlaneModeBrickScoreStageLevelParameterCountConfig[MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel];
            CurLevelPlaneModeBrickDownSpeedStageLevelParameterCountConfig= PlaneModeBrickDownSpeedArrangeModelConfig[MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel];
            // Every row is checked and each match overwrites the last, so the last matching row
            // wins. Example: with 3 fails and rows 0–0, 1–2 and 3–5, only the third row applies.
            // If no row matches, the wait times and difficulty keep their current values.
            CurFailTimesLevelDifficultyDynamicChangeConfig.ForEach((difficultyModel) => {
                int curLevelFailTimes = MonoSingleton<BelmeRixData>.Instance.CurLevelPlayGameFailTimes;
                if (curLevelFailTimes >= difficultyModel.MinFailTimes && curLevelFailTimes <= difficultyModel.MaxFailTimes) {
                    BrickLaunchWaitForSecondsForLast = difficultyModel.BrickLaunchWaitForSecondsForLast;
                    BrickLaunchWaitForSecondsForLastBrickCrash = difficultyModel.BrickLaunchWaitForSecondsForLastBrickCrash;
                    CurLevelDegreeOfDifficulty = difficultyModel.DegreeOfDifficulty;
                }
            });
        }
        #region Game Revival
        /// <summary>
        /// 复活最大次数
        /// </summary>
        public static readonly int MaxGameRevivalTimes = 1;
        /// <summary>
        /// 游戏复活之后给玩家加无敌一段时间增加玩家体验
        /// </summary>
        public static readonly float AfterGameRevivalGunCarriageInvincibleTime = 4f;

        #endregion
        #region 玩家在游戏过程中行为走向引导
        /// <summary>
        /// 砖块被击中之后炮台颜色闪烁一段时间告诉玩家砖块被击中掉血了
        /// </summary>
        public static readonly float AfterBrickHitGunCarriageColorTwinkleTime = 1.8f;
        /// <summary>
        /// 砖块被击中之后炮台默认颜色
        /// </summary>
        public static readonly Color AfterBrickHitGunCarriageNormalColor = Color.white;
        /// <summary>
        /// 砖块被击中之后炮台颜色改变成的颜色
        /// </summary>
        public static readonly Color AfterBrickHitGunCarriageChangeColor = ColorUtil.HexToColor("#D73C41E1");
        /// <summary>
        /// 不断引导的最大次数
        /// </summary>
        public static readonly int GuideLimitTimes = 2;
        /// <summary>
        /// 砖块离炮台的多少单位时会触发炮台颜色闪烁引导玩家操作
        /// </summary>
        public static readonly float GuideBrickGunCarriageTriggerDistance = 150;
        #endregion

        #region 流程控制
        /// <summary>
        /// 结算时修改完结算界面金币图标各种附加动画之后执行胜利界面附加动画的触发阈值（百分比，例如：是执行了金币飞行动画之后过了0.3s执行胜利界面数值附加动画）
        /// </summary>
        public readonly static float ResultBonusTriggerPercent = 0.2f;
        #endregion
        /// <summary>
        /// 甲虫模式一行小球个数
        /// </summary>
        private static int oneLineMaxPopodinoCount = 9;
        #region BallsLaunch
        /// <summary>
        /// 砖块激发
        /// </summary>
        public static readonly Vector2 CoinCollectionInitialLaunchSpeed = new Vector2(13f, 40f/Mathf.Tan(1.04719758f));
        /// <summary>
        /// 砖块碰撞弹力
        /// </summary>
        public static readonly List<Vector2> CoinCollectionBouncingSpeed = new List<Vector2> { new Vector2(20, 30), new Vector2(10, 20) };
        /// <summary>
        /// 分裂砖块碰撞弹力X方向百分比
        /// </summary>
        public static readonly List<float> CoinCollectionBouncingSpeedPercentX = new List<float> { 0.9f,0.8f,0.7f,0.6f,0.5f };
        /// <summary>
        /// 分裂砖块碰撞弹力Y方向百分比
        /// </summary>
        public static readonly List<float> CoinCollectionBouncingSpeedPercentY = new List<float> { 0.4f, 0.5f, 0.5f, 0.2f, 0.2f};
        /// <summary>
        /// 小球砖块最大弹力碰撞次数
        /// </summary>
        public static readonly int CoinCollectionMaxBouncingTimes = 5;
        /// <summary>
        /// 小球砖块超时X秒后触发退场
        /// </summary>
        public static readonly float CoinCollectionExitTime = 5;
        /// <summary>
        /// 小球砖块下落重力
        /// </summary>
        public static readonly float CoinCollectionFallDownGravityScale = 1;
        /// <summary>
        /// 增加额外Gem掉落的几率
        /// </summary>
        private static readonly float DropGemsAddstionProbability = 0.0001f;
        #endregion

        #region Plane Mode
        /// <summary>
        /// Keyed by an int, loaded by Init, and exposed for readers outside this class.
        /// </summary>
        public static Dictionary<int, DALTALINPlaneBrickShowLevelConfigModel> PlaneBrickShowLevelConfigModel;
        #endregion

        /// <summary>
        /// Both bounds are inclusive. A later matching row replaces an earlier one, and with no
        /// match the cached model is left as it was.
        /// </summary>
        private static void FilterRequirementGameResultMultiple() {
            GameResultRewardMultipleTypeConfig.ForEach((model) => {
                int curLevel = MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel;
                if (curLevel >= model.LevelMin && curLevel <= model.LevelMax) {
                    MeetRequirementsGameResultRewardMultipleType = model;
                }
            });
        }

        /// <summary>
        /// The field is passed by ref so a null field can be given a new dictionary here. An
        /// existing one is cleared and refilled in place, so references held elsewhere see the new
        /// contents.
        /// </summary>
        private static void FilterRequirementDropType(ref Dictionary<int, DALTALINBrickSplitDropCoinTypeModel> requirementModels, BelmeRixCoinCollectionLauncher.DropType type)
        {
            if (requirementModels == null)
            {
                requirementModels = new Dictionary<int, DALTALINBrickSplitDropCoinTypeModel>();
            }
            else
            {
                requirementModels.Clear();
            }
            // The switch below sends Popodino to its own table and every other mode, Cannon
            // included, to the default table.
            var curModeDropCoinTypeConfig = DropCoinTypeConfig;
            switch (MonoSingleton<BelmeRixController>.Instance.CurGameMode)
            {
                case BelmeRixModeConfig.BelmeRixModeType.Popodino:
                    curModeDropCoinTypeConfig = PopodinoDropCoinTypeConfig;
                    break;
                case BelmeRixModeConfig.BelmeRixModeType.Cannon:
                default:
                    curModeDropCoinTypeConfig = DropCoinTypeConfig;
                    break;
            }

            foreach (KeyValuePair<int, DALTALINBrickSplitDropCoinTypeModel> item in curModeDropCoinTypeConfig)
            {
                DALTALINBrickSplitDropCoinTypeModel model = item.Value;
                // Keeps rows of the requested type whose EffectiveCondition is at most the current
                // level. Example: a row with condition 5 is left out at level 4 and kept from
                // level 5 on. Add uses model.ID, so two kept rows sharing an ID would throw.
                if (model.DropType == type && model.EffectiveCondition <= MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel)
                {
                    requirementModels.Add(model.ID, model);
                }
            }
        }
        #region 炮台子弹或者popodino战斗模式
        /// <summary>
        /// 单个砖块分值从计算数值计数器来分成四个区间，控制每个砖块在分值区间内的权重，
        /// 根据不同的区间权重随机得出分值，再和玩家威力速度累乘，决定该砖块的生命值
        /// </summary>
        /// <param name="curBrickCount">当前场上砖块个体计数</param>
        /// <param name="maxBrickCount">当前场上砖块总数</param>
        /// <returns></returns>
        public static float GetSingleBrickScoreByPercent(int curBrickCount, int maxBrickCount)
        {
            // With zero or one counted brick there is no spread to compute, so the result is the
            // level with a floor of 1. Example: level 0 returns 1.
            if (curBrickCount <= 1)
            {
                return Mathf.Max(MonoSingleton<BelmeRixData>.Instance.GameLevel, 1);
            }
            else
            {
                // Loads the stage table on demand if Init has not filled it. The current-level
                // parameter row is not reloaded here.
                if (SingleBrickScoreStageCountConfig == null)
                {
                    var singleBrickScoreStageCountConfigFileName = Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("DALTALINSingleBrickScoreStageCountConfig");
                    SingleBrickScoreStageCountConfig = DALTALINSingleBrickScoreStageCountModel.GetSingleBrickScoreStageCountConfig(singleBrickScoreStageCountConfigFileName);
                }
            }
            float score = 1;
            // Maps brick positions to a range from 0 to 1. Example: brick 6 of 11 gives 5/10 =
            // 0.5. Multiplying by 1f forces float division.
            float percent = (curBrickCount - 1)* 1f / (maxBrickCount - 1);
            Debug.Log("[GameDataSetting] GetSingleBrickScoreByPercent : curBrickCount -> " + curBrickCount + "; maxBrickCount ->" + maxBrickCount + "; percent -> " + percent);
            // StartPercent is exclusive and EndPercent inclusive. If several rows match, the last
            // one decides, and if none match the score stays 1.
            SingleBrickScoreStageCountConfig.ForEach(model => {
                if (percent > model.StartPercent && percent <= model.EndPercent)
                {
                    Vector3 parameterVector = GetSingleBrickScoreLevelParameterCurStageDensity(model.ID, CurLevelSingleBrickScoreStageLevelParameterCountConfig);
                    float p1 = parameterVector.x;
                    float p2 = parameterVector.y;
                    float lp = parameterVector.z;
                    Debug.Log("[GameDataSetting] GetSingleBrickScoreByPercent : Parameter1 -> " + p1 + "; Parameter2 -> " + p2 + "; Parameter2 -> " + lp);
                    // Example: fire speed 2, power 3, P1 1, P2 2 and LevelParameter 1.5 give min 9
                    // and max 18 for the roll below.
                    var min = MonoSingleton<BelmeRixData>.Instance.CurFireSpeed * MonoSingleton<BelmeRixData>.Instance.CurFirePower * p1 * lp;
                    var max = MonoSingleton<BelmeRixData>.Instance.CurFireSpeed * MonoSingleton<BelmeRixData>.Instance.CurFirePower * p2 * lp;
                    Debug.Log("[GameDataSetting] GetSingleBrickScoreByPercent : min -> " + min + "; max -> " + max);
                    // The roll is scaled by difficulty and then floored at the level, itself at
                    // least 1. Example: a roll of 12 at difficulty 1 and level 15 gives 15, while
                    // at level 5 it gives 12.
                    score = Mathf.Max(Mathf.Max(MonoSingleton<BelmeRixData>.Instance.GameLevel, 1), CurLevelDegreeOfDifficulty * UnityEngine.Random.Range(min, max));
                }
            });
            Debug.Log("[GameDataSetting] GetSingleBrickScoreByPercent : score -> " + score);
            return score;
        }

        /// <summary>
        /// 获取当前面关卡砖块群落中，生命值的最低和最高值
        /// </summary>
        public static Vector2 GetMinAndMaxSingleBrickScoreAtCurLevel()
        {
            // Returns the level as the lowest value and the highest unscaled P2 bound over every
            // stage as the highest value, each floored at the level. CurLevelDegreeOfDifficulty is
            // not applied here, unlike the rolls.
            float minScore = MonoSingleton<BelmeRixData>.Instance.GameLevel;
            float maxScore = minScore;
            SingleBrickScoreStageCountConfig.ForEach(model => {
                Vector3 parameterVector = GetSingleBrickScoreLevelParameterCurStageDensity(model.ID, CurLevelSingleBrickScoreStageLevelParameterCountConfig);
                float p2 = parameterVector.y;
                float lp = parameterVector.z;
                var tempMaxScore = MonoSingleton<BelmeRixData>.Instance.CurFireSpeed * MonoSingleton<BelmeRixData>.Instance.CurFirePower * p2 * lp;
                var max = Mathf.Max(MonoSingleton<BelmeRixData>.Instance.GameLevel, tempMaxScore);
                if(max > maxScore)
                {
                    maxScore = max;
                }
            });
            return new Vector2(minScore, maxScore);
        }

        /// <summary>
        /// 根据砖块大小确定砖块生命值占比
        /// </summary>
        /// <param name="curBrickCount"></param>
        /// <param name="maxBrickCount"></param>
        public static int GetSingleBrickPartByPercent(int curBrickCount, int maxBrickCount)
        {
            // Returns the ID of the stage row whose percent range holds this brick, and callers
            // use that ID as the part. A count of 1 is moved to 2 so the percent is above 0 and
            // can fall in a stage whose StartPercent is 0. Example: brick 1 of 5 gives 1/4 = 0.25.
            int part = 1;
            if (curBrickCount == 1)
            {
                curBrickCount++;
            }
            // With maxBrickCount 1, the float division gives infinity, so no row matches and part
            // stays 1.
            float percent = (curBrickCount - 1f) / (maxBrickCount - 1f);
            System.Random ran = new System.Random();
            SingleBrickScoreStageCountConfig.ForEach(model => {
                if (percent > model.StartPercent && percent <= model.EndPercent)
                {
                    part = model.ID;
                }
            });
            return part;
        }

        /// <summary>
        /// 砖块分裂成设定数值单位的金币，数值合计百分比参数（from 0 to 1）
        /// </summary>
        /// <param name="percent"></param>
        public static int GetBrickSplitDropCoinTotalValueByPercent(float percent)
        {
            // Coin level value is the upgrade coin property raised by the current cannon's Coins
            // percent. Example: property 10 and Coins 20 give 10 × 1.2 = 12.
            float coinLevelValue = Singleton<CNBUpgradeManager>.Instance.CurCoinProperty() * (1f + Singleton<CNBSkinManager>.Instance.CannonConditionDic[Singleton<CNBDataMananger>.Instance.CurrentCannonIDIndex].Coins * 0.01f);
            float coins = 0;
            // Popodino has its own stage table, as it has its own type table.
            var curModeDropCoinStageDensityConfig = MonoSingleton<BelmeRixController>.Instance.CurGameMode == BelmeRixModeConfig.BelmeRixModeType.Popodino ? PopodinoDropCoinStageDensityConfig : DropCoinStageDensityConfig;
            // Popodino uses its own stage table, matching the Popodino type table picked by
            // FilterRequirementDropType.
            foreach (var model in curModeDropCoinStageDensityConfig)
            {
                if (model.StartPercent < percent && percent <= model.EndPercent)
                {
                    // A weighted pick: sum the stage weights of the allowed coin types, draw grab
                    // in [0, total), then walk the running sum. Example: weights 5, 3 and 2 give a
                    // total of 10, and grab 6 passes 5 and stops at 8, choosing the second type.
                    int curLevelTotalDropCoinDesity = 0;
                    foreach (KeyValuePair<int, DALTALINBrickSplitDropCoinTypeModel> item in MeetRequirementsDropCoinTypeModels)
                    {
                        DALTALINBrickSplitDropCoinTypeModel typeModel = item.Value;
                        curLevelTotalDropCoinDesity += GetDropCoinTypeCurStageDensity(typeModel.ID, model);
                    }
                    Debug.Log("[GameDataSetting] BrickSplitDropCoins : curLevelTotalDropCoinDesity -> " + curLevelTotalDropCoinDesity);
                    System.Random random = new System.Random();
                    // Next excludes its upper bound. A total of 0 returns 0, no running sum
                    // exceeds it, and coins stays 0.
                    int grab = random.Next(0, curLevelTotalDropCoinDesity);
                    int densitySum = 0;
                    foreach (KeyValuePair<int, DALTALINBrickSplitDropCoinTypeModel> item in MeetRequirementsDropCoinTypeModels)
                    {
                        DALTALINBrickSplitDropCoinTypeModel typeModel = item.Value;
                        // The amount is the smaller of the min and max formulas. Example: with
                        // level value 12, 2 + 12 × 0.5 = 8 and 4 + 12 × 0.25 = 7, so 7 is used.
                        var drops = Mathf.Min(typeModel.DropCountMinBase + coinLevelValue * typeModel.DropCountMinMagnification, typeModel.DropCountMaxBase + coinLevelValue * typeModel.DropCountMaxMagnification);
                        // Both loops walk the same unchanged dictionary, so the running sum
                        // follows the same order as the total.
                        int curStageDensity = GetDropCoinTypeCurStageDensity(typeModel.ID, model);
                        densitySum += curStageDensity;
                        if (grab < densitySum)
                        {
                            coins = drops;
                            break;
                        }
                    }
                }
            }
            Debug.Log("[GameDataSetting] BrickSplitDropCoins : coins -> " + coins);
             // The float amount is cast to int, which drops the fraction. Example: 7.9 becomes 7.
             return (int)coins;
        }

        /// <summary>
        /// Returns true at once when smallBrickCount is zero or less. Otherwise it needs a stage
        /// row holding percent, and returns false when none matches.
        /// </summary>
        public static bool CanLaunchBrickAfterBrickSmallBrick(int smallBrickCount,float percent)
        {
            bool canLaunch = false;
            if(smallBrickCount > 0)
            {
                BrickLaunchOpportunityStageCountConfig.ForEach(stageCountModel =>
                {
                    if(percent > stageCountModel.StartPercent && percent <= stageCountModel.EndPercent)
                    {
                        // The small-brick row is only indexed inside a matching stage, and a count
                        // with no row throws. The stage ID picks S1 to S4 density as the pass
                        // chance.
                        float probability = GetBrickLaunchOpportunityAfterCrashBrickAppearCurStageDensity(stageCountModel.ID, BrickLaunchOpportunityAfterCrashBrickAppearDensityConfig[smallBrickCount]);
                        // Random.Range for floats can return both ends. A probability of 1 always
                        // passes, and 0 passes only on a roll of exactly 0.
                        canLaunch = UnityEngine.Random.Range(0f, 1f) <= probability;
                    }
                });
            }
            else
            {
                canLaunch = true;
            }

            return canLaunch;
        }

        /// <summary>
        /// Same zero-count shortcut as above, but the chance is the row's Density directly, with no
        /// percent stage.
        /// </summary>
        public static bool CanLaunchBrickNotCrashBrickInTime(int smallBrickCount)
        {
            bool canLauch = false;
            if (smallBrickCount > 0)
            {
                var probability = BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig[smallBrickCount].Density;
                canLauch = UnityEngine.Random.Range(0f, 1f) <= probability;
            }
            else
            {
                canLauch = true;
            }
            return canLauch;
        }


        /// <summary>
        /// 砖块分裂成钻石，概率百分比参数（from 0 to 1）
        /// </summary>
        /// <param name="percent"></param>
        public static List<float> GetBrickSplitDropGemByPercent(float percent)
        {
            // Uses the same coin-property and cannon Coins formula as the coin drop for its level
            // value.
            float gemLevelValue = Singleton<CNBUpgradeManager>.Instance.CurCoinProperty() * (1f + Singleton<CNBSkinManager>.Instance.CannonConditionDic[Singleton<CNBDataMananger>.Instance.CurrentCannonIDIndex].Coins * 0.01f);
            List<float> gmes = new List<float>();
            string logStr = string.Empty;
            DropGemStageProbabilityConfig.ForEach(dropGemStageProbabilityModel =>
            {
                // Each eligible gem type is rolled on its own, so the list can hold no entry, one,
                // or several. A gem row matching the percent adds a roll per type.
                if (dropGemStageProbabilityModel.StartPercent < percent && percent <= dropGemStageProbabilityModel.EndPercent)
                {
                    foreach (KeyValuePair<int, DALTALINBrickSplitDropCoinTypeModel> item in MeetRequirementsDropGemTypeModels)
                    {
                        DALTALINBrickSplitDropCoinTypeModel typeModel = item.Value;
                        // Each coin level adds 0.0001 to the stage chance. Example: coin level 50
                        // adds 0.005.
                        float probability = GetDropGemTypeCurStageProbability(typeModel.ID, dropGemStageProbabilityModel) + MonoSingleton<BelmeRixData>.Instance.CurCoinLevel * DropGemsAddstionProbability;
                        bool gotProbability = DALTALINHitTarggetByWeightUtil.Grab(probability);
                        Debug.Log("[GameDataSetting] BrickSplitDropGems : gem type -> " + typeModel.ID + "; probability -> " + probability + "; grab -> " + gotProbability);
                        if (gotProbability)
                        {
                            // The amount is the smaller of the min and max formulas, as with
                            // coins, and it is kept as a float.
                            var drops = Mathf.Min(typeModel.DropCountMinBase + gemLevelValue * typeModel.DropCountMinMagnification, typeModel.DropCountMaxBase + gemLevelValue * typeModel.DropCountMaxMagnification);
                            gmes.Add(drops);
                            logStr += drops + "-";
                        }
                    }
                }
            });
            Debug.Log("[GameDataSetting] BrickSplitDropGems : gems  -> " + logStr);
            return gmes;
        }
        /// <summary>
        /// 游戏结算倍率
        /// </summary>
        /// <param name="hasLevelUp"></param>
        public static Vector2 GetGameResultRewardMultipleByPercent(bool hasLevelUp)
        {
            // Defaults of 2 for video and 4 for diamonds, returned when the switch for the current
            // case is off or no level row was cached.
            float curLevelUpVideoMultiple = 2f;
            float curLevelUpDiamondMultiple = 4f;
            // Each switch gates only its own case: the game-over switch when there was no
            // level-up, and the level-up switch when there was one.
            if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.GameOverMultipleRewardSwotch && !hasLevelUp)
            {
                return new Vector2(curLevelUpVideoMultiple, curLevelUpDiamondMultiple);
            }
            if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.LevelUpMultipleRewardSwotch && hasLevelUp)
            {
                return new Vector2(curLevelUpVideoMultiple, curLevelUpDiamondMultiple);
            }
            BelmeRixResultRewardMultipleTypeModel model = MeetRequirementsGameResultRewardMultipleType;
            if (model != null) {
                // A level-up uses the row's fixed multiples. Otherwise one index is drawn by
                // weight into the paired fail arrays.
                if (hasLevelUp)
                {
                    curLevelUpVideoMultiple = model.LevelUpVideoMultiple;
                    curLevelUpDiamondMultiple = model.LevelUpDiamondMultiple;
                }
                else
                {
                    Dictionary<string, float> weightDic = new Dictionary<string, float>();
                    string weightsLog = string.Empty;
                    // Weights are keyed by their index as a string, so "0" is the first weight.
                    // The draw below returns one of those keys.
                    for (int i = 0; i < model.Weight.Count; i++)
                    {
                        float weight = model.Weight[i];
                        weightDic.Add(i.ToString(), weight);
                        weightsLog += weight + "-";
                    }
                    Debug.Log("[GameDataSetting] GameResultRewardMultiple : weight -> " + weightsLog);
                    // Passes "0" as the second argument. The result is parsed back to an int, so
                    // it must be a numeric key that indexes both fail arrays.
                    string grab = DALTALINHitTarggetByWeightUtil.Grab(weightDic, "0");
                    Debug.Log("[GameDataSetting] GameResultRewardMultiple : grab -> " + grab);
                    var index = int.Parse(grab);
                    curLevelUpVideoMultiple = model.FailLevelUpVideoMultiple[index];
                    curLevelUpDiamondMultiple = model.FailLevelUpDiamondMultiple[index];
                }
            }
            Vector2 multipleValue = new Vector2(curLevelUpVideoMultiple, curLevelUpDiamondMultiple);
            Debug.Log("[GameDataSetting] GameResultRewardMultiple : multiple value  -> " + multipleValue);
            return multipleValue;
        }

        /// <summary>
        /// Gem type IDs 101 to 104 map to the four stage columns. Any other ID yields 0 and still
        /// gets its extra coin-level chance in the caller.
        /// </summary>
        private static float GetDropGemTypeCurStageProbability(int id, DALTALINBrickSplitDropGemStageProbabilityModel model)
        {
            float probalility = 0;
            if (id == 101)
            {
                probalility = model.DropGemType1;
            }
            else if (id == 102)
            {
                probalility = model.DropGemType2;
            }
            else if (id == 103)
            {
                probalility = model.DropGemType3;
            }
            else if (id == 104)
            {
                probalility = model.DropGemType4;
            }
            return probalility;
        }
        /// <summary>
        /// Coin type IDs 1 to 7 map to the seven stage weights. Any other ID weighs 0, so it never
        /// raises the running sum and can never be chosen.
        /// </summary>
        private static int GetDropCoinTypeCurStageDensity(int id, CNBBrickSplitDropCoinStageDensityModel model)
        {
            int density = 0;
            if (id == 1)
            {
                density = model.DropCoinType1;
            }
            else if (id == 2)
            {
                density = model.DropCoinType2;
            }
            else if (id == 3)
            {
                density = model.DropCoinType3;
            }
            else if (id == 4)
            {
                density = model.DropCoinType4;
            }
            else if (id == 5)
            {
                density = model.DropCoinType5;
            }
            else if (id == 6)
            {
                density = model.DropCoinType6;
            }
            else if (id == 7)
            {
                density = model.DropCoinType7;
            }
            return density;
        }
        /// <summary>
        /// Packs the stage's P1 into x, P2 into y and the row's LevelParameter into z. A stage ID
        /// outside 1 to 4 gives P1 and P2 of 0, so the score roll is 0 before its floors.
        /// </summary>
        private static Vector3 GetSingleBrickScoreLevelParameterCurStageDensity(int id, DALTALINSingleBrickScoreLevelParameterModel model)
        {
            float p1 = 0;
            float p2 = 0;
            if (id == 1)
            {
                p1 = model.S1_P1;
                p2 = model.S1_P2;
            }
            else if (id == 2)
            {
                p1 = model.S2_P1;
                p2 = model.S2_P2;
            }
            else if (id == 3)
            {
                p1 = model.S3_P1;
                p2 = model.S3_P2;
            }
            else if (id == 4)
            {
                p1 = model.S4_P1;
                p2 = model.S4_P2;
            }
            return new Vector3(p1, p2, model.LevelParameter);
        }

        /// <summary>
        /// Stage IDs 1 to 4 pick S1 to S4 density. Any other ID gives 0.
        /// </summary>
        private static float GetBrickLaunchOpportunityAfterCrashBrickAppearCurStageDensity(int id, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel model)
        {
            float probalility = 0;
            if (id == 1)
            {
                probalility = model.S1_Density;
            }
            else if (id == 2)
            {
                probalility = model.S2_Density;
            }
            else if (id == 3)
            {
                probalility = model.S3_Density;
            }
            else if (id == 4)
            {
                probalility = model.S4_Density;
            }
            return probalility;
        }
        #endregion

        #region popodino战斗模式

        //计算数值计数器是根据玩家的发射频率来作为分割属性的，所以popodino类型的计算数值计数器单独在此设置
        //每合成一次单个砖块数值增加的模式不利于在单次投放小球数量少于砖块总数量时根据相应的数值计数器设置来进行投放计算
        //升级条件是看球数，所以砖块生命值的权重会略微减少，
        public static float GetSinglePopodinoScoreByPart(int part)
        {
            // P1 and P2 are halved compared with the cannon formula. The result is the largest of
            // a level-based integer, the scaled roll and 1.
            float score = 0;
            System.Random ran = new System.Random();
            Vector3 parameterVector = GetSingleBrickScoreLevelParameterCurStageDensity(part, CurLevelPopodinoModeBrickScoreStageLevelParameterCountConfig);
            float p1 = parameterVector.x;
            float p2 = parameterVector.y;
            float lp = parameterVector.z;
            // Example: fire speed 2, power 3, P1 1, P2 2 and LevelParameter 1.5 give min 4.5 and
            // max 9.
            var min = MonoSingleton<BelmeRixData>.Instance.CurFireSpeed * MonoSingleton<BelmeRixData>.Instance.CurFirePower * p1 /2 * lp;
            var max = MonoSingleton<BelmeRixData>.Instance.CurFireSpeed * MonoSingleton<BelmeRixData>.Instance.CurFirePower * p2 / 2 * lp;
            // System.Random.Next excludes its upper bound, so level 10 draws an integer from 8 to
            // 12. The final floor of 1 covers levels low enough to make that draw zero or
            // negative.
            score = Mathf.Max(ran.Next(MonoSingleton<BelmeRixData>.Instance.GameLevel - 2, MonoSingleton<BelmeRixData>.Instance.GameLevel + 3), CurLevelDegreeOfDifficulty * UnityEngine.Random.Range(min, max), 1);
            return score;

        }


        /// <summary>
        /// 根据砖块大小确定砖块生命值占比
        /// </summary>
        /// <param name="curBrickCount"></param>
        /// <param name="maxBrickCount"></param>
        public static int GetSinglePopodinoPartByPercent(int curBrickCount, int maxBrickCount)
        {
            // Same percent mapping as GetSingleBrickPartByPercent, but against the Popodino stage
            // table. A count of 1 is moved to 2, and a maxBrickCount of 1 leaves part at 1.
            int part = 1;
            if (curBrickCount == 1)
            {
                curBrickCount++;
            }
            float percent = (curBrickCount - 1f) / (maxBrickCount - 1f);
            System.Random ran = new System.Random();
            SinglePopodinoScoreStageCountConfig.ForEach(model => {
                if (percent > model.StartPercent && percent <= model.EndPercent)
                {
                    part = model.ID;
                }
            });
            return part;
        }




        /// <summary>
        /// 获取当前面关卡砖块群落中，生命值的最低和最高值
        /// </summary>
        public static Vector2 GetMinAndMaxPopodinoModeBrickScoreAtCurLevel()
        {
            // Stage IDs come from SingleBrickScoreStageCountConfig while the parameters come from
            // the Popodino row. P2 is halved as in GetSinglePopodinoScoreByPart, and difficulty is
            // not applied.
            float minScore = MonoSingleton<BelmeRixData>.Instance.GameLevel;
            float maxScore = minScore;
            SingleBrickScoreStageCountConfig.ForEach(model =>
            {
                Vector3 parameterVector = GetSingleBrickScoreLevelParameterCurStageDensity(model.ID, CurLevelPopodinoModeBrickScoreStageLevelParameterCountConfig);
                float p2 = parameterVector.y;
                float lp = parameterVector.z;
                var tempMaxScore = MonoSingleton<BelmeRixData>.Instance.CurFireSpeed * MonoSingleton<BelmeRixData>.Instance.CurFirePower * p2 / 2 * lp;
                var max = Mathf.Max(MonoSingleton<BelmeRixData>.Instance.GameLevel, tempMaxScore);
                if (max > maxScore)
                {
                    maxScore = max;
                }
            });
            return new Vector2(minScore, maxScore);
        }

        /// <summary>
        /// 获取当前关卡popodino每一行的小球总数
        /// </summary>
        /// <returns></returns>
        public static int GetCurLevelPopodinoBricksCount()
        {
            // The same dictionary is reused across calls. It is cleared first, so keys restart at
            // row 0 and Add never meets an old key.
            if(PopodinoBallsRowData == null)
            {
                PopodinoBallsRowData = new Dictionary<int, int>();
            }
            else
            {
                PopodinoBallsRowData.Clear();
            }

            int total = 0;
            
            // Row comes from the cached arrange row, so PreLoadDataStartLevel must have run for
            // this level. A Row of 0 returns 0 with an empty map.
            for (int rowCount = CurLevelPopodinoModeBrickArrangeCountConfig.Row, row = 0; row < rowCount; row++)
            {
                int curBallCount = row + 1;
                // All operands are ints, so both the division and the modulo are integer. With 9
                // per row: rows 1 to 9 hold 1 to 9 balls (9 + 1 is capped at 9), row 10 holds 0 +
                // 1 = 1, row 12 holds 2 + 1 = 3, row 19 holds 9 + 2, capped at 9, and row 20 holds
                // 2.
                int ballsCount = Mathf.Min(curBallCount % (oneLineMaxPopodinoCount + 1) + Mathf.FloorToInt(curBallCount / oneLineMaxPopodinoCount), oneLineMaxPopodinoCount);
                total += ballsCount;
                PopodinoBallsRowData.Add(row, ballsCount);
            }
            return total;
        }
        #endregion

        #region 飞机战斗模式

        /// <summary>
        /// 根据波段确定砖块生命值占比，随机数范围内规则公式（初始波段1-1,1-2四阶概率：111 1000 2010 4000；初始波段1-1,1-2六阶概率：142 2510 10210 13300 20230 30320；初始波段1-1,1-2 七阶概率：1111111111 2222222 333333 44444 55555 66666 7777 120000）
        /// </summary>
        /// <param name="wave"></param>
        public static int GetSinglePlanePartByWave(int wave)
        {
            // Waves 1 to 3 each draw from a fixed integer table. Any other wave returns part 1.
            int part = 1;
            switch (wave)
            {
                case 1:
                    // Range(0, 6) returns 0 to 5, so part 1 has a 3/6 chance and parts 2, 3 and 4
                    // have 1/6 each.
                    int waveChange = UnityEngine.Random.Range(0, 6);
                    //出血量为1的怪
                    if (waveChange >= 0 && waveChange <= 2)
                    {
                        part = 1;
                    }
                    //出血量为5的怪
                    else
                    {
                        if (waveChange == 3)
                        {
                            part = 2;
                        }
                        else if (waveChange == 4)
                        {
                            part = 3;
                        }
                        else if (waveChange == 5)
                        {
                            part = 4;
                        }
                    }
                    break;
                // Range(0, 10) returns 0 to 9, giving part 1 a 5/10 chance, part 2 2/10, part 3
                // 1/10 and part 4 2/10.
                case 2:
                    waveChange = UnityEngine.Random.Range(0, 10);
                    //出血量为1的怪
                    if (waveChange >= 0 && waveChange <= 4)
                    {
                        part = 1;
                    }
                    //出血量为5的怪
                    else
                    {
                        if (waveChange >= 5 && waveChange <= 6)
                        {
                            part = 2;
                        }
                        else if (waveChange == 7)
                        {
                            part = 3;
                        }
                        else if (waveChange >= 8 && waveChange <= 9)
                        {
                            part = 4;
                        }
                    }
                    break;
                case 3:
                    // Range(0, 15) returns 0 to 14, giving part 1 a 10/15 chance, part 2 1/15,
                    // part 3 2/15 and part 4 2/15.
                    waveChange = UnityEngine.Random.Range(0, 15);
                    //出血量为1的怪
                    if (waveChange >= 0 && waveChange <= 9)
                    {
                        part = 1;
                    }
                    //出血量为5的怪
                    else
                    {
                        if (waveChange == 10)
                        {
                            part = 2;
                        }
                        else if (waveChange >= 11 && waveChange <= 12)
                        {
                            part = 3;
                        }
                        else if (waveChange >= 13 && waveChange <= 14)
                        {
                            part = 4;
                        }
                    }
                    break;
            }
            return part;
        }

        /// <summary>
        /// 飞机模式砖块权重确定
        /// </summary>
        /// <param name="curBrickCount"></param>
        /// <param name="maxBrickCount"></param>
        public static int GetSinglePlanePartByPercent(int curBrickCount, int maxBrickCount)
        {
            // Same percent mapping as the other part methods, but against the plane stage table.
            int part = 1;
            if (curBrickCount == 1)
            {
                curBrickCount++;
            }
            float percent = (curBrickCount - 1f) / (maxBrickCount - 1f);
            System.Random ran = new System.Random();
            PlaneModeSingleBrickScoreStageCountConfig.ForEach(model =>
            {
                if (percent > model.StartPercent && percent <= model.EndPercent)
                {
                    part = model.ID;
                }
            });
            return part;
        }




        /// <summary>
        /// 飞机模式下根据砖块权重确定砖块生命值
        /// </summary>
        public static float GetSinglePlaneScoreByPart(int part)
        {
            // Unlike the cannon and Popodino rolls, the score has no level floor, only a floor of
            // 1. Example: min 9, max 18 and difficulty 0.5 give a result from 4.5 to 9.
            float score = 0;
            System.Random ran = new System.Random();
            Vector3 parameterVector = GetSingleBrickScoreLevelParameterCurStageDensity(part, CurLevelPlaneModeBrickScoreStageLevelParameterCountConfig);
            float p1 = parameterVector.x;
            float p2 = parameterVector.y;
            float lp = parameterVector.z;
            var min = MonoSingleton<BelmeRixData>.Instance.CurFireSpeed * MonoSingleton<BelmeRixData>.Instance.CurFirePower * p1 * lp;
            var max = MonoSingleton<BelmeRixData>.Instance.CurFireSpeed * MonoSingleton<BelmeRixData>.Instance.CurFirePower * p2 * lp;
            score = Mathf.Max(CurLevelDegreeOfDifficulty * UnityEngine.Random.Range(min, max), 1);
            return score;
        }

        /// <summary>
        /// 根据砖块大小确定飞机飞行速度
        /// </summary>
        /// <param name="split">砖块分裂次数</param>
        public static int GetSinglePlaneBrickSpeedBySize(int split)
        {
            // Split count 0 gives speed 15, 1 gives 12, 2 gives 8 and 3 gives 5. Any other count
            // keeps 25.
            int speed = 25;
            switch (split)
            {
                case 0:
                    speed = 15;
                    break;
                case 1:
                    speed = 12;
                    break;
                case 2:
                    speed = 8;
                    break;
                case 3:
                    speed = 5;
                    break;
            }
            return speed;
        }

        /// <summary>
        /// 飞机模式下根据砖块权重确定飞机下移速度
        /// </summary>
        public static float GetSinglePlaneDownSpeedByPart(int part)
        {
            float downSpeed = 0;
            Vector3 parameterVector = GetSingleBrickScoreLevelParameterCurStageDensity(part, CurLevelPlaneModeBrickDownSpeedStageLevelParameterCountConfig);
            float p1 = parameterVector.x;
            float p2 = parameterVector.y;
            float lp = parameterVector.z;
            // Speed is drawn between (1 + P1) × LevelParameter and (1 + P2) × LevelParameter, with
            // no difficulty or floor. Example: P1 0.2, P2 0.5 and LevelParameter 10 give 12 to 15.
            // A part outside 1 to 4 gives exactly LevelParameter.
            var min = (1f + p1) * lp;
            var max = (1f + p2) * lp;
            downSpeed = UnityEngine.Random.Range(min, max);
            return downSpeed;
        }

        /// <summary>
        /// 获取飞机模式当前面关卡砖块群落中，生命值的最低和最高值
        /// </summary>
        public static Vector2 GetMinAndMaxPlaneModeBrickScoreAtCurLevel()
        {
            // Uses CurrentGameLevel both as the low value and as the floor for each stage's high
            // value. Stage IDs come from SingleBrickScoreStageCountConfig, and parameters from the
            // cached plane row.
            float minScore = MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel;
            float maxScore = minScore;
            SingleBrickScoreStageCountConfig.ForEach(model =>
            {
                Vector3 parameterVector = GetSingleBrickScoreLevelParameterCurStageDensity(model.ID, CurLevelPlaneModeBrickScoreStageLevelParameterCountConfig);
                float p2 = parameterVector.y;
                float lp = parameterVector.z;
                var tempMaxScore = MonoSingleton<BelmeRixData>.Instance.CurFireSpeed * MonoSingleton<BelmeRixData>.Instance.CurFirePower * p2 * lp;
                var max = Mathf.Max(MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel, tempMaxScore);
                if (max > maxScore)
                {
                    maxScore = max;
                }
            });
            return new Vector2(minScore, maxScore);
        }
        #endregion
    }
}
