/*
 * Turns a section ID into spawn records, then streams pooled roads and items around the player.
 * GenerateSectionByID parses the section's content string and creates one empty group object per
 * road or item group. It appends each group's entries to roadInfoList or itemInfoList, with a
 * world x in positionX. Parsed lists are cached by ID in the static tables. ReSortItem then shifts
 * those x values by the section's own x and sorts both lists in ascending order, which the spawn
 * loops depend on. FixedUpdate periodically spawns entries ahead of the player and despawns
 * objects behind, and Recycle returns everything to the pools.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using PathologicalGames;


//分段
[ExecuteInEditMode]
public class Section : MonoBehaviour
{
    /// <summary>
    /// Marks the section as part of the monster space. FixedUpdate streams only when this matches
    /// GameData.Instance.isMonsterSpace, and group offsets come from MonsterSpace instead of
    /// CreateSectionManage. The enter and leave colliders are not registered with
    /// CreateSectionManage.
    /// </summary>
    public bool isMonsterSpace = false;

    public enum EditItemType
    {
        PickupProps,
        UseProps,
        Obstacles,
        Other,
        Gem,
    }

    #region cache
    /// <summary>
    /// Parsed content lists keyed by the integer group or section ID, shared by every Section.
    /// Entries read back from the item and road tables are cloned, so per-section positionX and
    /// parent writes do not reach them.
    /// </summary>
    public static Hashtable itemCacheTable = new Hashtable();
    public static Hashtable roadCacheTable = new Hashtable();
    public static Hashtable sectionCacheTable = new Hashtable();
    #endregion

    /// <summary>
    /// Looked up by name in OnEnable; Recycle and the streaming methods use them, so the component
    /// must have been enabled first.
    /// </summary>
    private SpawnPool itemPool;
    private SpawnPool roadPool;

    //段的起始位置
    [SerializeField]
    public Transform startPosition;

    //段的结束位置
    [SerializeField]
    public Transform endPosition;
    [SerializeField]
    public Transform enterCollider;
    [SerializeField]
    public Transform leaveCollider;
    //段的长度
    [SerializeField]
    public float sectionLen;

    /// <summary>
    /// Count of itemInfoList entries already spawned; because the list is sorted by positionX, the
    /// next entry to check is at this index.
    /// </summary>
    int itemCreateIndex = 0;                                                     //道具创建指针
    int roadCreateIndex = 0;                                                     //道路创建指针

    /// <summary>
    /// Where RecycleByDistance starts scanning. The item scan sets it to the last index found
    /// behind the player, while the road scan increments it for each road past the bound.
    /// </summary>
    int itemRecycleIndex = 0;                                                  //道具回收指针
    int roadRecycleIndex = 0;                                                  //道路回收指针

    //已经生成的路
    List<Transform> roadList = new List<Transform>();

    //已经生成的道具
    List<Transform> itemList = new List<Transform>();

    //路的信息
    List<ItemContentStru> roadInfoList = new List<ItemContentStru>();

    //道具信息
    List<ItemContentStru> itemInfoList = new List<ItemContentStru>();

    //刷新点
    public List<Transform> roadSafeRebornPointList = new List<Transform>();

    //从天降落的点
    public List<Transform> flyDownPointList = new List<Transform>();


    /// <summary>
    /// Tick counter cycling from 0 to 10. FixedUpdate works only when it is 0, so it runs once
    /// every 11 fixed steps.
    /// </summary>
    int check = 0;
    RoadBase roadTemp;

    void OnEnable()
    {
        itemPool = PoolManager.Pools["ItemsPool"];
        roadPool = PoolManager.Pools["RoadPool"];
    }

    /// <summary>
    /// 初始化时生成预制件
    /// </summary>
    public Transform InitByID(string ID)
    {
        // Clears state from any previous build so the lists hold only this ID's entries; the
        // indices are reset afterwards because generation does not read them.
        itemList.Clear();
        roadList.Clear();
        itemInfoList.Clear();
        roadInfoList.Clear();
        roadSafeRebornPointList.Clear();
        flyDownPointList.Clear();

        Transform section = GenerateSectionByID(ID);

        itemCreateIndex = 0;                                                     //道具创建指针
        roadCreateIndex = 0;                                                     //道路创建指针

        itemRecycleIndex = 0;                                                  //道具回收指针
        roadRecycleIndex = 0;                                                  //道路回收指针

        return section;
    }

    /// <summary>
    /// Returns the first direct child whose name matches exactly, or null; grandchildren are not
    /// searched.
    /// </summary>
    Transform GetChildByName(Transform trans, string name)
    {
        for (int i = 0; i < trans.childCount; i++)
        {
            if (trans.GetChild(i).name == name)
            {
                return trans.GetChild(i);
            }
        }
        return null;
    }
    /// <summary>
    /// 回收分段
    /// </summary>
    public void Recycle()
    {
        // Each direct child is a road or item group object created by GenerateSectionByID.
        int sectionNum = transform.childCount;
        for (int i = 0; i < sectionNum; i++)
        {
            Transform subSection = transform.GetChild(i);
            int itemOrRoadCount = subSection.childCount;
            // Always takes child 0 because reparenting that child to the pool's transform removes
            // it from subSection, so j only counts how many times to repeat.
            for (int j = itemOrRoadCount; j > 0; j--)
            {
                Transform temp = subSection.GetChild(0);
                if (temp.gameObject.activeInHierarchy)
                {
                    // Objects carrying a RoadBase go back to RoadPool and anything else to
                    // ItemsPool. Inactive children are not despawned, only deactivated and moved.
                    if (temp.GetComponent<RoadBase>() != null)
                    {
                        roadPool.Despawn(temp);
                    }
                    else
                    {
                        itemPool.Despawn(temp);
                    }
                }
                temp.gameObject.SetActive(false);
                temp.parent = itemPool.transform;
            }

        }
        itemList.Clear();
        roadList.Clear();
        itemInfoList.Clear();
        roadInfoList.Clear();
        roadSafeRebornPointList.Clear();
        flyDownPointList.Clear();

        // Mirrors DealRoad, which registers the colliders only for non-monster sections.
        if (!isMonsterSpace)
        {
            CreateSectionManage.Instance.enterColliderList.Remove(enterCollider);
            CreateSectionManage.Instance.leaveColliderList.Remove(leaveCollider);
        }

        Destroy(this.gameObject);
    }

    void FixedUpdate()
    {
        if (check == 0)
        {
            #region Action
            // Streaming runs only when the section's isMonsterSpace matches the game's current
            // space; for example, a normal section does nothing while
            // GameData.Instance.isMonsterSpace is true.
            if (GameData.Instance.isMonsterSpace && isMonsterSpace)
            {
                CreatePrefabByDistance();
                RecycleByDistance();
            }
            else if (!GameData.Instance.isMonsterSpace && !isMonsterSpace)
            {
                CreatePrefabByDistance();
                RecycleByDistance();
            }
            #endregion
        }
        check++;
        if (check > 10)
        {
            check = 0;
        }
    }

    /// <summary>
    /// 根据距离创建道具，道路
    /// </summary>
    void CreatePrefabByDistance()
    {
        // Items spawn once their positionX is below player x + 100, and roads below player x +
        // 350; with the player at x = 20 those bounds are 120 and 370.
        float distance = 100;
        float playerX = PlayerController.Instance.transform.position.x;
        float boundary = playerX + distance;
        // Walks forward from itemCreateIndex and stops at the first entry beyond the boundary.
        // This is only correct if itemInfoList is sorted ascending by positionX, as ReSortItem
        // leaves it.
        for (int i = itemCreateIndex; i < itemInfoList.Count; i++)
        {
            if (itemInfoList[i].positionX < boundary)
            {
                itemCreateIndex++;
                Transform item = itemPool.Spawn(itemInfoList[i].prefabName);
                // Sets the parent first, then local position, rotation and scale, so the stored
                // values apply relative to the group object.
                item.parent = itemInfoList[i].parent;
                item.localPosition = itemInfoList[i].pos;
                item.localRotation = itemInfoList[i].rotate;
                item.localScale = itemInfoList[i].scale;
                item.gameObject.SetActive(true);
                // otherInfo is the optional fifth field of the content string, and is empty when
                // that field is absent.
                ItemOtherInfo.Instance.SetOtherInfoOfTrans(item, itemInfoList[i].otherInfo);
                item.GetComponent<ItemBase>().Init();
                itemList.Add(item);
            }
            else
            {
                //当第一个生成时，可退出判断
                break;
            }
        }

        float roadDistance = 350;
        float roadBoundary = playerX + roadDistance;
        for (int j = roadCreateIndex; j < roadInfoList.Count; j++)
        {
            if (roadInfoList[j].positionX < roadBoundary)
            {
                roadCreateIndex++;
                ItemContentStru road = roadInfoList[j];
                Transform r = roadPool.Spawn(road.prefabName);
                roadTemp = r.GetComponent<RoadBase>();
                r.parent = road.parent;
                r.localPosition = road.pos;
                r.localRotation = road.rotate;
                roadList.Add(r);
                roadTemp.Init();
                // Each road's spawn points are appended to the section's own lists, which Recycle
                // and InitByID clear.
                if (roadTemp.roadSafeRebornPointList.Count > 0)
                {
                    roadSafeRebornPointList.AddRange(roadTemp.roadSafeRebornPointList);
                }
                if (roadTemp.flyDownPointList.Count > 0)
                {
                    flyDownPointList.AddRange(roadTemp.flyDownPointList);
                }
                // DealRoad relies on roadList and roadInfoList sharing indices, so roads must be
                // added in the same order they are spawned.
                DealRoad(j);
            }
            else
            {
                break;
            }
        }

    }

    void DealRoad(int curIndex)
    {
        // The first road entry fixes the section start. The enter collider becomes a 4 x 50 x 50
        // box placed 30 units along x past the start point, and is registered with
        // CreateSectionManage.
        if (curIndex == 0)
        {
            startPosition = roadList[0].GetComponent<RoadBase>().startPointTransform;
            enterCollider = GetChildByName(startPosition.parent, "EnterCollider");
            enterCollider.GetComponent<BoxCollider>().size = new Vector3(4, 50, 50);
            enterCollider.localPosition = startPosition.localPosition + new Vector3(30, 0, 0);

            if (!isMonsterSpace)
            {
                CreateSectionManage.Instance.enterColliderList.Add(enterCollider);
            }
        }

        // The last entry places the leave collider 30 units before the end point; a section with a
        // single road entry passes both checks in the same call.
        if (curIndex == roadInfoList.Count - 1)
        {
            endPosition = roadList[curIndex].GetComponent<RoadBase>().endPointTransform;
            leaveCollider = GetChildByName(endPosition.parent, "LeaveCollider");
            leaveCollider.GetComponent<BoxCollider>().size = new Vector3(4, 50, 50);
            leaveCollider.localPosition = endPosition.localPosition - new Vector3(30, 0, 0);

            if (!isMonsterSpace)
            {
                CreateSectionManage.Instance.leaveColliderList.Add(leaveCollider);
            }
        }
    }

    /// <summary>
    /// 根据距离回收道具，道路
    /// </summary>
    void RecycleByDistance()
    {
        // Items despawn 80 units behind the player and roads 200 units behind; with the player at
        // x = 300 those bounds are 220 and 100. These checks read the live world positions of the
        // spawned objects.
        float distance = 80;
        float playerX = PlayerController.Instance.transform.position.x;
        float boundary = playerX - distance;
        for (int i = itemRecycleIndex; i < itemList.Count; i++)
        {
            if (itemList[i].position.x < boundary)
            {
                itemRecycleIndex = i;
                // Despawned objects are inactive, so this check stops the same object from being
                // returned to the pool twice across repeated scans.
                if (itemList[i].gameObject.activeInHierarchy)
                {
                    itemPool.Despawn(itemList[i]);
                }
            }
        }

        float roadDistance = 200;
        float roadBoundary = playerX - roadDistance;
        // Because of the unconditional break below, only the road at roadRecycleIndex is checked,
        // so at most one road is recycled per run.
        for (int j = roadRecycleIndex; j < roadList.Count; j++)
        {
            if (roadList[j].position.x < roadBoundary)
            {
                roadRecycleIndex++;
                if (roadList[j].gameObject.activeInHierarchy)
                {
                    roadPool.Despawn(roadList[j]);
                }
            }
            break;
        }

    }


    #region spawn new section
    /// <summary>
    /// 根据道具组ID生成道具组obj
    /// </summary>
    /// <param name="ID"></param>
    Transform GenerateItemGroupByID(string ID, ItemContentStru groupCon)
    {
        // An entry's x is the space root's local x plus the group offset plus the entry's own
        // offset. For example, root 0, group 50 and entry 3 give positionX 53, before ReSortItem
        // adds the section x.
        Vector3 pos;
        if (isMonsterSpace)
        {
            pos = MonsterSpace.Instance.transform.localPosition + groupCon.pos;
        }
        else
        {
            pos = CreateSectionManage.Instance.transform.localPosition + groupCon.pos;
        }

        GameObject itemGroup = new GameObject();
        itemGroup.name = "ItemGruopGO:" + ID;
        List<ItemContentStru> cList;
        // int.Parse throws on a non-numeric ID, so the part after the colon in the section data
        // must be an integer.
        int tempID = int.Parse(ID);
        // Cached entries are cloned so this section's positionX and parent writes stay off the
        // shared list.
        if (itemCacheTable.Contains(tempID) && (List<ItemContentStru>)itemCacheTable[tempID] != null && ((List<ItemContentStru>)itemCacheTable[tempID]).Count > 0)
        {
            List<ItemContentStru> tempC = (List<ItemContentStru>)itemCacheTable[tempID];
            cList = CloneItemList(tempC);
        }
        else
        {
            string cText = ItemGroupData.Instance.GetContent(tempID);
            cList = ExplainContentStr(cText);
            itemCacheTable.Add(tempID, cList);
        }


        for (int i = 0; i < cList.Count; i++)
        {
            ItemContentStru temp = cList[i];
            Vector3 temppos = pos + temp.pos;
            temp.positionX = temppos.x;
            // Entries keep a reference to the empty group object; CreatePrefabByDistance later
            // spawns the real object under it.
            temp.parent = itemGroup.transform;
            itemInfoList.Add(temp);
        }
        return itemGroup.transform;
    }

    /// <summary>
    /// 根据道路组ID生成道路组obj
    /// </summary>
    /// <param name="ID"></param>
    Transform GenerateRoadGroupObjectByID(string ID, ItemContentStru groupCon)
    {
        Vector3 pos;
        if (isMonsterSpace)
        {
            pos = MonsterSpace.Instance.transform.localPosition + groupCon.pos;
        }
        else
        {
            pos = CreateSectionManage.Instance.transform.localPosition + groupCon.pos;
        }
        GameObject roadGroup = new GameObject();
        roadGroup.name = "RoadGroup:" + ID;
        int tempID = int.Parse(ID);
        List<ItemContentStru> cList;
        // Unlike the item cache, any present key is used, even one holding an empty list.
        if (roadCacheTable.Contains(tempID))
        {
            List<ItemContentStru> tempC = (List<ItemContentStru>)roadCacheTable[tempID];
            cList = CloneItemList(tempC);
        }
        else
        {
            string cText = RoadGroupData.Instance.GetContent(tempID);
            cList = ExplainContentStr(cText);
            roadCacheTable.Add(tempID, cList);
        }
        for (int i = 0; i < cList.Count; i++)
        {
            ItemContentStru temp = cList[i];
            Vector3 temppos = pos + temp.pos;
            temp.positionX = temppos.x;
            temp.parent = roadGroup.transform;
            roadInfoList.Add(temp);
        }
        return roadGroup.transform;
    }

    /// <summary>
    /// 根据场景组ID生成场景组obj
    /// </summary>
    /// <param name="ID"></param>
    Transform GenerateSectionByID(string ID)
    {
        int tempID = int.Parse(ID);

        List<ItemContentStru> cList;
        GameObject sectionGo = this.gameObject;
        sectionGo.name = "Section:" + ID;

        // The section list is copied into a new List, but its ItemContentStru entries are shared
        // with the cache; here they are only read.
        if (sectionCacheTable.Contains(tempID))
        {
            List<ItemContentStru> tempC = (List<ItemContentStru>)sectionCacheTable[tempID];
            cList = new List<ItemContentStru>(tempC);
        }
        else
        {
            string cText = SectionData.Instance.GetContent(tempID);
            cList = ExplainContentStr(cText);
            sectionCacheTable.Add(tempID, cList);
        }


        for (int i = 0; i < cList.Count; i++)
        {
            ItemContentStru temp = cList[i];
            string prefabName = temp.prefabName;
            // prefabName holds the kind and the group ID separated by a colon; for example,
            // "RoadGroup:7" gives kind "RoadGroup" and ID "7".
            string[] prefabNames = prefabName.Split(':');
            Transform section = null;
            if (prefabNames[0] == "ItemGruopGO")
            {
                section = GenerateItemGroupByID(prefabNames[1], temp);
            }
            else if (prefabNames[0] == "RoadGroup")
            {
                section = GenerateRoadGroupObjectByID(prefabNames[1], temp);
            }
            else
            {
                // Any other kind stops the build and returns null, leaving the groups made so far
                // parented under the section.
                Debug.LogError("error Data");
                return null;
            }
            // Places the group object at the entry's local offset inside the section, the same
            // offset already folded into positionX.
            section.parent = sectionGo.transform;
            section.localPosition = temp.pos;
            section.localRotation = temp.rotate;
        }

        return sectionGo.transform;
    }

    /// <summary>
    /// Copies every field into new instances so callers can change positionX and parent without
    /// altering the source entries.
    /// </summary>
    public static List<ItemContentStru> CloneItemList(List<ItemContentStru> list)
    {
        List<ItemContentStru> nList = new List<ItemContentStru>();
        for (int i = 0; i < list.Count; i++)
        {
            ItemContentStru temp = new ItemContentStru();
            temp.prefabName = list[i].prefabName;
            temp.pos = list[i].pos;
            temp.rotate = list[i].rotate;
            temp.scale = list[i].scale;
            temp.otherInfo = list[i].otherInfo;
            temp.positionX = list[i].positionX;
            temp.parent = list[i].parent;
            nList.Add(temp);
        }
        return nList;
    }

    /// <summary>
    /// Parses entries separated by '|'. Each entry has '^'-separated fields: name, position
    /// "x*y*z", rotation "x*y*z*w", an optional scale "x*y*z" and optional extra info. Floats use
    /// the invariant culture, so '.' is the decimal point. For example, "RoadGroup:7^10*0*0^"
    /// yields name RoadGroup:7, position (10,0,0), identity rotation and scale 1.
    /// </summary>
    public static List<ItemContentStru> ExplainContentStr(string strContent)
    {
        List<ItemContentStru> itemList = new List<ItemContentStru>();

        string[] totalContents = strContent.Split('|');
        for (int i = 0; i < totalContents.Length; i++)
        {
            string[] contents = totalContents[i].Split('^');
            ItemContentStru temp = new ItemContentStru();
            temp.prefabName = contents[0];

            string[] posStr = contents[1].Split('*');
            Vector3 position = new Vector3(float.Parse(posStr[0], CultureInfo.InvariantCulture), float.Parse(posStr[1], CultureInfo.InvariantCulture), float.Parse(posStr[2], CultureInfo.InvariantCulture));
            temp.pos = position;

            Quaternion rotate;

            // An empty field or the identity literal skips parsing; any other rotation needs four
            // parts.
            if (contents[2] == string.Empty || contents[2] == "0.0* 0.0* 0.0* 1.0")
            {
                rotate = new Quaternion(0, 0, 0, 1);
            }
            else
            {
                string[] rotStr = contents[2].Split('*');
                rotate = new Quaternion(float.Parse(rotStr[0], CultureInfo.InvariantCulture), float.Parse(rotStr[1], CultureInfo.InvariantCulture), float.Parse(rotStr[2], CultureInfo.InvariantCulture), float.Parse(rotStr[3], CultureInfo.InvariantCulture));
            }
            temp.rotate = rotate;

            if (contents.Length >= 4)
            {
                Vector3 scale;
                if (contents[3] == string.Empty || contents[3] == "1.0* 1.0* 1.0")
                {
                    scale = Vector3.one;
                }
                else
                {
                    string[] scaleStr = contents[3].Split('*');
                    scale = new Vector3(float.Parse(scaleStr[0], CultureInfo.InvariantCulture), float.Parse(scaleStr[1], CultureInfo.InvariantCulture), float.Parse(scaleStr[2], CultureInfo.InvariantCulture));
                }
                temp.scale = scale;
            }
            else
            {
                temp.scale = new Vector3(1, 1, 1);
            }

            if (contents.Length >= 5)
            {
                temp.otherInfo = contents[4];
            }
            else
            {
                temp.otherInfo = string.Empty;
            }

            // The group generators fill in positionX and parent later.
            temp.positionX = 0;
            temp.parent = null;

            itemList.Add(temp);
        }
        return itemList;
    }
  
    #endregion

    #region 根据item的x坐标排序
    /// <summary>
    /// 将Section下的items和roads根据x坐标排序
    /// </summary>
    public void ReSortItem()
    {
        // Converts each positionX from section-relative to world x by adding this section's local
        // x; calling this twice would add the offset twice.
        Vector3 sectionPosition = this.transform.localPosition;
        int count = itemInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            itemInfoList[i].positionX = itemInfoList[i].positionX + sectionPosition.x;
        }
        count = roadInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            roadInfoList[i].positionX = roadInfoList[i].positionX + sectionPosition.x;
        }
        // Sorting both lists in ascending order is what lets CreatePrefabByDistance stop at the
        // first entry past its boundary.
        QuickSort(itemInfoList, 0, itemInfoList.Count - 1);
        QuickSort(roadInfoList, 0, roadInfoList.Count - 1);
    }

    /// <summary>
    /// Recursive in-place quicksort by positionX over the inclusive range left to right. Callers
    /// pass Count - 1 as right, so an empty list (right = -1) returns at once.
    /// </summary>
    public static void QuickSort(List<ItemContentStru> unsort, int left, int right)
    {
        if (left < right)
        {
            int i = GetSplitNum(unsort, left, right);
            QuickSort(unsort, left, i - 1);
            QuickSort(unsort, i + 1, right);
        }
    }

    /// <summary>
    /// Partitions around the first element's positionX, filling the vacated slot from alternating
    /// ends, then drops the pivot into the last hole and returns its index. For x values 5, 2, 8:
    /// right stops at 2, which moves to slot 0. Left then advances to 1 and meets right, the pivot
    /// goes to slot 1, the result is 2, 5, 8, and 1 is returned. Equal x values may change order.
    /// </summary>
    public static int GetSplitNum(List<ItemContentStru> unsort, int left, int right)
    {
        ItemContentStru temp = unsort[left];
        float position = unsort[left].positionX;
        while (left < right)
        {
            while (left < right && position <= unsort[right].positionX)
            {
                right--;
            }
            unsort[left] = unsort[right];

            while (left < right && position >= unsort[left].positionX)
            {
                left++;
            }
            unsort[right] = unsort[left];
        }
        unsort[left] = temp;
        return left;
    }
    #endregion
}

/// <summary>
/// Mutable record of one parsed content entry. As a class it is shared by reference, which is why
/// cached lists are cloned before positionX or parent is written.
/// </summary>
public class ItemContentStru
{
    public string prefabName;
    public Vector3 pos;
    public Quaternion rotate;
    public Vector3 scale;
    public string otherInfo;
    public float positionX;//排序用的position
    public Transform parent;
}
