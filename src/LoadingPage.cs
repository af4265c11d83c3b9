using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads GlobalConst.SceneName and starts what that scene opens with: the run once the game
/// scene's managers are ready, or GlobalConst.ShowModuleType in the UI scene. Kept across scenes.
/// </summary>
public class LoadingPage : MonoSingletonBase<LoadingPage> {

    private SceneType loadingScene;

    protected override void Awake() {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene() {
        StopCoroutine("AfterLoadIE");
        GlobalConst.IsReady = false;
        string sceneName = GlobalConst.SceneName.ToString();
        Debug.Log("Loading " + sceneName);
        SceneManager.LoadScene(sceneName);
        loadingScene = GlobalConst.SceneName;
        StartCoroutine("AfterLoadIE");
    }

    IEnumerator AfterLoadIE() {
        SceneType scene = loadingScene;
        // The load is done at the end of the frame; the new scene's objects start the frame after.
        yield return null;
        while (SceneManager.GetActiveScene().name != scene.ToString()) {
            yield return null;
        }
        if (scene == SceneType.GameScene) {
            // GameController.Start sets it once every manager has run Init.
            while (!GlobalConst.IsReady) {
                yield return null;
            }
            GameController.Instance.StartFromLoading();
        } else {
            ShowUISceneModule();
        }
    }

    void ShowUISceneModule() {
        UISceneModuleType module = GlobalConst.ShowModuleType;
        if (module == UISceneModuleType.LevelSelect) {
            AutoGiftChecker.iEnterLevelSelectTimes++;
        }
        Debug.Log("UI scene opens " + module);
    }
}
