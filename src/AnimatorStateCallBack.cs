using UnityEngine;

/// <summary>
/// Passes animator state enter and exit events to the assigned AnimatorManager.
/// </summary>
public class AnimatorStateCallBack : StateMachineBehaviour
{
    /// <summary>
    /// Set from code. While it is null, state events are dropped.
    /// </summary>
    [HideInInspector]
    public AnimatorManager animatorController;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (animatorController != null) {
            // shortNameHash matches Animator.StringToHash of the bare state name, as in
            // AnimatorNameDefine.
            animatorController.MotionEnterHandler(stateInfo.shortNameHash);
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (animatorController != null) {
            animatorController.MotionExitHandler(stateInfo.shortNameHash);
        }
    }
}
