/*
 * Keeps followPos, a smoothed point that eases toward the player plus the current offset, and
 * places the camera there plus a shake offset. Follow speed and offset each keep an inspector
 * original and a current copy. The Change methods alter the current copy, and the Recover methods
 * return to the original, with speed optionally blended back by a coroutine. Start reads
 * PlayerController.Instance, so the player must exist before this runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// On the main camera. The player hands it his position each physics step; the camera follows
/// each axis at its own speed and keeps an offset. Height follows the ground the player last
/// stood on, so a jump does not bob the view.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public static CameraFollow Instance;

    //各轴跟随速度
    public Vector3 followSpeed = new Vector3(20f, 3f, 5f);
    //相机相对玩家的偏移
    public Vector3 offset = new Vector3(8f, 4f, -30f);

    //离目标太远(传送)时直接跳过去
    const float snapDistance = 60f;
    //跳跃时高于地面多少才开始跟随
    const float jumpFreeHeight = 6f;

    Vector3 origFollowSpeed;
    Vector3 origOffset;
    Vector3 curFollowSpeed;
    Vector3 curOffset;
    /// <summary>
    /// The smoothed position without shake; shake is only added on top, so it never feeds back into
    /// the smoothing.
    /// </summary>
    Vector3 followPos;
    Vector3 shakeOffset;
    float groundY;
    float recoverTime;
    float shakeStrength;

    void Awake()
    {
        Instance = this;
        // The inspector values are the originals.
        origFollowSpeed = followSpeed;
        origOffset = offset;
        curFollowSpeed = followSpeed;
        curOffset = offset;
    }

    void Start()
    {
        groundY = PlayerController.Instance.transform.position.y;
        followPos = GetDesiredPos(PlayerController.Instance.transform.position, groundY);
        transform.position = followPos;
    }

    Vector3 GetDesiredPos(Vector3 target, float followY)
    {
        return new Vector3(target.x + curOffset.x, followY + curOffset.y, target.z + curOffset.z);
    }

    public void UpdatePos(Vector3 target, bool isGrounded)
    {
        // Examples with groundY 0: airborne at y 5 keeps followY 0; at y 10 it gives 4, lagging 6
        // below; falling to y -3 follows down to -3.
        float followY = groundY;
        if (isGrounded)
        {
            groundY = target.y;
            followY = groundY;
        }
        else if (target.y < groundY)
        {
            followY = target.y;
        }
        else if (target.y > groundY + jumpFreeHeight)
        {
            followY = target.y - jumpFreeHeight;
        }

        Vector3 desired = GetDesiredPos(target, followY);
        // A jump of more than 60 units, such as a teleport, places the camera at once instead of
        // sweeping across the gap.
        if (Vector3.Distance(desired, followPos) > snapDistance)
        {
            followPos = desired;
        }
        else
        {
            float dt = Time.deltaTime;
            // The lerp factor is speed times frame time, e.g. 20 × 0.02 closes 0.4 of the x gap
            // per frame; Clamp01 stops a long frame from overshooting.
            followPos.x = Mathf.Lerp(followPos.x, desired.x, Mathf.Clamp01(curFollowSpeed.x * dt));
            followPos.y = Mathf.Lerp(followPos.y, desired.y, Mathf.Clamp01(curFollowSpeed.y * dt));
            followPos.z = Mathf.Lerp(followPos.z, desired.z, Mathf.Clamp01(curFollowSpeed.z * dt));
        }
        transform.position = followPos + shakeOffset;
    }

    /// <summary>
    /// Takes the player's present height as the ground height to follow.
    /// </summary>
    public void AdjustCameraPos()
    {
        groundY = PlayerController.Instance.transform.position.y;
    }

    public void ChangeFollowSpeed(Vector3 speed)
    {
        // StopCoroutine by string only stops coroutines started by the same string, as they are
        // here, so a direct change cancels a running recovery.
        StopCoroutine("IERecoverFollowSpeed");
        curFollowSpeed = speed;
    }

    public void ChangeFollowSpeedWithMulti(Vector3 multi, bool baseOnOriginal)
    {
        Vector3 baseSpeed = baseOnOriginal ? origFollowSpeed : curFollowSpeed;
        // Per axis, e.g. a multi of (2,1,1) on the original gives (40,3,5).
        ChangeFollowSpeed(Vector3.Scale(baseSpeed, multi));
    }

    public void RecoverFollowSpeed(float time)
    {
        StopCoroutine("IERecoverFollowSpeed");
        // Unity cannot start a coroutine on an inactive object, so the original speed is restored
        // at once instead.
        if (time <= 0 || !gameObject.activeInHierarchy)
        {
            curFollowSpeed = origFollowSpeed;
            return;
        }
        recoverTime = time;
        StartCoroutine("IERecoverFollowSpeed");
    }

    IEnumerator IERecoverFollowSpeed()
    {
        float time = recoverTime;
        Vector3 fromSpeed = curFollowSpeed;
        float passTime = 0;
        while (passTime < time)
        {
            passTime += Time.deltaTime;
            // Vector3.Lerp clamps its factor, so a last frame that overshoots the time cannot pass
            // the original; the assignment after the loop makes it exact.
            curFollowSpeed = Vector3.Lerp(fromSpeed, origFollowSpeed, passTime / time);
            yield return null;
        }
        curFollowSpeed = origFollowSpeed;
    }

    public void ChangeCameraPosWithDelta(Vector3 delta, bool baseOnOriginal)
    {
        // With baseOnOriginal false, deltas accumulate on each call; RecoverCameraPos clears them
        // all.
        curOffset = (baseOnOriginal ? origOffset : curOffset) + delta;
    }

    public void RecoverCameraPos()
    {
        curOffset = origOffset;
    }

    /// <summary>
    /// Shakes for 0.3 s; strength is the largest offset in units.
    /// </summary>
    public void Shake(float strength)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        StopCoroutine("IEShake");
        shakeStrength = strength;
        StartCoroutine("IEShake");
    }

    IEnumerator IEShake()
    {
        float strength = shakeStrength;
        float shakeTime = 0.3f;
        float passTime = 0;
        while (passTime < shakeTime)
        {
            // Strength falls linearly to zero over 0.3 s, e.g. strength 1 at 0.15 s allows up to
            // ±0.5 on x and y.
            float power = strength * (1f - passTime / shakeTime);
            shakeOffset = new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0);
            transform.position = followPos + shakeOffset;
            passTime += Time.deltaTime;
            yield return null;
        }
        // Cleared so that UpdatePos stops adding the last random offset.
        shakeOffset = Vector3.zero;
        transform.position = followPos;
    }
}
