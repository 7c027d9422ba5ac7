/*
 * Shows a prompt box while the player's collider stays inside this trigger, and hides the box when
 * a collider leaves. The player reference is refreshed every frame, and the trigger handlers fetch
 * it again if it is still null.
 */
using UnityEngine;

public class ControlsPromptScript : MonoBehaviour
{
    public GameObject player;
    [SerializeField]
    public GameObject dialogueBox;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        player = Managers.Instance.PlayerManager.Player;
    }

    void OnTriggerEnter(Collider other) {
        if (player == null) {
            player = Managers.Instance.PlayerManager.Player;
        }
        if (player == null) {
            return;
        }

        if (other == player.GetComponent<Collider>()) {
        }
    }

    void OnTriggerExit(Collider other) {
        // Runs for any collider leaving the trigger, not only the player's.
        if (dialogueBox.activeSelf) {
            dialogueBox.SetActive(false);
        }    
    }

    void OnTriggerStay(Collider other) {
        if (player == null) {
            player = Managers.Instance.PlayerManager.Player;
        }
        if (player == null) {
            return;
        }

        // Reactivated on every stay callback, so the box comes back right after an exit if the
        // player is still inside.
        if (other == player.GetComponent<Collider>()) {
            dialogueBox.SetActive(true);
        }    
    }
}
