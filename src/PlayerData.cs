/*
 * Wraps the PlayerPrefs keys for inventory, game mode, level and model choice, the daily mission
 * states and the skills bought for the next run. Integer and bool writes go through SetInt, which
 * saves prefs after every write; SetDailyMissionState saves its string itself. Item counts are
 * stored under "Item_" plus the enum member name, so renaming a member leaves its saved count
 * behind. Shield and magnet counts and the daily mission states raise events when they change
 * through their setters.
 */
using UnityEngine;

/// <summary>
/// The player's saved state. Every value is read from and written to PlayerPrefs on each call
/// (nothing is cached), so a reloaded scene or an edited prefs file is always seen. Missing keys
/// give a new player's values.
/// </summary>
public class PlayerData : SingletonBase<PlayerData>
{
    public enum ItemType
    {
        Coin,
        Jewel,
        ProtectShield,
        Magnet,
        StartFly,
        DeadFly,
        RoleRelay,
        ExtraPower,
        ColorEgg,
        Apple,
        Banana,
        Ganoderma,
        Ginseng,
        Pear,
        Grape,
    }

    public enum GameMode
    {
        Level,
        WuJin,
    }

    public delegate void CountChangeHandle(int count);
    public delegate void StateChangeHandle(int[] state);

    /// <summary>
    /// Raised after the new value is saved, with that value; nothing is raised when no listener is
    /// attached.
    /// </summary>
    public event CountChangeHandle ShieldChangeEvent;
    public event CountChangeHandle MagnetChangeEvent;
    public event StateChangeHandle DailyMissionStateChangeEvent;

    /// <summary>
    /// The daily mission array always has this many entries, whatever the saved line holds.
    /// </summary>
    public const int DailyMissionCount = 5;

    #region items
    static string ItemKey(ItemType type)
    {
        return "Item_" + type;
    }

    static int DefaultItemNum(ItemType type)
    {
        // A new player starts with 500 coins and 20 jewels; every other item starts at 0.
        if (type == ItemType.Coin)
            return 500;
        if (type == ItemType.Jewel)
            return 20;
        return 0;
    }

    public int GetItemNum(ItemType type)
    {
        return PlayerPrefs.GetInt(ItemKey(type), DefaultItemNum(type));
    }

    public void SetItemNum(ItemType type, int num)
    {
        // No lower bound is applied here; only ReduceItemNum clamps at 0.
        SetInt(ItemKey(type), num);
        if (type == ItemType.ProtectShield && ShieldChangeEvent != null)
        {
            ShieldChangeEvent(num);
        }
        else if (type == ItemType.Magnet && MagnetChangeEvent != null)
        {
            MagnetChangeEvent(num);
        }
    }

    public void AddItemNum(ItemType type, int num)
    {
        // Works from the default when the key is missing: a new player's AddItemNum(Coin, 100)
        // saves 600.
        SetItemNum(type, GetItemNum(type) + num);
    }

    // Never goes below 0.
    public void ReduceItemNum(ItemType type, int num)
    {
        // With 3 shields, ReduceItemNum(ProtectShield, 5) saves 0 instead of -2.
        SetItemNum(type, Mathf.Max(0, GetItemNum(type) - num));
    }
    #endregion

    #region level and model
    public string GetGameMode()
    {
        // Stored as the mode's enum name; a missing key counts as Level.
        return PlayerPrefs.GetString("GameMode", GameMode.Level.ToString());
    }

    public bool IsWuJinGameMode()
    {
        // Any stored text other than WuJin counts as Level mode.
        return GetGameMode() == GameMode.WuJin.ToString();
    }

    public int GetSelectedLevel()
    {
        return PlayerPrefs.GetInt("SelectedLevel", 1);
    }

    // Model id: type * 100 + level.
    public int GetSelectedModel()
    {
        // The default 101 is model type 1 at level 1.
        return PlayerPrefs.GetInt("SelectedModel", 101);
    }

    // The level the player has reached; 1 is the tutorial.
    public int GetCurrentChallengeLevel()
    {
        return PlayerPrefs.GetInt("CurrentChallengeLevel", 1);
    }

    public bool GetNewPlayerState()
    {
        // A missing key counts as a new player; only a stored 1 keeps the state on.
        return PlayerPrefs.GetInt("NewPlayer", 1) == 1;
    }

    public void SetNewPlayerState(bool isNew)
    {
        SetBool("NewPlayer", isNew);
    }

    // 1 once bought.
    public int GetForeverDoubleCoin()
    {
        return PlayerPrefs.GetInt("ForeverDoubleCoin", 0);
    }
    #endregion

    #region daily missions (the WuJin letters)
    // Saved as one line, e.g. "1,0,0,0,0".
    public int[] GetDailyMissionState()
    {
        int[] state = new int[DailyMissionCount];
        // Fewer saved parts leave the later slots 0, extra parts are ignored, and a part that is
        // not a number gives 0: "1,2" reads as 1,2,0,0,0.
        string[] parts = PlayerPrefs.GetString("DailyMissionState", "0,0,0,0,0").Split(',');
        for (int i = 0; i < state.Length && i < parts.Length; i++)
        {
            int.TryParse(parts[i], out state[i]);
        }
        return state;
    }

    public int GetDailyMissionState(int index)
    {
        // An index outside 0 to DailyMissionCount - 1 throws.
        return GetDailyMissionState()[index];
    }

    public void SetDailyMissionState(int index, int value)
    {
        // The whole line is read, one slot changed and the whole line written back, so the other
        // slots keep their saved values.
        int[] state = GetDailyMissionState();
        state[index] = value;
        PlayerPrefs.SetString("DailyMissionState", string.Join(",", state));
        PlayerPrefs.Save();
        if (DailyMissionStateChangeEvent != null)
        {
            // Listeners get the full array just saved, not only the changed slot.
            DailyMissionStateChangeEvent(state);
        }
    }
    #endregion

    #region skills for the next run
    // RandomBoxData row id, 0 = none.
    public int GetRandomBoxSkill()
    {
        return PlayerPrefs.GetInt("RandomBoxSkill", 0);
    }

    public void SetRandomBoxSkill(int randomId)
    {
        SetInt("RandomBoxSkill", randomId);
    }

    public bool GetRoleRelaySkill()
    {
        // Only a stored 1 counts as on; the same holds for the other skill getters.
        return PlayerPrefs.GetInt("RoleRelaySkill", 0) == 1;
    }

    public void SetRoleRelaySkill(bool on)
    {
        SetBool("RoleRelaySkill", on);
    }

    public bool GetDeadFlySkill()
    {
        return PlayerPrefs.GetInt("DeadFlySkill", 0) == 1;
    }

    public void SetDeadFlySkill(bool on)
    {
        SetBool("DeadFlySkill", on);
    }

    public bool GetStartFlySkill()
    {
        return PlayerPrefs.GetInt("StartFlySkill", 0) == 1;
    }

    public void SetStartFlySkill(bool on)
    {
        SetBool("StartFlySkill", on);
    }

    public bool GetExtraPowerSkill()
    {
        return PlayerPrefs.GetInt("ExtraPowerSkill", 0) == 1;
    }

    public void SetExtraPowerSkill(bool on)
    {
        SetBool("ExtraPowerSkill", on);
    }
    #endregion

    static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        // Saving on every write keeps each change even if the game stops before the next one.
        PlayerPrefs.Save();
    }

    static void SetBool(string key, bool value)
    {
        // Bools are stored as 1 and 0, matching the getters that test for 1.
        SetInt(key, value ? 1 : 0);
    }
}
