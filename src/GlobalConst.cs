/// <summary>
/// Values shared between scenes.
/// </summary>
public static class GlobalConst
{
    // Set by GameController once every manager has run Init.
    public static bool IsReady = false;
    // The module the UI scene opens first.
    public static UISceneModuleType ShowModuleType = UISceneModuleType.LevelSelect;
    // The scene LoadingPage loads next.
    public static SceneType SceneName = SceneType.GameScene;
    // Length of the HUD's pop-in tweens, in seconds.
    public static float PlayTime = 0.5f;
}
