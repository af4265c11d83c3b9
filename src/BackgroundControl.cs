/*
 * Scales every strip's Move.speed by a multiplier of the speed it had in Awake, so the three modes
 * never compound on each other.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the scene's scrolling background strips: run speed, stopped, or fast while flying.
/// </summary>
public class BackgroundControl : MonoBehaviour
{
    public static BackgroundControl Instance;

    public List<Move> moveList = new List<Move>();
    const float fastMulti = 3f;

    //每条背景原来的速度
    List<float> origSpeedList;

    void Awake()
    {
        Instance = this;
        // Parallel to moveList by index and captured once, so the list must be filled in the
        // inspector before Awake.
        origSpeedList = new List<float>();
        for (int i = 0; i < moveList.Count; i++)
        {
            origSpeedList.Add(moveList[i].speed);
        }
    }

    void SetSpeedMulti(float multi)
    {
        for (int i = 0; i < moveList.Count; i++)
        {
            // Multiplying the original, not the current, speed lets StartMove after StopMove bring
            // a strip of speed 5 back to 5.
            moveList[i].speed = origSpeedList[i] * multi;
        }
    }

    public void StartMove()
    {
        SetSpeedMulti(1f);
    }

    public void StopMove()
    {
        SetSpeedMulti(0f);
    }

    public void FastMove()
    {
        SetSpeedMulti(fastMulti);
    }
}
