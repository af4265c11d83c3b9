/*
 * Thin wrapper that fires named triggers on the object's Animator; anim is fetched in Awake, so
 * every method depends on Awake having run.
 */
using UnityEngine;

public class MonsterAnimator : MonoBehaviour
{
    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void LittleAction()
    {
        anim.SetTrigger("LittleActionTrigger");
    }

    public void Attack()
    {
        anim.SetTrigger("AttackTrigger");
    }

    public void BeAttack()
    {
        anim.SetTrigger("BeAttackTrigger");
    }

    public void Dead()
    {
        anim.SetTrigger("DeadTrigger");
    }

    public void Fly()
    {
        anim.SetTrigger("FlyTrigger");
    }

    public void Run()
    {
        anim.SetTrigger("RunTrigger");
    }
}
