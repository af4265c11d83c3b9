/*
 * Handles what appears when a monster is killed: coins, reward icons, kill-rating badges, skill
 * tips and mission tips, all spawned from the DropItemPool. Init must run first; it reads the
 * selected level's reward ids and drop tables and caches the coin bonus for little and big
 * monsters. DropItem adds coins, spawns icons and fans them out around the monster's on-screen
 * position. Each icon's DropItem component later flies to the UI and calls Recycle. Kill-rating
 * badges are spawned once and reused, because KillTypeItem hides itself rather than returning to
 * the pool.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class DropItemManage : SingletonBase<DropItemManage>
{
    private SpawnPool dropItemPool;     // 掉落物品缓存池
    private List<Transform> dropItemList;    // 掉落物品列表
    private int curLevel;      // 当前关数
    private int[] dropItemRewardIdList;      // 道具奖励类型列表
    private string[] littleMonsterPropPercent;  // 小怪掉落的道具概率
    private string[] bigMonsterPropPercent;  // 大怪掉落的道具概率
    private string[] propPercent;   // 各怪类型掉落的概率
    private int littleMonsterAddCoin;   //  小怪增加金钱
    private int bigMonsterAddCoin;    // 大怪增加金钱
    private int killMonsterCount;     // 杀死怪物数量
    private float radius;
    private float angle;
    private float deltaAngle;
    private Camera mainCamera;
    private Camera uiCamera;
    private List<int> displayedTips;
    private string[] missionTips = { "CleverText", "CoolText", "GoodText", "MiaoText", "ShuaiText", "BangText" };
    private int skillTipsCount;
    private Transform perfectKillTypeItem;
    private Transform greatKillTypeItem;

    public void Init()
    {
        dropItemList = new List<Transform>();
        displayedTips = new List<int>();
        skillTipsCount = 0;
        curLevel = PlayerData.Instance.GetSelectedLevel();
        dropItemRewardIdList = LevelData.Instance.GetDropItemRewardIdList(curLevel);
        littleMonsterPropPercent = LevelData.Instance.GetLittleMonsterPropPercent(curLevel);
        bigMonsterPropPercent = LevelData.Instance.GetBigMonsterPropPercent(curLevel);
        // Only the first drop-table entry is parsed here: it is split on '=' and its second field
        // becomes the coins added per kill, so a second field of 5 adds 5 coins.
        littleMonsterAddCoin = ConvertTool.StringToAnyTypeArray<int>(littleMonsterPropPercent[0], '=')[1];
        bigMonsterAddCoin = ConvertTool.StringToAnyTypeArray<int>(bigMonsterPropPercent[0], '=')[1];
        killMonsterCount = 0;
        dropItemPool = PoolManager.Pools["DropItemPool"];
        radius = 120f;
    }

    /// <summary>
    /// 掉落物品
    /// </summary>
	public void DropItem(KillType killType, Vector3 dropPos)
    {
        if (mainCamera == null)
        {
            mainCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
            uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        }

        PlayerData.ItemType curItemType;
        // Normal and None kills use the little-monster table and coin bonus, and Prefect kills use
        // the big-monster ones; any other kill type leaves propPercent as it was.
        switch (killType)
        {
            case KillType.None:
            case KillType.Normal:
                GameData.Instance.curCoin += littleMonsterAddCoin;
                propPercent = littleMonsterPropPercent;
                break;
            case KillType.Prefect:
                GameData.Instance.curCoin += bigMonsterAddCoin;
                propPercent = bigMonsterPropPercent;
                break;
        }

        dropItemList.Clear();
        int itemRewardId;
        // Each drop-table entry after the first yields one reward drawn at random from the level's
        // reward ids and tallied in RewardDic. The icon for reward id 1 is then always appended,
        // so a table of 3 entries gives 3 icons.
        for (int i = 1; i < propPercent.Length; i++)
        {
            itemRewardId = dropItemRewardIdList[Random.Range(0, dropItemRewardIdList.Length)];
            curItemType = RewardData.Instance.GetItemType(itemRewardId);
            GameData.Instance.RewardDic[curItemType]++;
            dropItemList.Add(dropItemPool.Spawn(RewardData.Instance.GetIconName(itemRewardId)));
        }
        dropItemList.Add(dropItemPool.Spawn(RewardData.Instance.GetIconName(1)));

        // The kill position is projected through the main camera to screen space and back out
        // through the UI camera, so the icons start where the monster appears on screen, shifted
        // by (130, 60).
        dropPos = mainCamera.WorldToScreenPoint(dropPos);
        dropPos = uiCamera.ScreenToWorldPoint(dropPos);
        dropPos.z = 0f;

        dropPos = dropPos + new Vector3(130f, 60f, 0f);

        // Integer division spreads the icons over 135 degrees: 3 icons give a step of 45, placing
        // them at 90, 45 and 0 degrees on a radius of 120, while 4 icons give a step of 33.
        deltaAngle = 135 / dropItemList.Count;

        for (int i = 0; i < dropItemList.Count; i++)
        {
            dropItemList[i].gameObject.SetActive(true);
            angle = 90f - deltaAngle * i;
            dropItemList[i].GetComponent<DropItem>().Move(dropPos, ToolController.GetDropPosition(dropPos, radius, angle));
        }

        killMonsterCount++;
    }

    /// <summary>
    /// 掉落战斗技能提示
    /// </summary>
    public void DropKillTypeItem(KillType killType, Vector3 monsterPos, int times, float score)
    {
        // Normal kills show the cached "great" badge and Prefect kills the "perfect" badge, both
        // at (-160, 50); other kill types show nothing. Each badge is reactivated on every call
        // because its Recycle only deactivates it.
        switch (killType)
        {
            case KillType.Normal:
                if (greatKillTypeItem == null)
                {
                    greatKillTypeItem = dropItemPool.Spawn("great");
                }
                greatKillTypeItem.gameObject.SetActive(true);
                greatKillTypeItem.localPosition = new Vector3(-160, 50,0f);
                greatKillTypeItem.GetComponent<KillTypeItem>().Show(killType, times, score);
               
                break;
            case KillType.Prefect:
                if (perfectKillTypeItem == null)
                {
                    perfectKillTypeItem = dropItemPool.Spawn("perfect");
                }
                perfectKillTypeItem.gameObject.SetActive(true);
                perfectKillTypeItem.localPosition = new Vector3(-160, 50, 0f);
                perfectKillTypeItem.GetComponent<KillTypeItem>().Show(killType, times, score);
                break;
        }
    }

    /// <summary>
    /// 显示技能提示
    /// </summary>
    /// <param name="name"></param>
    public void ShowSkillTips(string name)
    {
        Transform item = dropItemPool.Spawn(name);
        if (item == null)
        {
            Debug.LogError(" no this name");
        }

        // The first skill tip sits at y 50 and every later one at y -50; each Show must be paired
        // with HideSkillTips to keep the count right.
        if (skillTipsCount == 0)
        { 
            item.localPosition = new Vector3(160f, 50, 0f); 
        }
        else
        {
            item.localPosition = new Vector3(160f, -50, 0f); 
        }

        item.GetComponent<SelfSkillItem>().Show();
        skillTipsCount++;
    }

    public void HideSkillTips()
    {
        skillTipsCount--;
    }

    public void ShowMissionTips()
    {
        // Draws random indices until CheckIdEnabled accepts one, so each of the six tips appears
        // once before any of them repeats.
        int missionTipsStringIndex = Random.Range(0, missionTips.Length);
        while (!CheckIdEnabled(missionTipsStringIndex))
        {
            missionTipsStringIndex = Random.Range(0, missionTips.Length);
        }

        Transform item = dropItemPool.Spawn(missionTips[missionTipsStringIndex]);
        if (item == null)
        {
            Debug.LogError(" no this name");
        }
        item.localPosition = new Vector3(160f, 50, 0f); 
        item.GetComponent<MissionTextItem>().Show();
    }

    /// <summary>
    /// Accepts an id not yet shown in the current round and records it. Once all six tips have been
    /// recorded, the list is cleared, so the next call starts a new round and accepts any id.
    /// </summary>
    private bool CheckIdEnabled(int id)
    {
        if (displayedTips.Count >= missionTips.Length)
        {
            displayedTips.Clear();
        }

        for (int i = 0; i < displayedTips.Count; i++)
        {
            if (id == displayedTips[i])
            {
                return false;
            }
        }

        displayedTips.Add(id);
        return true;
    }

    public void ShowGetColorEgg()
    {
        Transform item = dropItemPool.Spawn("ShowLabel");
        item.GetComponent<ShowLabel>().Show("彩蛋收集");
    }

    /// <summary>
    /// 回收物品
    /// </summary>
    public void Recycle(Transform item)
    {
        // Called by DropItem and MissionTextItem when their animations finish.
        dropItemPool.Despawn(item);
    }

    /// <summary>
    /// 清除提示
    /// </summary>
    public void CleanTips()
    {
        // KillTypeItem badges are hidden through their own Recycle; only one SelfSkillItem is
        // looked up and hidden.
        KillTypeItem[] items = GameObject.FindObjectsOfType<KillTypeItem>();
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Recycle();
        }
        SelfSkillItem skillItem = GameObject.FindObjectOfType<SelfSkillItem>();
        if (skillItem != null)
        {
            skillItem.Recycle();
        }
    }
}
