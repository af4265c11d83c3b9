using UnityEngine;

/// <summary>
/// The game's wrapper of its analytics service. The service is not part of this code, so each
/// event is written to the log as one line.
/// </summary>
public static class CollectInfoEvent
{
    public enum EventType
    {
        Guide,
        Dead,
        Gift_Coin,
        Gift_Jewel,
        RandomBox_Buy,
        StartFly_Buy,
        DeadFly_Buy,
        RoleRelay_Buy,
        ExtraPower_Buy,
    }

    public static void StartLevel(int level)
    {
        Debug.Log("[Event] StartLevel " + level);
    }

    // Extra arguments are key/value pairs, e.g. "Step", "3".
    public static void SendEvent(EventType type, params string[] args)
    {
        Debug.Log("[Event] " + type + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
    }
}
