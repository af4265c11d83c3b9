/*
 * On pickup, disables pause and moves the player toward a point below the hole over 0.8 seconds
 * while playing the hole's particles. It then exits monster space after the same delay.
 */
using UnityEngine;

public class MonsterSpaceExitProp : PropsBase
{
    public Transform holeTran;

    public override void GetItem() 
    {
        GamePlayerUIControllor.Instance.SetPauseButtonEnable(false);
        PlayerController.Instance.GoToTarget(holeTran.position + new Vector3(-0.6f, -5, 0), 1, 0.8f, true, false);
        holeTran.GetComponent<ParticleSystem>().Play();
        Invoke("EndMonsterSpace", 0.8f);
    }

    void EndMonsterSpace()
    {
        MonsterSpace.Instance.ExitSpace();
    }
}
