/*
 * Names of notifications passed to NotificationCenter.DefaultCenter.PostNotification; the coin
 * pickup posts OnScoreCoinNumChange with a Hashtable of data. Each value is exactly its own field
 * name, and senders and listeners match only when both use the same string.
 */
namespace BelmeRix
{
    /// <summary>
    /// Mixes static readonly fields, which are read at run time, with const fields, which the
    /// compiler copies into each caller, so changing a const value requires rebuilding the code
    /// that uses it.
    /// </summary>
    public class BelmeRixNotificationConst
    {
        // 核心游戏逻辑消息
        public static readonly string OnGameOver = "OnGameOver";
        
        public static readonly string OnGameStart = "OnGameStart";

        public static readonly string OnGameContinue = "OnGameContinue";

        public static readonly string OnBossShow = "OnBossShow";
        
        public static readonly string OnBossRealShow = "OnBossRealShow";

        public static readonly string OnResetGame = "OnResetGame";

        public static readonly string OnGamingScoreChange = "OnGamingScoreChange";

        public static readonly string OnUpGradeProcessChange = "OnUpGradeProcessChange";
        
        public static readonly string OnReadyToStarGame = "OnReadyToStarGame";

        public static readonly string OnMapSkinChange = "OnMapSkinChange";

        public static readonly string OnLevelUpGrade = "OnLevelUpGrade";
        
        public static readonly string OnGameContinueAfterLevelUp = "OnGameContinueAfterLevelUp";

        public static readonly string RefreshUIAfterNewMap = "RefreshUIAfterNewMap";
        
        public static readonly string OnBackToMainUI = "OnBackToMainUI";
        
        public static readonly string OnUnlockNewCannon = "OnUnlockNewCannon";
        
        public static readonly string OnBulletSkinChange = "OnBulletSkinChange";
        public static readonly string OnUserPackageShowStateChange = "OnUserPackageShowStateChange";
        public static readonly string OnUserPackageColorChange = "OnUserPackageColorChange";
        
        /// <summary>
        /// The fields are const from here on, so they can also serve as switch case labels.
        /// </summary>
        public const string OnCannonPropertyUpgrade = "OnCannonPropertyUpgrade";
        
        public const string OnGetRemoteConfig = "OnGetRemoteConfig";
        
        public const string ShowDailyReward = "ShowDailyReward";
        public const string ShowDailyTasks = "ShowDailyTasks";
        public const string OnSheildBreak = "OnSheildBreak";
        
        public const string OnLoadingProgressChange = "OnLoadingProgressChange";
        
        public const string OnPopodinoBombSplit = "OnPopodinoBombSplit";
        
        public const string OnBossHPChange = "OnBossHPChange";
        
        public const string OnStorePlaneChange = "OnStorePlaneChange";
        
        public const string OnMainPlaneChange = "OnMainPlaneChange";
        
        public const string OnEnterGame = "OnEnterGame";
        
        public const string OnShowStore = "OnShowStore";
        
        public const string OnMainTabHide = "OnMainTabHide";
        
        public const string ChangeMainTab = "ChangeMainTab";
        
        public const string OnPlaneStoreActiveChange = "OnPlaneStoreActiveChange";
        
        public const string OnCurMapLevelIsVisible = "OnCurMapLevelIsVisible";
        
        public const string OnRankCountDownFinish = "OnRankCountDownFinish";
        
        public const string UpgradePlaneFunction = "UpgradePlaneFunction";
        
        /// <summary>
        /// Posted by a coin pickup after it credits the controller; its Hashtable holds the
        /// credited value under the key "AddScoreCoin".
        /// </summary>
        public const string OnScoreCoinNumChange = "OnScoreCoinNumChange"; 
    }
}
