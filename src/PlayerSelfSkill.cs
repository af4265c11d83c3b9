/// <summary>
/// The selected model's own skills: the mid-level skill from its mid level on, and the max-level
/// skill from its max level on (ModelData names them by these fields).
/// </summary>
public class PlayerSelfSkill : SingletonBase<PlayerSelfSkill>
{
    public bool addScore;            // score bonus +50%
    public bool addDoubleKillScore;  // kill score x2
    public bool add2BaiKillScore;    // kill score +100
    public bool addFivePreCoin;      // coins x1.5
    public bool addHP;               // kills may heal
    public bool killAll;             // attacks may clear the screen
    public bool magnetKillMonster;   // kills pull coins in
    public bool perfect;             // every kill is perfect
    public bool changeScoreProp;     // every 20 s items turn to score

    public float changeScorePropTime;

    public void Init()
    {
        addScore = false;
        addDoubleKillScore = false;
        add2BaiKillScore = false;
        addFivePreCoin = false;
        addHP = false;
        killAll = false;
        magnetKillMonster = false;
        perfect = false;
        changeScoreProp = false;
        changeScorePropTime = 0;

        int modelType = GameData.Instance.selectedModelType;
        int modelLevel = GameData.Instance.selectedModelLevel;
        if (modelLevel >= ModelData.Instance.GetMidLevel(modelType))
        {
            SetSkill(ModelData.Instance.GetMidLevelSkill(modelType));
        }
        if (modelLevel >= ModelData.Instance.GetMaxLevel(modelType))
        {
            SetSkill(ModelData.Instance.GetMaxLevelSkill(modelType));
        }
    }

    void SetSkill(string skillName)
    {
        switch (skillName)
        {
            case "addScore": addScore = true; break;
            case "addDoubleKillScore": addDoubleKillScore = true; break;
            case "add2BaiKillScore": add2BaiKillScore = true; break;
            case "addFivePreCoin": addFivePreCoin = true; break;
            case "addHP": addHP = true; break;
            case "killAll": killAll = true; break;
            case "magnetKillMonster": magnetKillMonster = true; break;
            case "perfect": perfect = true; break;
            case "changeScoreProp": changeScoreProp = true; break;
        }
    }
}
