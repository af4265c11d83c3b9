/// <summary>
/// Models by type (1-5). Getters taking a model id (type * 100 + level) grow with the level.
/// </summary>
public class ModelData : SingletonBase<ModelData>
{
    private readonly DataTable table = new DataTable("ModelData");

    public string GetPrefabName(int modelType)
    {
        return table.GetString(modelType, "Prefab");
    }

    public float GetHP(int modelId)
    {
        int type = IDTool.GetModelType(modelId);
        // Base HP plus one step per level above 1: model 230 is type 2 at level 30, giving HP +
        // HPPerLevel * 29, and level 1 gives the base HP alone.
        return table.GetFloat(type, "HP") + table.GetFloat(type, "HPPerLevel") * (IDTool.GetModelLevel(modelId) - 1);
    }

    /// <summary>
    /// Unlike HP and kill score, this depends only on the model's type; the level part of the id is
    /// dropped.
    /// </summary>
    public float GetScoreAddtion(int modelId)
    {
        return table.GetFloat(IDTool.GetModelType(modelId), "ScoreAddtion");
    }

    public float GetKillerScore(int modelId)
    {
        int type = IDTool.GetModelType(modelId);
        // Grows with the level in the same way as GetHP: model 105 gives KillScore +
        // KillScorePerLevel * 4.
        return table.GetFloat(type, "KillScore") + table.GetFloat(type, "KillScorePerLevel") * (IDTool.GetModelLevel(modelId) - 1);
    }

    public int GetMaxJumpTimes(int modelType)
    {
        return table.GetInt(modelType, "MaxJumpTimes");
    }

    public int GetMidLevel(int modelType)
    {
        return table.GetInt(modelType, "MidLevel");
    }

    public int GetMaxLevel(int modelType)
    {
        return table.GetInt(modelType, "MaxLevel");
    }

    // A PlayerSelfSkill flag name, e.g. "addScore".
    public string GetMidLevelSkill(int modelType)
    {
        return table.GetString(modelType, "MidSkill");
    }

    public string GetMaxLevelSkill(int modelType)
    {
        return table.GetString(modelType, "MaxSkill");
    }

    public string GetMidLevelSkillIcon(int modelType)
    {
        // The icon name is the skill flag with a fixed prefix, so a skill named addScore uses the
        // sprite SkillIcon_addScore.
        return "SkillIcon_" + GetMidLevelSkill(modelType);
    }

    public string GetMaxLevelSkillIcon(int modelType)
    {
        return "SkillIcon_" + GetMaxLevelSkill(modelType);
    }

    public string GetPlayerIcon(int modelType)
    {
        return table.GetString(modelType, "Icon");
    }

    public string GetAotemanShowSound(int modelType)
    {
        return table.GetString(modelType, "ShowSound");
    }
}
