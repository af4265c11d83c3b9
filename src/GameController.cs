/*
 * Runs one game session's lifecycle through singletons. Start initializes game data, player, UI,
 * drops, bullets and environment in that order, then raises GlobalConst.IsReady. The pause,
 * resume, death, reborn and win methods set GameData.IsPause and pass the change on to the player,
 * background and UI singletons. Dead and Reborn pair DOTween.PauseAll with PlayAll, so tweens stay
 * frozen while the reborn screen is shown. RestartGame decides which scene LoadingPage loads next.
 */
using UnityEngine;
using GameAchievementSystem;
using DG.Tweening;

public class GameController : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so other scripts can use it from their own Start onward; it holds
    /// whichever instance woke last.
    /// </summary>
    public static GameController Instance;
    void Awake() {
        Instance = this;
    }
    void Start() {
        // GameData goes first. Its Init sets PlayerController.Instance.maxJumpTimes and calls
        // PlayerSelfSkill.Init, so those singletons must already exist, even though
        // PlayerController.Init runs after it.
        GameData.Instance.Init();

        PlayerController.Instance.Init();

        GameUIManager.Instance.Init();

        DropItemManage.Instance.Init();

        BulletManager.Instance.Init();
        EnvironmentControl.Instance.Init();

        GlobalConst.IsReady = true;
    }
    public void StartFromLoading() {
        // In the WuJin mode the start event always reports level 0; otherwise it reports the
        // selected level number.
        if(PlayerData.Instance.IsWuJinGameMode())
            CollectInfoEvent.StartLevel(0);
        else
            CollectInfoEvent.StartLevel(PlayerData.Instance.GetSelectedLevel());
        PlayerController.Instance.Born();
    }
    public void PlayerDownRoadToRun() {
        // GameData.Init leaves IsPause true, so the run only starts updating after this call
        // clears it.
        GameData.Instance.IsPause = false;

        PlayerController.Instance.StartRun();
    }
    public void PauseGame() {
        GameData.Instance.IsPause = true;
        PlayerController.Instance.PauseGame();
        BackgroundControl.Instance.StopMove();
    }

    public void ResumeGame() {
        GameData.Instance.IsPause = false;
        PlayerController.Instance.ResumeGame();
        BackgroundControl.Instance.StartMove();
    }

    //记录血量值归零时死亡状态的改变
    public void NoHP() {
        PlayerController.Instance.Dead();
    }
    //默认为死亡状态。增加属性判断，只允许一次死亡操作
    public void Dead() {
        // IsPause also acts as the one-death guard. The first call sets it, so any later call
        // returns until Reborn clears it. A death that arrives while the game is paused is ignored
        // as well.
        if (GameData.Instance.IsPause){
            return;
        }
        GameData.Instance.IsPause = true;

        DOTween.PauseAll();

        GameUIManager.Instance.ShowModule(UISceneModuleType.GameReborn);

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Dead, new string[] { "选择关卡", PlayerData.Instance.GetSelectedLevel().ToString() });
    }

    public void Reborn()
    {
        // Resumes the tweens paused in Dead. Full HP is then assigned through the curHp setter,
        // which fires HpChangeEvent before the HP bar is rebuilt.
        DOTween.PlayAll();

        GameData.Instance.IsPause = false;
        GameData.Instance.curHp = GameData.Instance.maxHp;

        GamePlayerUIControllor.Instance.InitHP();

        PlayerController.Instance.Reborn(true);
    }

    public void Win()
    {
        // Back-key handling is switched off, and IsWin is set before the achievements are checked.
        // AfterWinEffect is handed to the hint as a callback, so the score screen opens after the
        // win hint.
        PublicSceneObject.Instance.IsReceiveAndroidBackKeyEvent = false;
        GameData.Instance.IsWin = true;

        GameData.Instance.GameEndAchievement();
        GamePlayerUIControllor.Instance.Win();
        HintInGameControllor.Instance.InitData(HintInGameControllor.HintType.Win, AfterWinEffect);
        GameUIManager.Instance.ShowModule(UISceneModuleType.HintInGame);
    }
    public void RestartGame() {
        // The game goes back to level select only when all three hold: Level mode, the DoubleCoin
        // auto-gift check predicts true, and iEnterLevelSelectTimes is 0. Otherwise GameScene is
        // reloaded. Both paths set GlobalConst.SceneName before LoadingPage.LoadScene.
        if (PlayerData.Instance.GetGameMode().CompareTo(PlayerData.GameMode.Level.ToString()) == 0
            && AutoGiftChecker.ForeseeAutoGiftCheck(AutomaticGiftName.DoubleCoin) && AutoGiftChecker.iEnterLevelSelectTimes == 0)
        {
            GlobalConst.ShowModuleType = UISceneModuleType.LevelSelect;
            GlobalConst.SceneName = SceneType.UIScene;
            LoadingPage.Instance.LoadScene();
        }
        else {
            GlobalConst.SceneName = SceneType.GameScene;
            LoadingPage.Instance.LoadScene();
        }
    }

    void AfterWinEffect()
    {
        GameUIManager.Instance.ShowModule(UISceneModuleType.GameEndingScore);
    }
}
