// Enums shared by the game's scripts.

public enum KillType
{
    None,
    Normal,
    Prefect,
}

public enum MonsterType
{
    BarertanMonster,
    FlyMonster,
    AleiwangMonster,
    BulaikewangMonster,
}

// Rows of PayData and PayJsonData are keyed by these values.
public enum PayType
{
    CoinGift = 1,
    JewelGift = 2,
    YizeGift = 3,
    FreeYizeGift = 4,
}

// Build variants of the pay setup; ShenHe and the like are review builds that hide paid offers.
public enum PayVersionItemType
{
    Normal,
    ShenHe,
    GuangDian,
    XiaoMiShenHe,
    ChangWan,
}

public enum MissionType
{
    Distance = 1,
    Moon = 2,
    Heart = 3,
    Sliver = 4,
    Gold = 5,
    Kill = 6,
    Score = 7,
}

public enum EventLayer
{
    Nothing,
    Normal,
    Guide,
}

public enum UIGuideType
{
    GamePlayerUIJumpGuide,
    GamePlayerUIAttackGuide,
}

public enum GoPathAnimationType
{
    Slide,
    Roll,
}

public enum UISceneModuleType
{
    GamePlayerUI,
    HintInGame,
    GameReborn,
    GamePause,
    GameEndingScore,
    ProtectShield,
    LevelSelect,
    GameTreasure,
    GiftPackage,
}

public enum SceneType
{
    UIScene,
    GameScene,
}

public enum AutomaticGiftName
{
    DoubleCoin,
}
