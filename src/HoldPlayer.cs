/*
 * Animator state hooks carry the player with an Agent. Attach picks the player up when the state
 * is entered. Exit either hides the player or releases it.
 */
using UnityEngine;

public class HoldPlayer : StateMachineBehaviour
{
    public bool Attach;
    public bool Detach;
    public bool Destroy;
    public float Force;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject player = Managers.Instance.PlayerManager.Player;
        if (Attach)
        {
            // Kinematic stops physics from pulling the player away while the Agent holds it.
            player.GetComponent<Rigidbody>().isKinematic = true;
            animator.gameObject.GetComponent<Agent>().AttachItem(player);
        }
    }


    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)    
    {
        // Destroy wins when both flags are set: the player is only deactivated, keeping its
        // kinematic, attached setup, and DetachItem is not called.
        if (Destroy)
        {
            Managers.Instance.PlayerManager.Player.SetActive(false);
        }

        else if (Detach)
        {
            GameObject player = Managers.Instance.PlayerManager.Player;
            player.GetComponent<Rigidbody>().isKinematic = false;
            animator.gameObject.GetComponent<Agent>().DetachItem();

        }
    }
}
