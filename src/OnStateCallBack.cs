/*
 * An animator state behaviour that forwards state enter, update and exit to the animated
 * GameObject by method name. Each string in the matching array is passed, in array order, to
 * SendMessage, which calls that method on the object's scripts.
 */
using UnityEngine;

public class OnStateCallBack : StateMachineBehaviour
{
    public string[] stateEnterEvent;
    public string[] stateUpdateEvent;
    public string[] stateExitEvent;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < stateEnterEvent.Length; i++)
        {
            animator.SendMessage(stateEnterEvent[i]);
        }
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < stateUpdateEvent.Length; i++)
        {
            animator.SendMessage(stateUpdateEvent[i]);
        }
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < stateExitEvent.Length; i++)
        {
            animator.SendMessage(stateExitEvent[i]);
        }
    }
}
