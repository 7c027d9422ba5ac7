/*
 * Acts as a key: while the grounded, non-gliding player stays in its trigger and the key is still
 * needed, it clears that need, moves the shared dialogue line on, opens the door and starts the
 * next dialogue, then hides itself when the player leaves.
 */
using UnityEngine;

public class KeyScript : MonoBehaviour{
    //Vars I think we need
    private MissionManager missionManager;
    private GameObject player;
    private DoorScript doorScript;
    private CharacterController cc;

    void Start(){
        // Setting the flag on each start makes the key collectable again in every scene that has
        // one.
        SceneCounter.needToGetKey = true;
        missionManager = FindObjectOfType<MissionManager>();
        doorScript = FindObjectOfType<DoorScript>();
        player = Managers.Instance.PlayerManager.Player;
        cc = player.GetComponent<CharacterController>();
    }

    private void OnTriggerStay(Collider other){
        if (player.Equals(other.gameObject) && !cc.m_gliding && SceneCounter.needToGetKey && cc.m_grounded){
            SceneCounter.needToGetKey = false;
            SceneCounter.closeDialogKey = true;
            SceneCounter.textLineCounter += 1;
            doorScript.OpenDoor();
            missionManager.dialogue();
        }
    }
    private void OnTriggerExit(Collider other){
        if (player.Equals(other.gameObject) && !SceneCounter.needToGetKey){
            SceneCounter.closeDialogKey = false;
            gameObject.SetActive(false);
        }
    }
}
