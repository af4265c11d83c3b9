/*
 * A pickup that shows the letter for the first unfinished daily mission and marks that mission
 * done when collected. Init scans the mission states for the first zero. If none is found, or the
 * game is not in WuJin mode, the prop despawns itself back to the items pool. Otherwise it
 * replaces any previously spawned letter child with the one for that index.
 */
using UnityEngine;

public class LetterProp : PropsBase
{
    private Transform curLetter;
    private int curLetterIndex;

    public override void Init()
    {
        base.Init();
        if (pool == null)
        {
            pool = PathologicalGames.PoolManager.Pools["ItemsPool"];
        }

        // A value of -1 means no mission state was 0.
        int index = -1;
        for (int i = 0; i < PlayerData.DailyMissionCount; i++)
        {
            if (PlayerData.Instance.GetDailyMissionState(i) == 0)
            {
                index = i;
                break;
            }
        }

        if (index == -1 || (!PlayerData.Instance.IsWuJinGameMode()))
        {
            if (transform.gameObject.activeInHierarchy)
            {
                pool.Despawn(transform);
                transform.parent = pool.transform;
                gameObject.SetActive(false);
            }
            return;
        }

        curLetterIndex = index;

        if (curLetter != null)
        {
            pool.Despawn(curLetter);
        }

        curLetter = pool.Spawn(GetLetterName(curLetterIndex));
        curLetter.parent = transform;
        curLetter.localPosition = Vector3.zero;
    }

    string GetLetterName(int index)
    {
        // Indices outside 0 to 4 fall back to the first letter prefab.
        string value = "Letter_Mei";
        switch (index)
        {
            case 0:
                value = "Letter_Mei";
                break;
            case 1:
                value = "Letter_Shi";
                break;
            case 2:
                value = "Letter_Da";
                break;
            case 3:
                value = "Letter_Mao";
                break;
            case 4:
                value = "Letter_Xian";
                break;
        }
        return value;
    }

    public override void GetItem()
    {
        base.GetItem();
        // Writes 1 to the index chosen by the most recent Init.
        PlayerData.Instance.SetDailyMissionState(curLetterIndex, 1);
    }
}
