/*
 * Drives the in-run HUD. It turns GameData and PlayerData change events into animated counters and
 * bar widths, turns on-screen button presses into PlayerController actions, and tracks level
 * missions. Init must run first, because it sets the static Instance and seeds the shield and
 * magnet labels. Show then picks the mission board or the daily-mission panel by game mode, and in
 * Level mode it rebuilds the mission listeners through InitMission. OnEnable resets the counters
 * and subscribes eight handlers, which OnDisable removes. Most counters tween through DOTween
 * under a string id that is killed before each new tween, so only one tween per display runs at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameAchievementSystem;
using DG.Tweening;

public class GamePlayerUIControllor : UIBoxBase {

	/// <summary>
	/// Assigned in Init rather than on load, so anything that reads it, such as PlayScoreParticle,
	/// only works after Init has run.
	/// </summary>
	public static GamePlayerUIControllor Instance;

    /// <summary>
    /// Normal-run HUD elements. SetMonsterSpaceUI hides all of them while the monster space is
    /// active and shows them again when it ends.
    /// </summary>
    public List<GameObject> monsterUIControlList;
    public GameObject monsterScore;
    public GameObject MPProgress;

    public Transform monsterSpaceLabel;
    public EasyFontTextMesh monsterScoreText;

    public ParticleSystem monsterScorePanelParti;   
    public ParticleSystem scorePanelParti;
    public ParticleSystem monsterScoreAddParti;

    public GameObject goAttackButton;
	public GameObject goJumpButton;
	public GameObject goPuaseButton;
	public GameObject goUseMagnetBtn;
	public GameObject goUseShieldBtn;
	public GameObject goYizeGiftButton;
	public GameObject goMissionBoard;
	public GameObject goMagnetCount;
	public GameObject goMagnetCost;
	public GameObject goDailyMission;
	public GameObject goGetInjuredEffect;

	public Transform tranMissionCollection;
    public Transform tranMissionScore;
    public Transform tranMissionDistance;
	public Transform tranMissionKiller;
	public Transform tranGrayLetters;
	public Transform tranCompleteCollection;
	public Transform tranCompleteScore;
	public Transform tranCompleteKill;
	public tk2dTiledSprite tiledSpriteMangetMask;
	public EasyFontTextMesh textScoreCount;
	public EasyFontTextMesh textCoinCount;
	public EasyFontTextMesh textShiledCount;
	public EasyFontTextMesh textMagnetCount;
	public tk2dSlicedSprite imageHpProgressFront;
	public tk2dSlicedSprite imageHpExtraProgressFront;
	public tk2dSlicedSprite imageHpProgressBG;
	public tk2dSlicedSprite imageMpProgressFront;
	public tk2dSprite imageAtemanIcon;
	public tk2dSlicedSprite imageGetInjuredEffectTop;
	public tk2dSlicedSprite imageGetInjuredEffectBottom;
	public tk2dSprite imageModelBuff1Icon;
	public tk2dSprite imageModelBuff2Icon;
	public ParticleSystem sheildParticle;

	/// <summary>
	/// Full width of the extra-HP bar, worked out once by InitHP. HPChange scales the extra bar
	/// against it as extra HP drains.
	/// </summary>
	private float fHpProgressExtraMaxLength;
	/// <summary>
	/// Level whose mission list InitMission loaded. The completion handlers look up mission ids for
	/// this level again when a goal is met.
	/// </summary>
	private int iCurLevel;
	/// <summary>
	/// Each mission's completion flag makes its star and completed-mission id count once per run.
	/// InitMission clears all four.
	/// </summary>
	private bool bCompleteCollection = false;
	private bool bCompleteScore = false;
    private bool bCompleteDistance = false;
	private bool bCompleteKill = false;
	/// <summary>
	/// Both cameras are looked up by object name on the first PlayScoreParticle call and then
	/// cached. Only mainCamera is checked, so the two are always set together.
	/// </summary>
	private Camera mainCamera;
	private Camera uiCamera;
    [HideInInspector]
    public int iShieldCount;
	[HideInInspector]
	public int iMagnetCount;
    [HideInInspector]
    public int iScoreCount;
	[HideInInspector]
	public int iCoinCount;
	[HideInInspector]
	public int iEnergyCount;
    [HideInInspector]
    public int iMonsterScoreCount;
	/// <summary>
	/// Widths, in sprite units, that the HP and MP front bars reach at full value. 280 is the HP
	/// background width when there is no extra HP.
	/// </summary>
	private float fHpProgressFrontMaxLength = 360;
	private float fHpProgressBGLength = 280;
	private float fMpProgressFrontMaxLength = 360;
	private int maxLevel;
	private int midLevel;
    /// <summary>
    /// A magnet with no stock costs 10 of this item. That is both the price check and the amount
    /// deducted in UseMagnet and BuyMagnet.
    /// </summary>
    private PlayerData.ItemType MagnetCostType = PlayerData.ItemType.Jewel;
    private int MagnetPrice = 10;
	/// <summary>
	/// Starting height of the magnet cooldown mask. It shrinks to 0 over fMagnetTime seconds.
	/// </summary>
	private float fMagnetMaskHeight = 90;
	private float fMagnetTime = 5;
	private float fShieldTime = 5;
	private float showEffectTime = 0.4f;
    [HideInInspector]
    public int iMissionNum;
    [HideInInspector]
    public int iMissionScoreNum;
    [HideInInspector]
    public int iMissionDistance;
    [HideInInspector]
    public int iCurCollectionNum;
    [HideInInspector]
    public int iCurKillNum;
    [HideInInspector]
    public int iCurScoreNum;
    [HideInInspector]
    public int iCurDistance;


	/// <summary>
	/// Hides the normal HUD list while isMonsterSpace is true and shows it otherwise. On leaving,
	/// it also hides the monster score panel and whichever mission panel Show did not choose for
	/// this mode. Challenge level 1 and the GuangDian pay version also lose the gift button.
	/// </summary>
	public void SetMonsterSpaceUI(bool isMonsterSpace = false)
    {
        for (int i = 0;i < monsterUIControlList.Count;i++)
        {
            monsterUIControlList[i].SetActive(!isMonsterSpace);
        }
        if(!isMonsterSpace)
        {
            monsterScore.gameObject.SetActive(false);
            if(PlayerData.Instance.IsWuJinGameMode())
            {
                goMissionBoard.SetActive(false);
            }
            else
            {
                goDailyMission.SetActive(false);
            }            
        }
        if(PlayerData.Instance.GetCurrentChallengeLevel()== 1)
        {
            this.MPProgress.SetActive(false);
            goYizeGiftButton.SetActive(false);
        }

        if (PlatformSetting.Instance.PayVersionType == PayVersionItemType.GuangDian) {
            goYizeGiftButton.SetActive(false);
        }
    }

    /// <summary>
    /// Flies a score effect from a monster to the monster score panel. The monster's world position
    /// goes to screen pixels through the main camera and then back to world space through the UI
    /// camera, so it lands in HUD coordinates.
    /// </summary>
    public void PlayScoreParticle(Transform monsterTran)
    {
        if (mainCamera == null)
        {
            mainCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
            uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        }
        var tempPos = mainCamera.WorldToScreenPoint(monsterTran.position);
        tempPos = uiCamera.ScreenToWorldPoint(tempPos);
        // Flattens the point onto the UI plane and lifts it 60 units so the effect starts just
        // above the monster.
        tempPos.z = 0;
        tempPos += new Vector3(0, 60, 0);
        Vector3 pos1 = tempPos;
        Vector3 pos2 = GamePlayerUIControllor.Instance.monsterScore.transform.localPosition;
        ItemEffect.Instance.PlayMoveEffect(pos1, pos2, "JiFen_FX", 1, GamePlayerUIControllor.Instance.transform);
    }

    /// <summary>
    /// Runs when the monster-space score is handed over. The panel is hidden and both particle
    /// bursts mark the change.
    /// </summary>
    public void PlayMonsterScoreParticle()
    {
        this.monsterScore.gameObject.SetActive(false);

        this.monsterScorePanelParti.Play();
        this.scorePanelParti.Play();
    }

    public void PlayMonsterSpaceStartTips()
    {        
        StartCoroutine(IEPlayMonsterSpaceStartTips());
    }

    /// <summary>
    /// Intro sequence of about 1.9 seconds. The panel drops in from x -600 to the centre over 0.8 s
    /// with a bounce and holds the space label until 1.2 s. It then swaps to the score text,
    /// shrinks to 0.6 scale in 0.1 s, and slides to its corner at (113, 167) over 0.6 s.
    /// </summary>
    private IEnumerator IEPlayMonsterSpaceStartTips()
    {
        this.monsterScore.gameObject.SetActive(true);
        this.monsterScore.transform.localPosition = new Vector3(-600f, 0 , 0);
        this.monsterScore.transform.localScale = Vector3.one;  
        this.monsterScoreText.gameObject.SetActive(false);
        this.monsterSpaceLabel.gameObject.SetActive(true);
        monsterScore.transform.DOLocalMove(Vector3.zero, 0.8f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(1.2f);
        this.monsterScoreText.gameObject.SetActive(true);
        this.monsterSpaceLabel.gameObject.SetActive(false);
        monsterScore.transform.DOScale(new Vector3(0.6f,0.6f,0.6f), 0.1f).SetEase(Ease.InOutElastic);
        yield return new WaitForSeconds(0.1f);
        monsterScore.transform.DOLocalMove(new Vector3(113,167,0), 0.6f).SetEase(Ease.OutCubic);
    }

    /// <summary>
    /// Only the collider changes, so the button stays visible but ignores touches.
    /// </summary>
    public void SetPauseButtonEnable(bool isEnable)
    {
        goPuaseButton.GetComponent<BoxCollider>().enabled = isEnable;
    }
    /// <summary>
    /// Each time the HUD is enabled, counters and labels restart from zero. MPChange(0) still draws
    /// the real MP, because MPChange ignores its argument.
    /// </summary>
    void OnEnable() {
        iScoreCount = 0;
        iCoinCount = 0;
        iShieldCount =0 ;
        iMagnetCount = 0;
        textScoreCount.text = iScoreCount.ToString();
        textCoinCount.text = iCoinCount.ToString();
        MPChange(0);
        InitHP();
		imageAtemanIcon.SetSprite(ModelData.Instance.GetPlayerIcon(GameData.Instance.selectedModelType));
        this.LettersChange(PlayerData.Instance.GetDailyMissionState());
        // Every subscription here must have a matching removal in OnDisable. Otherwise a disabled
        // HUD keeps receiving events and a re-enabled one runs each handler twice.
        GameData.Instance.MonsterSpaceScoreChangeEvent += MonsterSpaceScoreChange;
        GameData.Instance.ScoreChangeEvent += ScoreCountChange;
        GameData.Instance.CoinChangeEvent += CoinCountChange;
        GameData.Instance.HpChangeEvent += HPChange;
        GameData.Instance.MpChangeEvent += MPChange;
        PlayerData.Instance.ShieldChangeEvent += ShieldCountChange;
        PlayerData.Instance.MagnetChangeEvent += MagnetCountChange;
        PlayerData.Instance.DailyMissionStateChangeEvent += LettersChange;
    }

    void OnDisable() {
        GameData.Instance.MonsterSpaceScoreChangeEvent -= MonsterSpaceScoreChange;
        GameData.Instance.ScoreChangeEvent -= ScoreCountChange;
        GameData.Instance.CoinChangeEvent -= CoinCountChange;
        GameData.Instance.HpChangeEvent -= HPChange;
        GameData.Instance.MpChangeEvent -= MPChange;
        PlayerData.Instance.ShieldChangeEvent -= ShieldCountChange;
        PlayerData.Instance.MagnetChangeEvent -= MagnetCountChange;
        PlayerData.Instance.DailyMissionStateChangeEvent -= LettersChange; 
    }

    /// <summary>
    /// Seeds the shield and magnet labels from the saved stock through the same handlers the events
    /// use. A new player on challenge level 1 gets no action buttons or MP bar. In every other case
    /// the buttons are shown and their colliders are enabled again, which Win may have turned off.
    /// </summary>
    public override void Init() {
        Instance = this;
        this.transform.localPosition = Vector3.zero;
        ShieldCountChange(PlayerData.Instance.GetItemNum(PlayerData.ItemType.ProtectShield));
        MagnetCountChange(PlayerData.Instance.GetItemNum(PlayerData.ItemType.Magnet));

        if (PlayerData.Instance.GetNewPlayerState() && 
            PlayerData.Instance.GetCurrentChallengeLevel() == 1)
        {
            this.goAttackButton.SetActive(false);
            this.goJumpButton.SetActive(false);
            this.goUseMagnetBtn.SetActive(false);
            this.goUseShieldBtn.SetActive(false);
            this.MPProgress.SetActive(false);
            goYizeGiftButton.SetActive(false);
        }
        else
        {
            this.goAttackButton.SetActive(true);
            this.goJumpButton.SetActive(true);
            this.goUseMagnetBtn.SetActive(true);
            this.goUseShieldBtn.SetActive(true);
            this.MPProgress.SetActive(true);
            // The gift button is hidden for the ChangWan pay version. GuangDian also hides it,
            // together with the shield button, just below.
            goYizeGiftButton.SetActive(PlatformSetting.Instance.PayVersionType != PayVersionItemType.ChangWan);
            this.SetButtonsEnable(true);
        }


        if (PlatformSetting.Instance.PayVersionType == PayVersionItemType.GuangDian) {
            goUseShieldBtn.SetActive(false);
            goYizeGiftButton.SetActive(false);
        }

    }

    /// <summary>
    /// Mode comparisons use the GameMode enum name as a string, because GetGameMode returns text.
    /// Endless (WuJin) mode shows the daily mission letters. Other modes show the mission board,
    /// and only Level mode fills it through InitMission.
    /// </summary>
    public override void Show() {
        base.Show();
        this.gameObject.SetActive(true);
        bool isWuJinMode = PlayerData.Instance.GetGameMode().CompareTo(PlayerData.GameMode.WuJin.ToString()) == 0;
        this.goMissionBoard.SetActive(!isWuJinMode);
        this.goDailyMission.SetActive(isWuJinMode);
        if (PlayerData.Instance.GetGameMode().CompareTo(PlayerData.GameMode.Level.ToString()) == 0)
        {
            this.InitMission();
        }
        SetCharacterSkillIcon();
    }

    public override void Hide() {
        this.gameObject.SetActive(false);
        GameUIManager.Instance.HideModule(UISceneModuleType.GamePlayerUI);
    }

    /// <summary>
    /// During the new-player guide the back action does nothing. Otherwise it opens the pause
    /// module, as the pause button does.
    /// </summary>
    public override void Back()
    {
        if (PlayerController.Instance.GetIsNewPlayerGuide())
        {
            return;
        }
        AudioManger.Instance.PlaySound(AudioManger.SoundName.ButtonClick);
        GameUIManager.Instance.ShowModule(UISceneModuleType.GamePause);
    }

    /// <summary>
    /// Runs on every shield stock change. When stock is above zero, the player is running, the
    /// level is not won and no shield is active, one shield is spent at once. The label counts
    /// toward the new number over 0.8 s.
    /// </summary>
    private void ShieldCountChange(int count) {
        if (count > 0)
        {
            sheildParticle.Stop();
            sheildParticle.gameObject.SetActive(false);
        }
        else
        {
            sheildParticle.gameObject.SetActive(true);
            sheildParticle.Play();
        }
        DOTween.Kill("ShieldCountChange");
        // The tween starts from the number currently shown, not from the last target. The label
        // must keep the "x<integer>" form written by UpdateShieldCount, or int.Parse throws.
        this.iShieldCount = int.Parse(textShiledCount.text.Replace("x", string.Empty));
        DOTween.To(() => this.iShieldCount, x => this.iShieldCount = x, count, 0.8f).OnUpdate(UpdateShieldCount).SetId("ShieldCountChange");
        if (count > 0)
        {
            if (PlayerController.Instance.isStartRun && !GameData.Instance.IsWin)
            {
                if (!PlayerController.Instance.isShield && !PlayerController.Instance.isOnceShield)
                {
                    // Reducing the stock fires this handler again with the lower count. The
                    // isOnceShield check set by OnceShield is what keeps that second call from
                    // using another shield.
                    AchievementCheckManager.Instance.Check(AchievementType.Total_UseSheild, 1);
                    PlayerController.Instance.OnceShield();
                    PlayerData.Instance.ReduceItemNum(PlayerData.ItemType.ProtectShield, 1);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the "x&lt;number&gt;" form that ShieldCountChange parses back. Any other label format
    /// breaks the next change.
    /// </summary>
    private void UpdateShieldCount()
    {
        textShiledCount.text = "x" + this.iShieldCount.ToString();
    }

    /// <summary>
    /// With no magnets left, the cost label replaces the count label, so the player sees that the
    /// next press spends currency.
    /// </summary>
    private void MagnetCountChange(int count) {
        goMagnetCost.SetActive(count == 0);
        goMagnetCount.SetActive(count != 0);
		DOTween.Kill("MagnetCountChange");
		// As with the shield, the tween resumes from the number currently shown. The label must
		// hold "x<integer>" or int.Parse throws.
		this.iMagnetCount = int.Parse(textMagnetCount.text.Replace("x", string.Empty));
		DOTween.To(() => this.iMagnetCount, x => this.iMagnetCount = x, count, 0.8f).OnUpdate(UpdateMagnetCount).SetId("MagnetCountChange");

    }
	private void UpdateMagnetCount()
	{
		textMagnetCount.text = "x"+this.iMagnetCount.ToString();
	}

    /// <summary>
    /// Tries three ways in order: use a stocked magnet, pay MagnetPrice of MagnetCostType, or pause
    /// the game and open a gift package whose callback is BuyMagnet. The magnet lasts fMagnetTime
    /// plus the skill delay, for example 5 + 2 = 7 seconds. The mask and button lock follow
    /// fMagnetTime alone.
    /// </summary>
    private void UseMagnet() {
		// A magnet already running blocks a second one, so stock or currency is never spent for
		// overlapping use.
		if (PlayerController.Instance.isMagnet) {
			return;
		}
        int magnetCount = PlayerData.Instance.GetItemNum(PlayerData.ItemType.Magnet);
        if (magnetCount > 0)
        {
            AchievementCheckManager.Instance.Check(AchievementType.Total_UseMust, 1);
            PlayerController.Instance.Magnet(fMagnetTime + GameData.Instance.skillMagnetDelay, MagnetCheck.MagnetColliderType.Middle);
            PlayerData.Instance.SetItemNum(PlayerData.ItemType.Magnet, magnetCount - 1);
            ShowUsingMagnetMask();
        }else
        {
            int costItemNum = PlayerData.Instance.GetItemNum(this.MagnetCostType);
            if (costItemNum >= this.MagnetPrice)
            {
                PlayerData.Instance.ReduceItemNum(this.MagnetCostType, this.MagnetPrice);
                AchievementCheckManager.Instance.Check(AchievementType.Total_UseMust, 1);
                PlayerController.Instance.Magnet(fMagnetTime + GameData.Instance.skillMagnetDelay, MagnetCheck.MagnetColliderType.Middle);
                ShowUsingMagnetMask();
            }else
            {
                GameController.Instance.PauseGame();
                // The gift window type follows the cost currency: jewel gifts for Jewel and coin
                // gifts otherwise. The analytics event records which window opened.
                if (this.MagnetCostType == PlayerData.ItemType.Jewel)
                {
                    GiftPackageControllor.Instance.Show(PayType.JewelGift, this.BuyMagnet);
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Gift_Jewel, new string[] { "State", "自动弹出" });
                }else
                {
                    GiftPackageControllor.Instance.Show(PayType.CoinGift, this.BuyMagnet);
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Gift_Coin, new string[] { "State", "自动弹出" });
                }
            }
        }
    }

    /// <summary>
    /// Callback of the gift window. With enough currency it resumes the game and buys the magnet.
    /// If still short, it pauses again and reopens the same window with itself as the callback.
    /// </summary>
    private void BuyMagnet()
    {
        int coin = PlayerData.Instance.GetItemNum(this.MagnetCostType);
        if (coin >= this.MagnetPrice)
        {
            GameController.Instance.ResumeGame();
            PlayerData.Instance.ReduceItemNum(this.MagnetCostType, this.MagnetPrice);
            AchievementCheckManager.Instance.Check(AchievementType.Total_UseMust, 1);
            PlayerController.Instance.Magnet(fMagnetTime + GameData.Instance.skillMagnetDelay, MagnetCheck.MagnetColliderType.Middle);
            ShowUsingMagnetMask();
        }else
        {
            GameController.Instance.PauseGame();
            if (this.MagnetCostType == PlayerData.ItemType.Jewel)
            {
                GiftPackageControllor.Instance.Show(PayType.JewelGift, this.BuyMagnet);
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Gift_Jewel, new string[] { "State", "自动弹出" });
            }
            else
            {
                GiftPackageControllor.Instance.Show(PayType.CoinGift, this.BuyMagnet);
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Gift_Coin, new string[] { "State", "自动弹出" });
            }
        }
    }

    public void ShowUsingMagnetMask() {
        StartCoroutine("UsingMagnetIE");
    }

    /// <summary>
    /// Drains the mask over the magnet time and locks the button for the same span. The collider
    /// goes off after 0.1 s and comes back after a further fMagnetTime - 0.1 s, so the lock ends 5
    /// s after the press.
    /// </summary>
    private IEnumerator UsingMagnetIE() {
		tiledSpriteMangetMask.dimensions = new Vector2(tiledSpriteMangetMask.dimensions.x, fMagnetMaskHeight);
        // Killing the previous mask tween first stops two drains from fighting over the sprite's
        // dimensions.
        DOTween.Kill("tranMangetMask");
        DOTween.To(() => tiledSpriteMangetMask.dimensions , x => tiledSpriteMangetMask.dimensions = x, new Vector2(tiledSpriteMangetMask.dimensions.x, 0), fMagnetTime).SetId("tranMangetMask");
        yield return new WaitForSeconds(0.1f);
        goUseMagnetBtn.GetComponent<BoxCollider>().enabled = false;
        yield return new WaitForSeconds(fMagnetTime - 0.1f);
        goUseMagnetBtn.GetComponent<BoxCollider>().enabled = true;

    }

    /// <summary>
    /// The shield button only pauses the game and opens the ProtectShield module. Spending happens
    /// in ShieldCountChange once the stock rises.
    /// </summary>
    private void BuyShield()
    {	
        GameController.Instance.PauseGame();
        GameUIManager.Instance.ShowModule(UISceneModuleType.ProtectShield);
    }

    /// <summary>
    /// This tween carries no id and nothing is killed first. Each call starts from whatever value
    /// the counter holds at that moment.
    /// </summary>
    private void MonsterSpaceScoreChange(int score)
    {
        this.monsterScoreAddParti.Play();
        DOTween.To(() => this.iMonsterScoreCount, x => this.iMonsterScoreCount = x, score, 0.3f).OnUpdate(OnUpdateMonsterSpaceScore);
    }

    private void OnUpdateMonsterSpaceScore()
    {
        this.monsterScoreText.text = this.iMonsterScoreCount.ToString();   
    }

    /// <summary>
    /// Besides animating the score, in Level mode this handler completes the score mission the
    /// first time scoreNum reaches iMissionScoreNum. That adds mission id index 2 for this level,
    /// one star, and a stamp that shrinks from 2x to 1x.
    /// </summary>
    private void ScoreCountChange(float scoreNum) {
        DOTween.Kill("ScoreCountChange");
        DOTween.To(() => this.iScoreCount, x => this.iScoreCount = x, (int)scoreNum, 0.8f).OnUpdate(UpdateScoreCount).SetId("ScoreCountChange");
        if (PlayerData.Instance.GetGameMode().CompareTo(PlayerData.GameMode.Level.ToString()) == 0)
        {
            if (scoreNum >= this.iMissionScoreNum && !this.bCompleteScore)
            {
                int[] missionIds = LevelData.Instance.GetMissionIdList(this.iCurLevel);
                this.bCompleteScore = true;
                // Index 2 of the level's mission id list is taken to be the score mission.
                GameData.Instance.completeMissionIds.Add(missionIds[2]);
                GameData.Instance.StarCount++;
                this.tranCompleteScore.gameObject.SetActive(true);
                this.tranCompleteScore.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                DOTween.Kill("CompleteScore");
                tranCompleteScore.DOScale(Vector3.one, GlobalConst.PlayTime).SetEase(Ease.OutBack).SetId("CompleteScore");
            }
        }
    }

    private void UpdateScoreCount()
    {
        textScoreCount.text = this.iScoreCount.ToString();
    }

    private void CoinCountChange(int coinNum) {
        DOTween.Kill("CoinCountChange");
        DOTween.To(() => this.iCoinCount, x => this.iCoinCount = x, coinNum, 0.8f).OnUpdate(UpdateCoinCount).SetId("CoinCountChange");
    }

    private void UpdateCoinCount()
    {
        textCoinCount.text = this.iCoinCount.ToString();
    }

    /// <summary>
    /// Without extra HP, the background returns to 280 and the extra bar is hidden. With extra HP,
    /// the layout is set up once. An already active extra bar means it was set earlier, so it
    /// returns without resizing.
    /// </summary>
    public void InitHP() {
        if (GameData.Instance.extraHp <= 0)
        {
            imageHpProgressBG.dimensions = new Vector2(fHpProgressBGLength, imageHpProgressBG.dimensions.y);
            imageHpExtraProgressFront.gameObject.SetActive(false);
        }
        else
        {
            if (imageHpExtraProgressFront.gameObject.activeSelf)
            {
                return;
            }
            // extraRatio is extra HP divided by the HP without it. For example, curHp 150 with
            // extraHp 50 gives 50 / 100 = 0.5. With a 360 wide front bar, the extra bar becomes
            // 180 wide. The background becomes 280 + (180 - 16) × the extra bar's x scale.
            float extraRatio = GameData.Instance.extraHp / (GameData.Instance.curHp - GameData.Instance.extraHp);
            imageHpExtraProgressFront.gameObject.SetActive(true);
            fHpProgressExtraMaxLength = extraRatio * imageHpProgressFront.dimensions.x;
            imageHpExtraProgressFront.dimensions = new Vector2(fHpProgressExtraMaxLength, imageHpProgressFront.dimensions.y);
            imageHpProgressBG.dimensions = new Vector2(fHpProgressBGLength + (extraRatio * imageHpProgressFront.dimensions.x - 16) * imageHpExtraProgressFront.transform.localScale.x, imageHpProgressBG.dimensions.y);
        }
    }

    /// <summary>
    /// While extra HP remains, only the extra bar shrinks, in proportion to extraHp / maxExtraHp of
    /// its full width. Once extra HP is gone, the main bar follows HPNum / maxHp.
    /// </summary>
    private void HPChange(float HPNum) {
		float maxHp =  GameData.Instance.maxHp;
        if (GameData.Instance.extraHp > 0)
        {
			DOTween.Kill("HPExtraChange");
			DOTween.To(() => this.imageHpExtraProgressFront.dimensions, x => this.imageHpExtraProgressFront.dimensions = x, new Vector2((GameData.Instance.extraHp / GameData.Instance.maxExtraHp) * fHpProgressExtraMaxLength, imageHpProgressFront.dimensions.y), 0.5f).SetId("HPExtraChange");
        }else 
		{
            imageHpExtraProgressFront.gameObject.SetActive(false); 
            float length;
            // Example: HP 50 of 100 gives 180 wide, and HP 10 of 100 gives 36, raised to 40 so a
            // low bar stays visible. HP at or above max fills to 360. HP at or below zero gives 0.
            // With maxHp 0, any HP of zero or more reads as full.
            if (maxHp != 0 && HPNum < maxHp && HPNum > 0)
            {
				length = HPNum / maxHp * fHpProgressFrontMaxLength;
				if (length < 40) {
					length = 40;
				}
            }else if (HPNum >= maxHp)
            {
                length = fHpProgressFrontMaxLength;
            }else
            {
                length = 0;
            }
			DOTween.Kill("HPChange");
			DOTween.To(() => imageHpProgressFront.dimensions, x => imageHpProgressFront.dimensions = x, new Vector2(length, imageHpProgressFront.dimensions.y), 0.8f).SetId("HPChange");
        }
    }

    private void MPChange(float MPNum) {
        // Draws what GameData holds now: an earlier listener (full MP entering the monster space)
        // may already have changed MP again.
        MPNum = GameData.Instance.curMp;
        float maxMp = GameData.Instance.maxMp;
        float length;
        // Example: MP 30 of 60 gives 180 wide. Empty MP with a non-zero max computes 0 and is
        // raised to the 40 minimum, so unlike HP this bar never reaches 0 in that case. With maxMp
        // 0, MP of zero or more fills the bar.
        if (maxMp != 0 && MPNum < maxMp)
        {
			length =  MPNum / maxMp * fMpProgressFrontMaxLength;
			if (length < 40) {
				length = 40;
			}
        }
        else if (MPNum >= maxMp)
        {
            length = fMpProgressFrontMaxLength;
        }
        else
        {
            length = 0;
        }
		DOTween.Kill("MPChange");
		DOTween.To(() => imageMpProgressFront.dimensions, x => imageMpProgressFront.dimensions = x, new Vector2(length, imageMpProgressFront.dimensions.y), 0.8f).SetId("MPChange");
    }

	/// <summary>
	/// The first buff icon shows from the model's mid level and the second from its max level. For
	/// example, with mid 5 and max 10, level 7 shows only the first. Sprites are set either way, so
	/// the icons are ready when shown.
	/// </summary>
	public void SetCharacterSkillIcon() {
		int modelType = GameData.Instance.selectedModelType;
		int currentLevel = GameData.Instance.selectedModelLevel;
		maxLevel = ModelData.Instance.GetMaxLevel(modelType);
		midLevel = ModelData.Instance.GetMidLevel(modelType);
		imageModelBuff1Icon.gameObject.SetActive(currentLevel >= midLevel);
		imageModelBuff2Icon.gameObject.SetActive(currentLevel >= maxLevel);
		imageModelBuff1Icon.SetSprite(ModelData.Instance.GetMidLevelSkillIcon(modelType));
		imageModelBuff2Icon.SetSprite(ModelData.Instance.GetMaxLevelSkillIcon(modelType));
	}

	/// <summary>
	/// Resets the completion flags and panels, then reads the level's mission numbers and ids.
	/// These are index-aligned, so entry i of the numbers is the target for mission i. Each
	/// collection or kill type subscribes one handler to its GameData counter event.
	/// </summary>
	private void InitMission() {
        this.bCompleteCollection = false;
        this.bCompleteScore = false;
        this.bCompleteDistance = false;
		this.bCompleteKill = false;
		tranMissionCollection.gameObject.SetActive(false);
		tranMissionKiller.gameObject.SetActive(false);
        tranMissionScore.gameObject.SetActive(false);
        tranMissionDistance.gameObject.SetActive(false);
		tranCompleteCollection.gameObject.SetActive(false);
		tranCompleteKill.gameObject.SetActive(false);
		tranCompleteScore.gameObject.SetActive(false);
		// The handlers of an earlier Show go first, so each mission listens once.
		GameData.Instance.MoonCountChangeEvent -= CollectionNumChange;
		GameData.Instance.LoveHurtCountChangeEvent -= CollectionNumChange;
		GameData.Instance.SliverCountChangeEvent -= CollectionNumChange;
		GameData.Instance.MiddleCoinCountChangeEvent -= CollectionNumChange;
		GameData.Instance.KillCountChangeEvent -= KillNumChange;
		this.iCurLevel = PlayerData.Instance.GetSelectedLevel();
		int[] missionNums = LevelData.Instance.GetMissionNumList(this.iCurLevel);
        int[] missionIds = LevelData.Instance.GetMissionIdList(this.iCurLevel);
        string[] missionIcons = new string[missionIds.Length];
        MissionType[] missionTypes = new MissionType[missionIds.Length];
        // Type and icon lookups are gathered first, so the switch below works only on per-index
        // arrays.
        for (int j = 0; j < missionIds.Length; j++)
        {
            missionTypes[j] = MissionData.Instance.GetMissionType(missionIds[j]);
            missionIcons[j] = MissionData.Instance.GetIcon(missionIds[j]);
        }
		for (int i = 0; i < missionTypes.Length; i++)
        {
            switch (missionTypes[i])
            {
            case MissionType.Moon:
                GameData.Instance.MoonCountChangeEvent += CollectionNumChange;
                // Collection and kill missions both store their target in iMissionNum. Their
                // handlers compare against that single field.
                iMissionNum = missionNums[i];
                tranMissionCollection.gameObject.SetActive(true);
                tranMissionCollection.Find("Desc").GetComponent<EasyFontTextMesh>().text = "收集";
                tranMissionCollection.Find("Icon").GetComponent<tk2dSprite>().SetSprite(missionIcons[i]);
                tranMissionCollection.Find("Count").GetComponent<EasyFontTextMesh>().text = "0/" + iMissionNum.ToString();
                break;
            case MissionType.Heart:
                GameData.Instance.LoveHurtCountChangeEvent += CollectionNumChange;
                iMissionNum = missionNums[i];
                tranMissionCollection.gameObject.SetActive(true);
                tranMissionCollection.Find("Desc").GetComponent<EasyFontTextMesh>().text = "收集";
                tranMissionCollection.Find("Icon").GetComponent<tk2dSprite>().SetSprite(missionIcons[i]);
                tranMissionCollection.Find("Count").GetComponent<EasyFontTextMesh>().text = "0/" + iMissionNum.ToString();
                break;
            case MissionType.Sliver:
                GameData.Instance.SliverCountChangeEvent += CollectionNumChange;
                iMissionNum = missionNums[i];
                tranMissionCollection.gameObject.SetActive(true);
                tranMissionCollection.Find("Desc").GetComponent<EasyFontTextMesh>().text = "收集";
                tranMissionCollection.Find("Icon").GetComponent<tk2dSprite>().SetSprite(missionIcons[i]);
                tranMissionCollection.Find("Count").GetComponent<EasyFontTextMesh>().text = "0/" + iMissionNum.ToString();
                break;
            case MissionType.Gold:
                GameData.Instance.MiddleCoinCountChangeEvent += CollectionNumChange;
                iMissionNum = missionNums[i];
                tranMissionCollection.gameObject.SetActive(true);
                tranMissionCollection.Find("Desc").GetComponent<EasyFontTextMesh>().text = "收集";
                tranMissionCollection.Find("Icon").GetComponent<tk2dSprite>().SetSprite(missionIcons[i]);
                tranMissionCollection.Find("Count").GetComponent<EasyFontTextMesh>().text = "0/" + iMissionNum.ToString();
                break;
                case MissionType.Kill:
                    GameData.Instance.KillCountChangeEvent += KillNumChange;
                    iMissionNum = missionNums[i];
                    tranMissionKiller.gameObject.SetActive(true);
                    tranMissionKiller.Find("Desc").GetComponent<EasyFontTextMesh>().text = "消灭";
                    tranMissionKiller.Find("Icon").GetComponent<tk2dSprite>().SetSprite(missionIcons[i]);
                    tranMissionKiller.Find("Count").GetComponent<EasyFontTextMesh>().text = "0/" + iMissionNum.ToString();
                    break;
                // The score mission only records its target here. ScoreCountChange does the
                // tracking from the score event that is already subscribed.
                case MissionType.Score:
                    tranMissionScore.gameObject.SetActive(true);
                    iMissionScoreNum = missionNums[i];
                    tranMissionScore.Find("Desc").GetComponent<EasyFontTextMesh>().text = "达到";
                    tranMissionScore.Find("Count").GetComponent<EasyFontTextMesh>().text = iMissionScoreNum.ToString();
                    break;
                case MissionType.Distance:
				if (!this.bCompleteDistance)
					{
						this.bCompleteDistance = true;
						GameData.Instance.completeMissionIds.Add(missionIds[0]);
						GameData.Instance.StarCount++;
					}
					break;
            }
        }      
    }

    /// <summary>
    /// Example: with a target of 10, counts 1 to 10 update the label. 12 leaves it at "10/10", and
    /// completion fires only on the first count that reaches 10, adding mission id index 1 and a
    /// star.
    /// </summary>
    private void CollectionNumChange(int num)
    {
        if (num <= this.iMissionNum)
        {
            tranMissionCollection.Find("Count").GetComponent<EasyFontTextMesh>().text = num + "/" + this.iMissionNum;
        }        
        if (num >= this.iMissionNum && !this.bCompleteCollection)
        {
            int[] missionIds = LevelData.Instance.GetMissionIdList(this.iCurLevel);
            this.bCompleteCollection = true;
            GameData.Instance.completeMissionIds.Add(missionIds[1]);
            GameData.Instance.StarCount++;
            this.tranCompleteCollection.gameObject.SetActive(true);
            this.tranCompleteCollection.localScale = new Vector3(2.0f, 2.0f, 2.0f);
            DOTween.Kill("CompleteCollection");
            tranCompleteCollection.DOScale(Vector3.one, GlobalConst.PlayTime).SetEase(Ease.OutBack).SetId("CompleteCollection");
        }
    }
	/// <summary>
	/// Same pattern as CollectionNumChange, using the kill label, stamp and completion flag.
	/// </summary>
	private void KillNumChange(int num)
	{
		if (num <= this.iMissionNum)
		{
			tranMissionKiller.Find("Count").GetComponent<EasyFontTextMesh>().text = num + "/" + this.iMissionNum;
		}        
		if (num >= this.iMissionNum && !this.bCompleteKill)
		{
			int[] missionIds = LevelData.Instance.GetMissionIdList(this.iCurLevel);
			this.bCompleteKill = true;
			GameData.Instance.completeMissionIds.Add(missionIds[1]);
			GameData.Instance.StarCount++;
			this.tranCompleteKill.gameObject.SetActive(true);
			this.tranCompleteKill.localScale = new Vector3(2.0f, 2.0f, 2.0f);
			DOTween.Kill("CompleteKill");
			tranCompleteKill.DOScale(Vector3.one, GlobalConst.PlayTime).SetEase(Ease.OutBack).SetId("CompleteKill");
		}
	}
    /// <summary>
    /// State entry i controls child i of tranGrayLetters, so the container needs at least
    /// state.Length children or GetChild throws. A value of 0 shows the grey letter, and any other
    /// value hides it.
    /// </summary>
    private void LettersChange(int[] state)
    {
        for (int i =0;i < state.Length;i++)
        {
            if (state[i] == 0)
            {
                tranGrayLetters.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                tranGrayLetters.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Both overlays fade from transparent to opaque in 0.4 s and restart three times, for 1.2 s in
	/// all. They share one id, so a new hit kills both tweens and starts over. Only the bottom
	/// tween's completion hides the effect.
	/// </summary>
	public void ShowGetInjuredEffect(){
		goGetInjuredEffect.SetActive (true);
		imageGetInjuredEffectTop.color = new Color (1, 1, 1, 0);
		imageGetInjuredEffectBottom.color = new Color (1, 1, 1, 0);
		DOTween.Kill("ShowGetInjuredEffect");
		DOTween.To(() => imageGetInjuredEffectTop.color, x => imageGetInjuredEffectTop.color = x, new Color(1, 1, 1, 1), showEffectTime).SetLoops(3, LoopType.Restart).SetId("ShowGetInjuredEffect");
		DOTween.To(() => imageGetInjuredEffectBottom.color, x => imageGetInjuredEffectBottom.color = x, new Color(1, 1, 1, 1), showEffectTime).SetLoops(3, LoopType.Restart).SetId("ShowGetInjuredEffect").OnComplete(HideGetInjuredEffect);
	}

	/// <summary>
	/// The effect ends with the overlays transparent and inactive, so the next ShowGetInjuredEffect
	/// starts from a clean state.
	/// </summary>
	private void HideGetInjuredEffect(){
		DOTween.Kill("ShowGetInjuredEffect");
		goGetInjuredEffect.SetActive (false);
		imageGetInjuredEffectTop.color = new Color (1, 1, 1, 0);
		imageGetInjuredEffectBottom.color = new Color (1, 1, 1, 0);
	}

	public void Win()
	{
		SetButtonsEnable(false);
	}

	/// <summary>
	/// Only colliders are toggled, so the buttons stay drawn but stop taking input. Init turns them
	/// back on for a non-guide run.
	/// </summary>
	private void SetButtonsEnable(bool enable) {
		GameObject[] buttons = {goAttackButton, goJumpButton, goUseMagnetBtn, goUseShieldBtn, goYizeGiftButton, goPuaseButton};
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].GetComponent<BoxCollider>().enabled = enable;
		}
	}

	/// <summary>
	/// The pause button works only while the player is alive, running, not yet won, controllable
	/// and outside the new-player guide.
	/// </summary>
	public void PuaseButtonOnClick() {
		if (PlayerController.Instance.isDead || !PlayerController.Instance.isStartRun || GameData.Instance.IsWin || !GameData.Instance.IsPlayerCanControl || PlayerController.Instance.GetIsNewPlayerGuide())
		{
			return;
		}
		AudioManger.Instance.PlaySound(AudioManger.SoundName.ButtonClick);
		GameUIManager.Instance.ShowModule(UISceneModuleType.GamePause);
	}

	public void UseMagnetBtnOnClick() {
		if (PlayerController.Instance.isDead || !PlayerController.Instance.isStartRun || GameData.Instance.IsWin || !GameData.Instance.IsPlayerCanControl)
		{
			return;
		}
		AudioManger.Instance.PlaySound(AudioManger.SoundName.ButtonClick);
		UseMagnet();
	}

	public void UseShieldBtnOnClick() {
		if (PlayerController.Instance.isDead || !PlayerController.Instance.isStartRun || GameData.Instance.IsWin || !GameData.Instance.IsPlayerCanControl)
		{
			return;
		}
		AudioManger.Instance.PlaySound(AudioManger.SoundName.ButtonClick);
		BuyShield();
	}

	/// <summary>
	/// Attack and jump skip the isStartRun check that the magnet, shield and pause handlers use.
	/// They are blocked only by death, a win or lost control.
	/// </summary>
	public void AttackButtonOnDown() {
		if (PlayerController.Instance.isDead || GameData.Instance.IsWin || !GameData.Instance.IsPlayerCanControl) {
			return;
		}
        PlayerController.Instance.BtnDownAttack();
	}

	public void JumpButtonOnDown() {
		if (PlayerController.Instance.isDead || GameData.Instance.IsWin || !GameData.Instance.IsPlayerCanControl)
		{
			return;
		}
		PlayerController.Instance.BtnDownJump();
	}

	/// <summary>
	/// Opens the treasure window with the game paused. Its handler does not check isStartRun.
	/// </summary>
	public void YizeGiftButtonOnClick() {
		if (PlayerController.Instance.isDead || GameData.Instance.IsWin || !GameData.Instance.IsPlayerCanControl) {
			return;
		}
		AudioManger.Instance.PlaySound(AudioManger.SoundName.ButtonClick);
		GameController.Instance.PauseGame();
		GameTreasureControllor.Instance.Show(PayType.YizeGift);
	}
}
