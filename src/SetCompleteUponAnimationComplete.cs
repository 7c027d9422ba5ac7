/*
 * When the animator leaves this state, it marks the object's StateController as completed.
 */
using UnityEngine;

public class SetCompleteUponAnimationComplete : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.gameObject.GetComponent<StateController>().Completed = true;
	}
}
