/*
 * Builds the two scenes in code by registering a builder for each scene name with SceneManager.
 * The loading scene gets a loading view on a fresh canvas and one GameObject carrying the data
 * managers, with BelmeRixSetUp added last. The main scene gets a canvas holding the controller,
 * two window layers, the user package bar and a pool object. It then loads the game, registers
 * events and shows the home view.
 */
using BelmeRix;
using CNBData;
using CNBRoot;
using PNBRank;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: builds the roots that the loading scene and CNB_Main held, from the real classes and
/// prefab descriptions.
/// </summary>
public static class CNBGameStart
{
    public const string LoadingScene = "CNB_Loading";
    public const string MainScene = "CNB_Main";

    public static void Register()
    {
        SceneManager.RegisterScene(LoadingScene, BuildLoadingScene);
        SceneManager.RegisterScene(MainScene, BuildMainScene);
    }

    private static void BuildLoadingScene()
    {
        Object.Instantiate(Resources.Load<GameObject>("Loading/CNBLoadingView"), CreateCanvas());
        // The managers that the setup starts live on across the scenes with it.
        GameObject managers = new GameObject("BelmeRixSetUp");
        managers.AddComponent<BelmeRixData>();
        managers.AddComponent<CNBDailyFunctionDataManager>();
        managers.AddComponent<CNBOfflineDataManager>();
        managers.AddComponent<CNBSpinDataManager>();
        managers.AddComponent<CNBTimeLimitAdditionFunctionManager>();
        managers.AddComponent<CNBMapManager>();
        managers.AddComponent<PNBRankManager>();
        // Awake runs during AddComponent, so adding this last means the managers above are already
        // attached when it starts.
        managers.AddComponent<BelmeRixSetUp>();
    }

    private static void BuildMainScene()
    {
        Transform canvas = CreateCanvas();
        GameObject controller = new GameObject("BelmeRixController");
        // Passing false keeps the controller's local layout under the canvas instead of its world
        // position.
        controller.AddComponent<RectTransform>().SetParent(canvas, false);
        controller.AddComponent<BelmeRixController>();
        // The coin, diamond and vitality bar stays in the normal layer beside the views.
        Transform normal = CreateLayer("Window(Normal)", canvas);
        // This layer is created empty; nothing in this file places anything in it.
        CreateLayer("Window(5)", canvas);
        Object.Instantiate(Resources.Load<GameObject>("HomeView/CNBUserPackage"), normal);
        Object.Instantiate(Resources.Load<GameObject>("Pool/TrashMan"));
        // Runs only after the canvas, layers and user package bar exist, and before events are
        // registered and the home view is shown.
        MonoSingleton<BelmeRixController>.Instance.LoadGame();
        MonoSingleton<BelmeRixController>.Instance.RegisterEvent();
        WindowManager.ShowView("HomeView/CNBHomeView");
    }

    private static Transform CreateCanvas()
    {
        GameObject canvas = new GameObject("Canvas");
        RectTransform rect = canvas.AddComponent<RectTransform>();
        rect.sizeDelta = WindowManager.GetDesignResolution();
        // A scale of 0.01 makes one design pixel one hundredth of a world unit.
        rect.localScale = new Vector3(0.01f, 0.01f, 1f);
        canvas.AddComponent<Canvas>();
        return rect;
    }

    private static Transform CreateLayer(string name, Transform canvas)
    {
        GameObject layer = new GameObject(name);
        RectTransform rect = layer.AddComponent<RectTransform>();
        rect.SetParent(canvas, false);
        // Each layer is sized to the design resolution, matching the canvas.
        rect.sizeDelta = WindowManager.GetDesignResolution();
        return rect;
    }
}
