/*
 * Holds the numbers for one run: score, coins, HP and MP, stars, kill and pickup counts, run
 * speed, gravity and skill bonuses. Property setters raise typed change events so listeners can
 * refresh. Init resets the counters, reads the selected model, fixes speed and gravity, zeroes the
 * reward pool and applies the permanent coin doubling. It then subscribes the class's own HP and
 * MP handlers and lets InitPlayerData derive HP, scoring and jump count from ModelData, mode
 * skills and PlayerSelfSkill. HP at zero goes to GameController.NoHP, and full MP enters
 * MonsterSpace once the character is grounded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAchievementSystem;
public class GameData : MonoSingletonBase<GameData> {
    #region 基本变量
    //普通数值
    private float _curScore;
    private int _curCoin;

    //比较特殊的游戏数值
    private float _curHp;
    /// <summary>
    /// HP held above maxHp. The curHp getter counts it, but HpChangeEvent reports only the base
    /// part.
    /// </summary>
    public float extraHp;
    private float _curMp;
    public float maxHp = 100;
    public float maxMp = 100;
    private int _StarCount;
    private int _monsterSpaceScore;
    //游戏流程统计数据
    public int curKillMonsterScore;
    public int curKillMonsterNum;
    public float maxExtraHp;
    public float distance;
    //当前角色数值

    public int selectedModelId;

    public int selectedModelLevel;

    public int selectedModelType;

    public float scoreAddtionPercent;

    public float killOneMonsterGetScore;

    public float curGraity;

    public float originGraity;

    //跑动
    public float curRunSpeed;
    public float origRunSpeed;
    public float startRunSpeed;
    public float maxRunSpeed;

    //其他

    public float curMulti = 1;
    public int jumpMaxCount = 2;
    private int _batKillCount;

    private int _baertanKillCount;

    private int _moqilongKillCount;

    private int _bulaikewangKillCount;

    /// <summary>
    /// Count per item type; Init sets the six fruit entries back to zero.
    /// </summary>
    public Dictionary<PlayerData.ItemType, int> RewardDic = new Dictionary<PlayerData.ItemType, int>();

    public List<int> completeMissionIds = new List<int>();


    public bool IsPlayerCanControl = true;
    #endregion

    #region 成就统计数据

    public int coinCount;

    public int scoreCount;
    public int airshipKillCount;
    public int climbCount;
    public int springCount;
    public int costShield;
    public int costMagnet;

    private int _littleMoonCount;

    private int _loveHurtCount;

    private int _sliverCount;

    private int _middleCoinCount;

    #endregion

    #region 随机宝箱技能
    public int skillHurtReduce;
    public int skillSliverToCoin;
    public int skillMagnetDelay;
    public int skillAddHP;
    public int skillUseShield;
    public int skillUseMagnet;
    public int skillBloodAdd;
    public int skillScoreAdd;
    public int skillMultiCoin;
    #endregion

    #region 怪物空间
    public bool isMonsterSpace;
    public bool isMonsterSpaceDisappear;

    #endregion

    public bool IsWin;
    #region 事件触发
    public delegate void DataChangeHandle<T>(T curNum);

    public event DataChangeHandle<float> ScoreChangeEvent;
    public event DataChangeHandle<int> CoinChangeEvent;
    public event DataChangeHandle<float> HpChangeEvent;
    public event DataChangeHandle<float> MpChangeEvent;
    public event DataChangeHandle<int> StarCountChangeEvent;
    public event DataChangeHandle<bool> IsPauseChangeEvent;

    //怪物空间积分变化
    public event DataChangeHandle<int> MonsterSpaceScoreChangeEvent;

    //击杀怪物数量变化
    public event DataChangeHandle<int> KillCountChangeEvent;

    //月亮数量转化
    public event DataChangeHandle<int> MoonCountChangeEvent;

    //爱心数量变化
    public event DataChangeHandle<int> LoveHurtCountChangeEvent;

    //银币数量变化
    public event DataChangeHandle<int> SliverCountChangeEvent;

    //金币数量变化
    public event DataChangeHandle<int> MiddleCoinCountChangeEvent;

    public float curScore
    {
        get
        {
            return _curScore;
        }
        set
        {
            _curScore = value;

            if (ScoreChangeEvent != null)
            {
                ScoreChangeEvent(_curScore);
            }

        }
    }

    public int curCoin
    {
        get
        {
            return _curCoin;
        }
        set
        {
            _curCoin = value;

            if (CoinChangeEvent != null)
            {
                CoinChangeEvent(_curCoin);
            }

        }
    }

    /// <summary>
    /// Lowering to a value under maxHp drops all extraHp. Lowering to a value at or above maxHp
    /// keeps base HP full and moves the rest into extraHp: base 100 with extra 50, set to 130,
    /// gives base 100 and extra 30. Raising changes only the base part, capped at maxHp, and leaves
    /// extraHp as it was. The event always carries the base part.
    /// </summary>
    public float curHp
    {
        get
        {
            return _curHp + extraHp;
        }
        set
        {
            if (value < extraHp + _curHp)
            {
                if (value < maxHp)
                {
                    extraHp = 0;
                    _curHp = value;
                }
                else
                {
                    _curHp = maxHp;
                    extraHp = value - maxHp;
                }
            }
            else
            {
                _curHp = value > maxHp ? maxHp : value;

            }

            if (HpChangeEvent != null)
            {
                HpChangeEvent(_curHp);
            }
        }
    }

    public float curMp
    {
        get
        {
            return _curMp;
        }
        set
        {
            // Capped at maxMp but with no lower bound. Listeners see the capped value, and
            // MpChange fires at the cap.
            _curMp = value;
            if (_curMp > maxMp)
                _curMp = maxMp;
            if (MpChangeEvent != null)
            {
                MpChangeEvent(_curMp);
            }
        }
    }

    public int StarCount
    {
        get
        {
            return _StarCount;
        }
        set
        {
            _StarCount = value;
            if (StarCountChangeEvent != null)
            {
                StarCountChangeEvent(_StarCount);
            }
        }
    }

    //怪物空间时候每吃到一次怪物，增加的积分属性
    public int monsterSpaceScore
    {
        get
        {
            return _monsterSpaceScore;
        }
        set
        {
            _monsterSpaceScore = value;
            if (MonsterSpaceScoreChangeEvent != null)
            {
                MonsterSpaceScoreChangeEvent(_monsterSpaceScore);
            }
        }
    }


    //蝙蝠击杀数量

    public int batKillCount
    {
        get
        {
            return _batKillCount;

        }
        set
        {
            _batKillCount = value;
            if (KillCountChangeEvent != null)
            {
                KillCountChangeEvent(_baertanKillCount + _moqilongKillCount + _bulaikewangKillCount + _batKillCount);
            }
        }
    }
    //拜尔塔击杀数量
    public int baertanKillCount
    {
        get
        {
            return _baertanKillCount;
        }
        set
        {
            _baertanKillCount = value;

            if (KillCountChangeEvent != null)
            {
                KillCountChangeEvent(_baertanKillCount + _moqilongKillCount + _bulaikewangKillCount + _batKillCount);
            }
        }
    }
    //魔骑龙击杀数量
    public int moqilongKillCount
    {

        get
        {
            return _moqilongKillCount;
        }
        set
        {
            _moqilongKillCount = value;
            if (KillCountChangeEvent != null)
            {
                KillCountChangeEvent(_baertanKillCount + _moqilongKillCount + _bulaikewangKillCount + _batKillCount);
            }
        }

    }
    //不来克王击杀数量
    public int bulaikewangKillCount
    {

        get
        {
            return _bulaikewangKillCount;
        }
        set
        {
            _bulaikewangKillCount = value;
            if (KillCountChangeEvent != null)
            {
                KillCountChangeEvent(_baertanKillCount + _moqilongKillCount + _bulaikewangKillCount + _batKillCount);
            }
        }

    }

    //月亮数量转化
    public int littleMoonCount
    {
        get
        {
            return _littleMoonCount;

        }
        set
        {
            _littleMoonCount = value;
            if (MoonCountChangeEvent != null)
            {
                MoonCountChangeEvent(_littleMoonCount);
            }
        }
    }

    //爱心数量变化
    public int loveHurtCount
    {
        get
        {
            return _loveHurtCount;
        }
        set
        {
            _loveHurtCount = value;

            if (LoveHurtCountChangeEvent != null)
            {
                LoveHurtCountChangeEvent(_loveHurtCount);
            }
        }
    }

    //银币数量变化
    public int sliverCount
    {
        get
        {
            return _sliverCount;
        }
        set
        {
            _sliverCount = value;

            if (SliverCountChangeEvent != null)
            {
                SliverCountChangeEvent(_sliverCount);
            }
        }
    }

    //金币数量变化
    public int middleCoinCount
    {
        get
        {
            return _middleCoinCount;
        }
        set
        {
            _middleCoinCount = value;

            if (MiddleCoinCountChangeEvent != null)
            {
                MiddleCoinCountChangeEvent(_middleCoinCount);
            }
        }
    }
    #endregion
    /// <summary>
    /// This also drops HpChange and MpChange. Init adds them without removing them first, so every
    /// Init call with no OnDisable in between adds one more subscription.
    /// </summary>
    void OnDisable()
    {
        //一定要置空，否则可能报空异常
        ScoreChangeEvent = null;
        CoinChangeEvent = null;
        HpChangeEvent = null;
        MpChangeEvent = null;
        StarCountChangeEvent = null;
        IsPauseChangeEvent = null;
        MonsterSpaceScoreChangeEvent = null;
        KillCountChangeEvent = null;
        MoonCountChangeEvent = null;
        LoveHurtCountChangeEvent = null;
        SliverCountChangeEvent = null;
        MiddleCoinCountChangeEvent = null;
    }

    public override void Init()
    {
        // Set through the property, so any IsPauseChangeEvent listener is told the run starts
        // paused.
        IsPause = true;
        IsPlayerCanControl = true;

        // Runs before InitPlayerData, so on this path skillAddHP is zero when HP is first
        // computed.
        InitAchieveData();

        selectedModelId = PlayerData.Instance.GetSelectedModel();

        selectedModelLevel = IDTool.GetModelLevel(selectedModelId);
        selectedModelType = IDTool.GetModelType(selectedModelId);


        startRunSpeed = 800;
        
        maxRunSpeed = 1000;

        curRunSpeed = startRunSpeed;
        origRunSpeed = startRunSpeed;

        originGraity = 43;
        curGraity = originGraity;

        //初始化掉落池
        RewardDic[PlayerData.ItemType.Apple] = 0;
        RewardDic[PlayerData.ItemType.Banana] = 0;
        RewardDic[PlayerData.ItemType.Ganoderma] = 0;
        RewardDic[PlayerData.ItemType.Ginseng] = 0;
        RewardDic[PlayerData.ItemType.Pear] = 0;
        RewardDic[PlayerData.ItemType.Grape] = 0;

        // curMulti is not reset here; it rises from its current value, which starts at 1.
        if (PlayerData.Instance.GetForeverDoubleCoin() == 1)
            curMulti++;

        HpChangeEvent += HpChange;
        MpChangeEvent += MpChange;

        InitPlayerData();
    }

    public void InitPlayerData()
    {
        // Base HP plus any skillAddHP still kept from a random box. This is zero after Init, but
        // RoleRelay keeps it, so a swapped character keeps the box bonus. maxHp follows the new
        // base, and extra HP is cleared.
        _curHp = ModelData.Instance.GetHP(selectedModelId)+ GameData.Instance.skillAddHP;
        maxHp = _curHp;
        extraHp = 0;
        maxExtraHp = 0;

        scoreAddtionPercent = ModelData.Instance.GetScoreAddtion(selectedModelId);
        killOneMonsterGetScore = ModelData.Instance.GetKillerScore(selectedModelId);
        jumpMaxCount = ModelData.Instance.GetMaxJumpTimes(selectedModelType);
        // Models whose max is above 2 get 1 + level/5 jumps from level 10 up, capped at the model
        // max. For example, level 12 with max 4 gives 1+2=3, and level 25 gives 6, capped to 4.
        // Every other case gets 2.
        if (jumpMaxCount > 2 && selectedModelLevel >= 10)
        {

            jumpMaxCount = 1 + selectedModelLevel /5;
            if (jumpMaxCount > ModelData.Instance.GetMaxJumpTimes(selectedModelType))
                jumpMaxCount = ModelData.Instance.GetMaxJumpTimes(selectedModelType);
        }
        else
        {
            jumpMaxCount = 2;
        }
        // The derived jump count is pushed to the player, so the two always stay in sync.
        PlayerController.Instance.maxJumpTimes = jumpMaxCount;
        InitWuJinModeSkill();
        // PlayerSelfSkill must be initialized before its flags are read in InitPlayerSelfSkill.
        PlayerSelfSkill.Instance.Init();
        InitPlayerSelfSkill();
    }

    /// <summary>
    /// Bonuses are stacked on the ModelData values. Kill score is doubled before the +100, so 50
    /// becomes 100 and then 200; in the reverse order it would be 300.
    /// </summary>
    private void InitPlayerSelfSkill()
    {
        if (PlayerSelfSkill.Instance.addScore)
            scoreAddtionPercent += 0.5f;
        if (PlayerSelfSkill.Instance.addDoubleKillScore)
            killOneMonsterGetScore *= 2;
        if (PlayerSelfSkill.Instance.add2BaiKillScore)
            killOneMonsterGetScore += 100;
        if (PlayerSelfSkill.Instance.addFivePreCoin)
            curMulti += 0.5f;
    }

    //初始化成就统计数据
    void InitAchieveData()
    {
        coinCount = 0;

        scoreCount = 0;
        batKillCount = 0;
        baertanKillCount = 0;
        moqilongKillCount = 0;
        bulaikewangKillCount = 0;

        airshipKillCount = 0;
        climbCount = 0;
        springCount = 0;
        costShield = 0;
        costMagnet = 0;
        littleMoonCount = 0;
        loveHurtCount = 0;
        sliverCount = 0;
        middleCoinCount = 0;

        skillHurtReduce = 0;
        skillSliverToCoin = 0;
        skillMagnetDelay = 0;
        skillAddHP = 0;
        skillUseShield =0 ;
        skillUseMagnet = 0;
        skillBloodAdd = 0;
        skillScoreAdd = 0;
        skillMultiCoin = 0;
    }


    public void RoleRelay(int relayType)
    {
        // The relay type picks the model id: type 2 gives 230.
        int selectid = relayType * 100 + 30;
        // This fires HpChangeEvent with the new model's HP. InitPlayerData below then recomputes
        // base HP, adding any kept skillAddHP, and clears extraHp.
        curHp = ModelData.Instance.GetHP(selectid);
        GamePlayerUIControllor.Instance.InitHP();
        selectedModelId = selectid;
        selectedModelLevel = IDTool.GetModelLevel(selectedModelId);
        selectedModelType = IDTool.GetModelType(selectedModelId);
        // InitPlayerData adds the skills' coin multipliers again, so it starts over from the
        // permanent double coin.
        curMulti = PlayerData.Instance.GetForeverDoubleCoin() == 1 ? 2 : 1;
        InitPlayerData();
        GamePlayerUIControllor.Instance.SetCharacterSkillIcon();
    }
    /// <summary>
    /// Only the WuJin mode applies these. A random box id is read once and then reset to 0, so its
    /// skills carry into a single run. Score add is a percentage: 20 adds 0.2. The extra power
    /// skill gives half of base HP as extra HP, so 120 base gives 60 extra; the flag is then
    /// cleared.
    /// </summary>
    void InitWuJinModeSkill()
    {
        if (PlayerData.Instance.IsWuJinGameMode())
        {
            int randomId = PlayerData.Instance.GetRandomBoxSkill();
            //接下来的关卡中获得了随机箱子技能
            if (randomId != 0)
            {
                skillHurtReduce = RandomBoxData.Instance.GetHurtReduce(randomId);
                skillSliverToCoin = RandomBoxData.Instance.GetSliverToCoin(randomId);
                skillMagnetDelay = RandomBoxData.Instance.GetMagnetDelay(randomId);
                skillAddHP = RandomBoxData.Instance.GetAddHP(randomId);
                // Adds the box HP to both base and max, on top of the ModelData value.
                maxHp = _curHp += skillAddHP;
                skillUseShield = RandomBoxData.Instance.GetUseShield(randomId);
                skillUseMagnet = RandomBoxData.Instance.GetUseMagnet(randomId);
                skillBloodAdd = RandomBoxData.Instance.GetBloodAdd(randomId);
                skillScoreAdd = RandomBoxData.Instance.GetScoreAdd(randomId);
                skillMultiCoin = RandomBoxData.Instance.GetMultiCoin(randomId);
                PlayerData.Instance.SetRandomBoxSkill(0);
            }
            scoreAddtionPercent += skillScoreAdd / 100.0f;
            if (skillMultiCoin > 0)
            {
                curMulti++;
            }
            if (PlayerData.Instance.GetExtraPowerSkill())
            {
                extraHp = _curHp * 0.5f;
                maxExtraHp = extraHp;
                PlayerData.Instance.SetExtraPowerSkill(false);
            }

        }
    }

    /// <summary>
    /// The same coin count and distance go to both the single-run and total checks. Distance is
    /// truncated to an int, so 99.9 counts as 99.
    /// </summary>
    public void GameEndAchievement()
    {
        //单局金币
        AchievementCheckManager.Instance.Check(AchievementType.Single_CollectionCoin, coinCount);
        //金币总数
        AchievementCheckManager.Instance.Check(AchievementType.Total_CollectionCoin, coinCount);
        //单局奔跑距离
        AchievementCheckManager.Instance.Check(AchievementType.Single_RunDistance, (int)distance);
        //奔跑总距离
        AchievementCheckManager.Instance.Check(AchievementType.Total_RunDistance, (int)distance);
    }

    /// <summary>
    /// Tests the curHp property, base plus extra HP, rather than the event argument, so extra HP
    /// keeps the player alive.
    /// </summary>
    void HpChange(float curHP)
    {
        if (curHp <= 0)
        {
            GameController.Instance.NoHP();
        }
    }

    /// <summary>
    /// When MP is at the cap while the character is airborne, a coroutine polls each frame until
    /// the character is grounded. Each such call starts its own coroutine.
    /// </summary>
    void MpChange(float curMp)
    {
        if (curMp >= maxMp)
        {
            if (PlayerController.Instance.character.isGrounded)
                MonsterSpace.Instance.EnterSpace();
            else
                StartCoroutine(EnterSpaceCheckPlayerGround());
        }
    }

    IEnumerator EnterSpaceCheckPlayerGround()
    {
        while(!PlayerController.Instance.character.isGrounded)
        {
            yield return null;
        }
        MonsterSpace.Instance.EnterSpace();
    }

    /// <summary>
    /// The setter raises IsPauseChangeEvent. Writing the public isPause field directly skips that
    /// event.
    /// </summary>
    public bool IsPause
    {
        get
        {
            return isPause;
        }
        set
        {
            isPause = value;
            if (IsPauseChangeEvent != null)
            {
                IsPauseChangeEvent(isPause);
            }
        }
    }
    public bool isPause = true;


}
