using UnityEngine;

/// <summary>
/// Opens and closes the game scene's screens by UISceneModuleType. The HUD stays under every
/// module; a module whose screen is not part of this code (revive, pause, score, shield shop,
/// level select) is only recorded as the open module.
/// </summary>
public class GameUIManager : MonoBehaviour {

    public static GameUIManager Instance;

    public GamePlayerUIControllor gamePlayerUI;
    public HintInGameControllor hintInGame;

    private UISceneModuleType openModule = UISceneModuleType.GamePlayerUI;

    void Awake() {
        Instance = this;
    }

    public void Init() {
        gamePlayerUI.Init();
        gamePlayerUI.Show();
        openModule = UISceneModuleType.GamePlayerUI;
        GameData.Instance.IsPauseChangeEvent -= PauseChange;
        GameData.Instance.IsPauseChangeEvent += PauseChange;
    }

    /// <summary>
    /// The modules that pause the run (pause, revive, shield shop) are closed by their screens when
    /// the run goes on; those screens are not here, so the run going on closes them.
    /// </summary>
    void PauseChange(bool isPause) {
        if (!isPause && (openModule == UISceneModuleType.GamePause || openModule == UISceneModuleType.GameReborn
            || openModule == UISceneModuleType.ProtectShield)) {
            openModule = UISceneModuleType.GamePlayerUI;
        }
    }

    public void ShowModule(UISceneModuleType type) {
        UIBoxBase screen = GetScreen(type);
        if (type != UISceneModuleType.GamePlayerUI) {
            openModule = type;
        }
        if (screen != null) {
            screen.Show();
            return;
        }
        Debug.Log("Module " + type + " opened");
        // The pause screen is not here; what it does on opening is pausing the run.
        if (type == UISceneModuleType.GamePause) {
            GameController.Instance.PauseGame();
        }
    }

    /// <summary>
    /// Screens call this from their own Hide, so it only records: the HUD is the open module again.
    /// </summary>
    public void HideModule(UISceneModuleType type) {
        if (type == openModule) {
            openModule = UISceneModuleType.GamePlayerUI;
        }
    }

    /// <summary>
    /// A showing pay panel counts as the open module.
    /// </summary>
    public UISceneModuleType GetOpenModule() {
        if (GameTreasureControllor.Instance.IsShowing()) {
            return UISceneModuleType.GameTreasure;
        }
        if (GiftPackageControllor.Instance.IsShowing()) {
            return UISceneModuleType.GiftPackage;
        }
        return openModule;
    }

    /// <summary>
    /// The device back key: an open pay panel closes first, the guide ignores it, otherwise the
    /// open module's screen handles it (the HUD's Back opens pause).
    /// </summary>
    public void Back() {
        if (GameTreasureControllor.Instance.IsShowing()) {
            GameTreasureControllor.Instance.Back();
            return;
        }
        if (GiftPackageControllor.Instance.IsShowing()) {
            GiftPackageControllor.Instance.Back();
            return;
        }
        if (UIGuideControllor.Instance.IsShowing()) {
            return;
        }
        UIBoxBase screen = GetScreen(openModule);
        if (screen != null) {
            screen.Back();
        }
    }

    UIBoxBase GetScreen(UISceneModuleType type) {
        switch (type) {
            case UISceneModuleType.GamePlayerUI:
                return gamePlayerUI;
            case UISceneModuleType.HintInGame:
                return hintInGame;
        }
        return null;
    }
}
