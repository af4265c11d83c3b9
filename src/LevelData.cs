/// <summary>
/// Levels by number; level 0 is the endless WuJin mode.
/// </summary>
public class LevelData : SingletonBase<LevelData>
{
    private readonly DataTable table = new DataTable("LevelData");

    // Sections of the level in order (WuJin's list is looped).
    public int[] GetSectionIdList(int level)
    {
        return table.GetIntArray(level, "Sections");
    }

    public int GetMonsterSpaceSectionId(int level)
    {
        return table.GetInt(level, "MonsterSpaceSection");
    }

    // Slot 0 distance, slot 1 collection or kill, slot 2 score; numbers match the ids' slots.
    public int[] GetMissionIdList(int level)
    {
        return table.GetIntArray(level, "MissionIds");
    }

    public int[] GetMissionNumList(int level)
    {
        return table.GetIntArray(level, "MissionNums");
    }

    // RewardData ids that monsters may drop.
    public int[] GetDropItemRewardIdList(int level)
    {
        return table.GetIntArray(level, "DropRewards");
    }

    // Entry 0 is "coin=N" (coins per kill); each later entry is one more random drop.
    public string[] GetLittleMonsterPropPercent(int level)
    {
        return table.GetStringArray(level, "LittleMonsterProp");
    }

    public string[] GetBigMonsterPropPercent(int level)
    {
        return table.GetStringArray(level, "BigMonsterProp");
    }

    public bool GetYizeGiftState(int level)
    {
        return table.GetBool(level, "YizeGift");
    }

    public bool GetFreeYizeGiftState(int level)
    {
        return table.GetBool(level, "FreeYizeGift");
    }
}
