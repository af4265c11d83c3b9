/*
 * Caches the integer hashes of four animator state names once, so callers can match or play states
 * by hash instead of by string.
 */
using UnityEngine;

public class AnimatorNameDefine{
    public static readonly int RunState = Animator.StringToHash("Run");
    public static readonly int Attack1State = Animator.StringToHash("Attack1");
    public static readonly int Attack2State = Animator.StringToHash("Attack2");
    public static readonly int Attack3State = Animator.StringToHash("Attack3");
}
