/*
 * On each update of the state it is attached to, fires TriggerName with probability
 * ChanceOfTransistion; the default of 0 never fires.
 */
using UnityEngine;

public class RandomAnimationTransition : StateMachineBehaviour
{
    public float ChanceOfTransistion = 0;
    public string TriggerName;

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (Random.value < ChanceOfTransistion)
        {
            animator.SetTrigger(TriggerName);
        }
    }
}
