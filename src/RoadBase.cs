using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A road piece from RoadPool. The points are set on the prefab; Init falls back to the children
/// named StartPoint, EndPoint, SafePoint and FlyDownPoint when they are not.
/// </summary>
public class RoadBase : MonoBehaviour
{
    public Transform startPointTransform;
    public Transform endPointTransform;
    //安全重生点
    public List<Transform> roadSafeRebornPointList = new List<Transform>();
    //飞行结束降落点
    public List<Transform> flyDownPointList = new List<Transform>();

    public virtual void Init()
    {
        if (startPointTransform == null)
        {
            startPointTransform = transform.Find("StartPoint");
        }
        if (endPointTransform == null)
        {
            endPointTransform = transform.Find("EndPoint");
        }
        if (roadSafeRebornPointList.Count == 0)
        {
            AddChildrenNamed("SafePoint", roadSafeRebornPointList);
        }
        if (flyDownPointList.Count == 0)
        {
            AddChildrenNamed("FlyDownPoint", flyDownPointList);
        }
    }

    void AddChildrenNamed(string childName, List<Transform> list)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == childName)
            {
                list.Add(transform.GetChild(i));
            }
        }
    }
}
