using UnityEngine;

/// <summary>
/// Drives a model's Animator (on the model or a child). Actions are triggers, states are bools;
/// the attack states are played by name and report back through AnimatorStateCallBack.
/// </summary>
public class AnimatorManager : MonoBehaviour
{
    Animator animator;

    int attackIndex;
    //最近一次播放的攻击状态
    int curAttackHash;

    public void Init()
    {
        animator = GetComponent<Animator>();
        AnimatorStateCallBack[] callBacks = animator.GetBehaviours<AnimatorStateCallBack>();
        for (int i = 0; i < callBacks.Length; i++)
        {
            callBacks[i].animatorController = this;
        }
        attackIndex = 0;
        curAttackHash = 0;
    }

    public void SetSpeed(float speed)
    {
        animator.speed = speed;
    }

    public void Run()
    {
        animator.SetTrigger("RunTrigger");
    }

    //出场动作
    public void OpenScene()
    {
        animator.SetTrigger("OpenSceneTrigger");
    }

    /// <summary>
    /// Attack1, Attack2 and Attack3 take turns.
    /// </summary>
    public void Attack()
    {
        attackIndex = attackIndex % 3 + 1;
        string stateName = "Attack" + attackIndex;
        curAttackHash = Animator.StringToHash(stateName);
        animator.Play(stateName);
    }

    public void Jump()
    {
        animator.SetTrigger("JumpTrigger");
    }

    public void JumpTwice()
    {
        animator.SetTrigger("JumpTwiceTrigger");
    }

    public void Drop()
    {
        animator.SetTrigger("DropTrigger");
    }

    //落地
    public void ResetDrop()
    {
        animator.SetTrigger("RunTrigger");
    }

    public void Behit()
    {
        animator.SetTrigger("BehitTrigger");
    }

    public void Fly()
    {
        animator.SetTrigger("FlyTrigger");
    }

    public void BounceJump()
    {
        animator.SetTrigger("BounceJumpTrigger");
    }

    /// <summary>
    /// The spring clips last 1 s; the speed fits them to the arc time. The player sets speed 1
    /// again when the arc ends.
    /// </summary>
    public void SpringForward(float time)
    {
        PlaySpring("SpringForwardTrigger", time);
    }

    public void SpringSide(float time)
    {
        PlaySpring("SpringSideTrigger", time);
    }

    public void SpringVeryShort(float time)
    {
        PlaySpring("SpringVeryShortTrigger", time);
    }

    void PlaySpring(string trigger, float time)
    {
        animator.speed = 1f / Mathf.Max(time, 0.1f);
        animator.SetTrigger(trigger);
    }

    public void RebornUpToRoad()
    {
        animator.SetTrigger("RebornUpTrigger");
    }

    public void RebornDownToRoad()
    {
        animator.SetTrigger("RebornDownTrigger");
    }

    //立即显示某个展示动作
    public void ShowImmediate(int index)
    {
        animator.Play("Show" + index);
    }

    public bool IsDead
    {
        set { animator.SetBool("IsDead", value); }
    }

    public bool IsGround
    {
        set { animator.SetBool("IsGround", value); }
    }

    public bool IsMoveForward
    {
        set { animator.SetBool("IsMoveForward", value); }
    }

    public bool IsBounce
    {
        set { animator.SetBool("IsBounce", value); }
    }

    public bool IsClimb
    {
        set { animator.SetBool("IsClimb", value); }
    }

    public bool IsSlide
    {
        set { animator.SetBool("IsSlide", value); }
    }

    public bool IsRoll
    {
        set { animator.SetBool("IsRoll", value); }
    }

    public bool IsStrop
    {
        set { animator.SetBool("IsStrop", value); }
    }

    /// <summary>
    /// From AnimatorStateCallBack: an attack state starts its particle.
    /// </summary>
    public void MotionEnterHandler(int stateHash)
    {
        PlayerController player = PlayerController.Instance;
        if (stateHash == AnimatorNameDefine.Attack1State)
        {
            player.PlayAttack1Particle();
        }
        else if (stateHash == AnimatorNameDefine.Attack2State)
        {
            player.PlayAttack2Particle();
        }
        else if (stateHash == AnimatorNameDefine.Attack3State)
        {
            player.PlayAttack3Particle();
        }
    }

    /// <summary>
    /// From AnimatorStateCallBack: leaving the latest attack state ends the attack. Leaving an
    /// earlier one (a new attack cut it short) does not.
    /// </summary>
    public void MotionExitHandler(int stateHash)
    {
        PlayerController player = PlayerController.Instance;
        if (stateHash == AnimatorNameDefine.Attack1State)
        {
            player.StartCoroutine("HideAttack1Particle");
        }
        else if (stateHash == AnimatorNameDefine.Attack2State)
        {
            player.StartCoroutine("HideAttack2Particle");
        }
        else if (stateHash == AnimatorNameDefine.Attack3State)
        {
            player.StartCoroutine("HideAttack3Particle");
        }
        else
        {
            return;
        }
        if (stateHash == curAttackHash)
        {
            curAttackHash = 0;
            player.isAttacking = false;
        }
    }
}
