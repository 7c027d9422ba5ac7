/*
 * Shows the game-over menu when the animator state holding this behaviour exits.
 */
using UnityEngine;

public class KillPlayer : StateMachineBehaviour {
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Managers.Instance.GameManager.ShowGameOverMenu();
    }
}
