using UnityEngine;

namespace GameAchievementSystem
{
    public enum AchievementType
    {
        Single_CollectionCoin,
        Total_CollectionCoin,
        Single_RunDistance,
        Total_RunDistance,
        Total_UseSheild,
        Total_UseMust,
        Kill_Bat,
        Kill_Baertan,
        Kill_Moqilong,
        Kill_Bulaikewang,
        Kill_AirShip,
        Spring_Count,
    }

    /// <summary>
    /// Keeps each achievement's progress in PlayerPrefs ("Achievement_&lt;type&gt;"): Single_* types
    /// keep the best single value, every other type adds up.
    /// </summary>
    public class AchievementCheckManager : MonoSingletonBase<AchievementCheckManager>
    {
        // One more of the counted thing.
        public void Check(AchievementType type)
        {
            Check(type, 1);
        }

        public void Check(AchievementType type, int value)
        {
            int progress = GetProgress(type);
            if (type.ToString().StartsWith("Single_"))
            {
                progress = Mathf.Max(progress, value);
            }
            else
            {
                progress += value;
            }
            PlayerPrefs.SetInt(Key(type), progress);
            PlayerPrefs.Save();
        }

        int GetProgress(AchievementType type)
        {
            return PlayerPrefs.GetInt(Key(type), 0);
        }

        static string Key(AchievementType type)
        {
            return "Achievement_" + type;
        }
    }
}
