using UnityEngine;

/// <summary>
/// A trigger on a road (tag "RoadTriggerPoint"); the player hands its enter and exit here.
/// </summary>
public class RoadTriggerPointBase : MonoBehaviour
{
    public virtual void TriggerPointEnter(Collider col)
    {
    }

    public virtual void TriggerPointExit(Collider col)
    {
    }
}
