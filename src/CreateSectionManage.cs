using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chains the selected level's sections (level 0, looped, in WuJin mode) end to start as the
/// player runs. The section the player is in and the next one are kept ready; when he passes the
/// enter collider of a later section, the next one is made and the one before the previous goes.
/// </summary>
public class CreateSectionManage : MonoBehaviour
{
    public static CreateSectionManage Instance;

    //各分段的进入/离开触发(由Section加入和移除)
    public List<Transform> enterColliderList = new List<Transform>();
    public List<Transform> leaveColliderList = new List<Transform>();

    List<Section> sectionList = new List<Section>();
    int[] sectionIdList;
    int nextIdIndex;
    bool isLoop;
    //玩家所在分段在sectionList中的序号
    int curSectionIndex;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        PlayerData playerData = PlayerData.Instance;
        isLoop = playerData.IsWuJinGameMode();
        int level = isLoop ? 0 : playerData.GetSelectedLevel();
        sectionIdList = LevelData.Instance.GetSectionIdList(level);
        nextIdIndex = 0;
        curSectionIndex = 0;
        CreateNextSection();
    }

    void FixedUpdate()
    {
        if (GameData.Instance.isMonsterSpace)
        {
            return;
        }
        float playerX = PlayerController.Instance.transform.position.x;

        // The furthest later section whose enter collider the player has passed.
        for (int i = sectionList.Count - 1; i > curSectionIndex; i--)
        {
            Transform enter = sectionList[i].enterCollider;
            if (enter != null && enterColliderList.Contains(enter) && playerX > enter.position.x)
            {
                EnterSection(i);
                break;
            }
        }

        // The next section goes on once the end of the last one is known (its last road is out).
        if (sectionList.Count - 1 <= curSectionIndex && sectionList.Count > 0)
        {
            Section last = sectionList[sectionList.Count - 1];
            if (last.endPosition != null)
            {
                CreateNextSection();
            }
        }
    }

    void EnterSection(int index)
    {
        curSectionIndex = index;
        // 回收前一个分段之前的分段
        while (curSectionIndex >= 2)
        {
            Section old = sectionList[0];
            sectionList.RemoveAt(0);
            curSectionIndex--;
            old.Recycle();
        }
    }

    void CreateNextSection()
    {
        if (nextIdIndex >= sectionIdList.Length)
        {
            if (!isLoop)
            {
                return;
            }
            nextIdIndex = 0;
        }
        int id = sectionIdList[nextIdIndex];
        nextIdIndex++;

        float startX = 0;
        if (sectionList.Count > 0)
        {
            startX = sectionList[sectionList.Count - 1].endPosition.position.x - transform.position.x;
        }

        GameObject go = new GameObject("Section");
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(startX, 0, 0);
        go.transform.localRotation = Quaternion.identity;
        Section section = go.AddComponent<Section>();
        section.isMonsterSpace = false;
        section.InitByID(id.ToString());
        section.ReSortItem();
        sectionList.Add(section);
    }

    /// <summary>
    /// The nearest safe point ahead of pos on the live roads; the nearest one anywhere if none is
    /// ahead.
    /// </summary>
    public Vector3 GetNearestSafeRebornPointPos(Vector3 pos)
    {
        return GetNearestPointPos(pos, section => section.roadSafeRebornPointList);
    }

    public Vector3 GetNearestFlyDownPointPos(Vector3 pos)
    {
        return GetNearestPointPos(pos, section => section.flyDownPointList);
    }

    // The run's sections, or the monster space's while the player is in it.
    List<Section> GetLiveSections()
    {
        List<Section> sections = new List<Section>();
        if (GameData.Instance.isMonsterSpace)
        {
            Transform space = MonsterSpace.Instance.transform;
            for (int i = 0; i < space.childCount; i++)
            {
                Section s = space.GetChild(i).GetComponent<Section>();
                if (s != null)
                {
                    sections.Add(s);
                }
            }
        }
        else
        {
            sections.AddRange(sectionList);
        }
        return sections;
    }

    Vector3 GetNearestPointPos(Vector3 pos, System.Func<Section, List<Transform>> pointsOf)
    {
        List<Transform> points = new List<Transform>();
        List<Section> sections = GetLiveSections();
        for (int i = 0; i < sections.Count; i++)
        {
            points.AddRange(pointsOf(sections[i]));
        }
        Transform ahead = null;
        float aheadDis = float.MaxValue;
        Transform any = null;
        float anyDis = float.MaxValue;
        for (int i = 0; i < points.Count; i++)
        {
            Transform p = points[i];
            // Points of roads already sent back to the pool are skipped.
            if (p == null || !p.gameObject.activeInHierarchy)
            {
                continue;
            }
            float dx = p.position.x - pos.x;
            if (dx >= 0 && dx < aheadDis)
            {
                aheadDis = dx;
                ahead = p;
            }
            float dis = Vector3.Distance(p.position, pos);
            if (dis < anyDis)
            {
                anyDis = dis;
                any = p;
            }
        }
        if (ahead != null)
        {
            return ahead.position;
        }
        if (any != null)
        {
            return any.position;
        }
        return pos;
    }
}
