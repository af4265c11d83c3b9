/*
 * On pickup, stops the player's run and calls ShowImmediate with 2. It also turns the player to 80
 * degrees and switches off the speed and shield particles.
 */
using UnityEngine;

public class WinStopRunProp : PropsBase
{
    public override void GetItem()
    {
        PlayerController.Instance.WinStopRun();
        PlayerController.Instance.animatorManager.ShowImmediate(2);
        PlayerController.Instance.transform.localRotation = Quaternion.Euler(0,80,0);
        PlayerController.Instance.SpeedUpRollParticle(false);
        PlayerController.Instance.ShieldParticle(false);
    }

}
