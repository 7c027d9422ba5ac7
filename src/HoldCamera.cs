/*
 * On entering an animator state, this turns off the player's camera control, then moves the main
 * camera to the pose of the animated object's FindCamera child. It then makes the camera a child
 * of it, so the camera follows it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HoldCamera : StateMachineBehaviour
{


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Managers.Instance.PlayerManager.Player.GetComponent<InputController>().DisableCamera();
        Transform currCameraTransform = animator.gameObject.GetComponentInChildren<FindCamera>().gameObject.transform;
        Camera.main.gameObject.transform.SetPositionAndRotation(currCameraTransform.position, currCameraTransform.rotation);
        // Parenting makes the camera follow the child as the animation moves it, and this
        // behaviour never unparents it again.
        Camera.main.gameObject.transform.SetParent(currCameraTransform);
    }
}
