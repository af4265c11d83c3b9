using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A road piece from RoadPool. The points are set on the prefab.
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
    }
}
