/*
 * Runs a short sweep that converts the items it touches. StartWave records the change type, places
 * the sweep behind the player, plays an effect, and slides it 30 units along x in 0.3 s before
 * EndWave hides it. While it moves, OnTriggerEnter passes item roots to DealItem, which uses
 * changeType to pick the conversion. Cutters become coin or score props, other obstacles are
 * replaced by pooled item groups from GenerateItemGroupByID, small-moon score props are upgraded,
 * or obstacles are simply recycled.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using System.Collections.Generic;

public class ChangeToCheck : MonoBehaviour
{
    public enum ChangeType
    {
        ToSliver,
        ToCoin,
        ToLove,
        ToScoreGroup,
        ToNone,
    }

    /// <summary>
    /// Assigned in Start before the object hides itself, so callers can reach the sweep while it is
    /// inactive.
    /// </summary>
    public static ChangeToCheck Instance = null;

    /// <summary>
    /// Item group IDs spawned in place of non-cutter obstacles in the ToSliver and ToCoin waves.
    /// </summary>
    public int sliverCoinID;
    public int goldCoinID;

    ChangeType changeType;

    SpawnPool itemPool;

    /// <summary>
    /// Item group ID spawned in place of non-cutter obstacles in the ToScoreGroup wave.
    /// </summary>
    public int scoreGroup = 13;

    MonsterObs monster;


    /// <summary>
    /// Hides the sweep until StartWave and caches ItemsPool, which is used both to despawn
    /// obstacles and to spawn replacement groups.
    /// </summary>
    void Start()
    {
        Instance = this;
        gameObject.SetActive(false);
        itemPool = PoolManager.Pools["ItemsPool"];
    }

    public void StartWave(ChangeType type)
    {
        changeType = type;
        // Briefly parenting to the player lets local (-5, 0, 0) be measured from the player.
        // Unparenting afterwards keeps that world position, so the sweep does not follow the
        // player while it moves.
        transform.parent = PlayerController.Instance.transform;
        transform.localPosition = new Vector3(-5, 0, 0);
        transform.parent = null;
        gameObject.SetActive(true);
        // The effect plays 2 units ahead of the player on x, and its name depends on the change
        // type. Only ToCoin and ToSliver also play a sound.
        Vector3 pos = PlayerController.Instance.transform.position;
        pos.x += 2.0f;
        if (changeType == ChangeType.ToCoin)
        {
            ItemEffect.Instance.PlayItemEffect(pos,
                                               "C_Bian_JB", 0f);
            AudioManger.Instance.PlaySound(AudioManger.SoundName.CoinCollision);
        }
        else if (changeType == ChangeType.ToSliver)
        {
            ItemEffect.Instance.PlayItemEffect(pos,
                                               "C_Bian_YB", 0f);
            AudioManger.Instance.PlaySound(AudioManger.SoundName.MoneyLash);
        }
        else if (changeType == ChangeType.ToLove)
        {
            ItemEffect.Instance.PlayItemEffect(pos,
                                               "C_Bian_JiFen", 0f);
        }
        else if (changeType == ChangeType.ToNone)
        {
            ItemEffect.Instance.PlayItemEffect(pos,
                                               "C_Bian_YB", 0f);
        }
        else if (changeType == ChangeType.ToScoreGroup)
        {
            ItemEffect.Instance.PlayItemEffect(pos,
                                               "C_Bian_JiFen", 0f);
        }
        transform.DOMove(transform.position + new Vector3(30f, 0f, 0f), 0.3f).SetEase(Ease.Linear).OnComplete(EndWave);
    }

    /// <summary>
    /// Hides the sweep and parents it back to the player until the next StartWave.
    /// </summary>
    void EndWave()
    {
        gameObject.SetActive(false);
        transform.parent = PlayerController.Instance.transform;
    }

    void OnTriggerEnter(Collider col)
    {
        // Only colliders tagged Item count. Components are looked up on the collider's parent, so
        // the collider must sit one level under the item root.
        if (col.CompareTag("Item"))
        {
            ItemBase item = col.transform.parent.GetComponent<ItemBase>();
            if (item != null)
            {
                DealItem(item.transform);
            }
            // A monster on the same parent is also removed from MonsterCheck's list and gets a
            // normal-kill drop at the collider, in addition to whatever DealItem did.
            monster = col.transform.parent.GetComponent<MonsterObs>();
            if (monster != null)
            {
                MonsterCheck.Instance.RemoveMonsterFromList(monster);
                DropItemManage.Instance.DropItem(KillType.Normal, col.transform.position);
            }
        }
    }

    /// <summary>
    /// For coin, silver and score-group waves, a FlyCutterObs or CutterObs obstacle becomes a prop
    /// that flies to the player in 0.3 s. Any other obstacle is counted as a kill if it is a
    /// monster, then despawned and replaced by an item group. Items without an ObstacleBase are
    /// left alone in these cases.
    /// </summary>
    public void DealItem(Transform tran)
    {
        switch (changeType)
        {
            case ChangeType.ToCoin:
                ObstacleBase obs_mid;
                if ((obs_mid = tran.GetComponent<ObstacleBase>()) != null)
                {
                    if (obs_mid.GetComponent<FlyCutterObs>() != null || obs_mid.GetComponent<CutterObs>() != null)
                    {
                        Transform propTran = obs_mid.ChangeTo("MiddleCoinProp");
                        propTran.GetComponent<PropsBase>().UseAbsorbAnim(PlayerController.Instance.transform, 0.3f);
                    }
                    else {
                        MonsterObs mo = obs_mid.GetComponent<MonsterObs>();
                        AddKillMonster(mo);
                        itemPool.Despawn(obs_mid.transform);

                        // The effect and the new group are placed 3 and 2 units above the
                        // despawned obstacle's position, and the group is parented to the
                        // obstacle's grandparent.
                        ItemEffect.Instance.PlayItemEffect(obs_mid.transform.position + new Vector3(0f, 3f, 0f),
                                                           "NPC_Bian_JB", 0f);
                        AddItemAndAbsorb(goldCoinID, obs_mid.transform.parent.parent, obs_mid.transform.position + new Vector3(0f, 2f, 0f));
                    }
                }
                break;
            case ChangeType.ToSliver:
                ObstacleBase obs_sliver;
                if ((obs_sliver = tran.GetComponent<ObstacleBase>()) != null)
                {
                    if (obs_sliver.GetComponent<FlyCutterObs>() != null || obs_sliver.GetComponent<CutterObs>() != null)
                    {
                        Transform propTran = obs_sliver.ChangeTo("SmallCoinProp");
                        propTran.GetComponent<PropsBase>().UseAbsorbAnim(PlayerController.Instance.transform, 0.3f);
                    }
                    else {


                        MonsterObs mo = obs_sliver.GetComponent<MonsterObs>();
                        AddKillMonster(mo);
                        itemPool.Despawn(obs_sliver.transform);

                        ItemEffect.Instance.PlayItemEffect(obs_sliver.transform.position + new Vector3(0f, 3f, 0f),
                                                           "NPC_Bian_YB", 0f);
                        AddItemAndAbsorb(sliverCoinID, obs_sliver.transform.parent.parent, obs_sliver.transform.position + new Vector3(0f, 2f, 0f));

                    }
                }
                break;

            case ChangeType.ToScoreGroup:

                ObstacleBase obs_score;
                if ((obs_score = tran.GetComponent<ObstacleBase>()) != null)
                {
                    if (obs_score.GetComponent<FlyCutterObs>() != null || obs_score.GetComponent<CutterObs>() != null)
                    {
                        Transform propTran = obs_score.ChangeTo("MiddleLoveScoreProp");
                        propTran.GetComponent<PropsBase>().UseAbsorbAnim(PlayerController.Instance.transform, 0.3f);
                    }
                    else {


                        MonsterObs mo = obs_score.GetComponent<MonsterObs>();
                        AddKillMonster(mo);
                        itemPool.Despawn(obs_score.transform);

                        ItemEffect.Instance.PlayItemEffect(obs_score.transform.position + new Vector3(0f, 3f, 0f),
                                                           "NPC_Bian_JB", 0f);
                        AddItemAndAbsorb(scoreGroup, obs_score.transform.parent.parent, obs_score.transform.position + new Vector3(0f, 2f, 0f));

                    }
                }
 
                break;


            // ToLove only upgrades small-moon score props to MiddleLoveScoreProp, and it starts no
            // absorb animation.
            case ChangeType.ToLove:

                ScoreProp scoreProp;
                if ((scoreProp = tran.GetComponent<ScoreProp>()) != null && scoreProp.scorePropType == ScoreProp.ScorePropType.smallMoon)
                {
                    tran.GetComponent<PropsBase>().ChangeTo("MiddleLoveScoreProp");
                }
                break;
            // ToNone removes obstacles through Recycle with no replacement, still counting
            // monsters as kills.
            case ChangeType.ToNone:
                ObstacleBase item_no;
                if ((item_no = tran.GetComponent<ObstacleBase>()) != null)
                {
                    MonsterObs mo = item_no.GetComponent<MonsterObs>();
                    AddKillMonster(mo);
                    item_no.Recycle();
                }
                break;
        }
    }

    /// <summary>
    /// Adds to the per-type kill counters, but only for an active monster; it plays no sound and
    /// checks no achievement. Null or inactive monsters, and types without a counter, change
    /// nothing.
    /// </summary>
    void AddKillMonster(MonsterObs monster)
    {
        if (monster != null)
        {
            if (monster.isActive)
            {
                if (monster.monsterType == MonsterType.FlyMonster)
                {
                    GameData.Instance.batKillCount ++;
                }
                if (monster.monsterType == MonsterType.BarertanMonster)
                {
                    GameData.Instance.baertanKillCount ++;
                }
                else if (monster.monsterType == MonsterType.AleiwangMonster)
                {
                    GameData.Instance.moqilongKillCount ++;
                }
                else if (monster.monsterType == MonsterType.BulaikewangMonster)
                {
                    GameData.Instance.bulaikewangKillCount ++;
                }
            }
        }
    }

    /// <summary>
    /// Places the new group at pos under parent, then starts a 0.5 s absorb toward the player on
    /// each direct child that has a PropsBase. Deeper descendants are not visited.
    /// </summary>
    void AddItemAndAbsorb(int ID, Transform parent, Vector3 pos)
    {
        Transform t_new = GenerateItemGroupByID(ID.ToString());
        t_new.parent = parent;
        t_new.position = pos;
        for (int j = 0; j < t_new.childCount; j++)
        {
            PropsBase pb = t_new.GetChild(j).GetComponent<PropsBase>();
            if (pb != null)
            {
                pb.UseAbsorbAnim(PlayerController.Instance.transform, 0.5f);
            }
        }
    }

    /// <summary>
    /// The ID is parsed back to int, so a non-numeric string throws. Contents come from
    /// Section.CloneItemList over the cached list when itemCacheTable holds the ID; otherwise they
    /// are parsed from ItemGroupData's content string.
    /// </summary>
    Transform GenerateItemGroupByID(string ID)
    {
        GameObject go = new GameObject();
        go.name = "ItemGruopGO:" + ID;
        List<ItemContentStru> lstContents;
        int itemID = int.Parse(ID);
        if (Section.itemCacheTable.Contains(itemID))
        {
            List<ItemContentStru> itemList = (List<ItemContentStru>)Section.itemCacheTable[itemID];
            lstContents = Section.CloneItemList(itemList);

        }
        else {
            string content = ItemGroupData.Instance.GetContent(itemID);
            lstContents = Section.ExplainContentStr(content);
        }

        for (int i = 0; i < lstContents.Count; i++)
        {
            // Each entry is spawned from ItemsPool by prefab name, placed under the root with its
            // local transform, activated, given its extra info and initialised, so every listed
            // prefab needs an ItemBase.
            Transform item = itemPool.Spawn(lstContents[i].prefabName);
            item.parent = go.transform;
            item.localPosition = lstContents[i].pos;
            item.localRotation = lstContents[i].rotate;
            item.localScale = lstContents[i].scale;
            item.gameObject.SetActive(true);
            ItemOtherInfo.Instance.SetOtherInfoOfTrans(item, lstContents[i].otherInfo);
            item.GetComponent<ItemBase>().Init();
        }
        return go.transform;
    }
}
