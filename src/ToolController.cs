using UnityEngine;

public static class ToolController
{
    /// <summary>
    /// The point at radius from center in the x-y plane, angle in degrees from +x (90 = straight up).
    /// </summary>
    public static Vector3 GetDropPosition(Vector3 center, float radius, float angle)
    {
        float rad = angle * Mathf.Deg2Rad;
        return center + new Vector3(Mathf.Cos(rad) * radius, Mathf.Sin(rad) * radius, 0f);
    }
}
