/*
 * On pickup, handles camera follow speed and camera position separately. Each is either restored
 * (the follow speed over recoverTime) or changed: the speed by the cameraFollowSpeedMulti
 * multiplier and the position by cameraPosDelta. The matching isBaseOnOriginal flag is passed
 * through to CameraFollow with each change.
 */
using UnityEngine;

public class CameraControlProp : PropsBase 
{

    [Space(20f)]
    public bool recoverCameraFollowSpeed = false;
    public bool isBaseOnOriginalFollowSpeed = false;
    [Space(20f)]
    public bool recoverCameraPos = false;
    public bool isBaseOnOriginalCameraPos = false;


    public Vector3 cameraFollowSpeedMulti = Vector3.one;

    public float recoverTime = 1.0f;

    public Vector3 cameraPosDelta = Vector3.zero;



    public override void GetItem()
    {
        if (recoverCameraFollowSpeed)
        {
            CameraFollow.Instance.RecoverFollowSpeed(recoverTime);
        }
        else {         
            CameraFollow.Instance.ChangeFollowSpeedWithMulti(cameraFollowSpeedMulti,isBaseOnOriginalFollowSpeed);
        }

        if (recoverCameraPos)
        {
            CameraFollow.Instance.RecoverCameraPos();
        }
        else {
            CameraFollow.Instance.ChangeCameraPosWithDelta(cameraPosDelta, isBaseOnOriginalCameraPos);
        }
    }

}
