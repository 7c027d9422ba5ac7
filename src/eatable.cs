/*
 * Lets the player swallow this object's parent. While the player is inside this trigger and not
 * rolling, canEat is set on the player's controller. Pressing Interact there, when the player is
 * not standing on the parent, sets m_rolling and starts a coroutine. The coroutine waits until the
 * controller reports m_eaten, then hides the parent's renderer and collider and attaches the
 * parent to the player. Each instance can be eaten once.
 */
using UnityEngine;
using System.Collections;
using UnityToolbag;

public class eatable : MonoBehaviour
{
    public enum Proximity
    {
        inside,
        outside
    }
    private Proximity playerProximity = Proximity.outside;
    public GameObject textObj;
    private CharacterController characterControllerScript;
    
    private GameObject player;

    private CapsuleCollider playerCollider;

    private bool hasThisObjectBeenEaten;
    private bool talkedToSnakeAtSomePointWhileRolling;
    private float m_GroundCheckDistance = 0.3f; // determines how far the ray is thrown to check whether the player is on the object or not

    private GameObject dialogueCanvas;
    private SpriteTranslator spriteTranslator;

    // Use this for initialization
    void Start()
    {
        spriteTranslator = new SpriteTranslator();
        player = Managers.Instance.PlayerManager.Player;
        playerCollider = player.GetComponent<CapsuleCollider>();
        characterControllerScript = player.GetComponent<CharacterController>();
        hasThisObjectBeenEaten = false;
        // Every instance's Start clears canEat and m_rolling on the same player controller.
        characterControllerScript.canEat = false;
        characterControllerScript.m_rolling = false;
       
    }

    private bool playerIsOnTop()
    {
        RaycastHit hit;

        // The ray starts 0.1 above the player's position and runs 0.3 down, so it reaches 0.2
        // below it. The hit is compared with the parent, because that object is the one eaten.
        if (Physics.Raycast(player.transform.position + Vector3.up * 0.1f, Vector3.down, out hit, m_GroundCheckDistance))
        {
            GameObject hitGameObject = hit.collider.gameObject;
            if (hitGameObject.Equals(transform.parent.gameObject))
            {
                return true;
            }
        }
        return false;
    }
    // Update is called once per frame
    void Update()
    {
        bool buttonPressed = InputController.controlsManager.GetButtonDown(ControlsManager.ButtonType.Interact);
        // The on-top check stops the player from eating the object they are standing on.
        if (playerProximity == Proximity.inside && buttonPressed && !playerIsOnTop() && !hasThisObjectBeenEaten)
        {
            characterControllerScript.m_rolling = true;
            hasThisObjectBeenEaten = true;       
            StartCoroutine(eat());
        }

        // While the player is inside, canEat follows the rolling state. While the player is
        // outside, Update leaves canEat alone, and OnTriggerExit clears it.
        if (playerProximity == Proximity.inside && !(characterControllerScript.m_rolling) )
        {
            Debug.LogWarning("Can eat");
            characterControllerScript.canEat = true;
        }    
        else if (playerProximity == Proximity.inside)
        {
            Debug.LogWarning("Can't eat, inside: " + playerProximity + " not rolling: " + !(characterControllerScript.m_rolling));
            characterControllerScript.canEat = false;
        }
    }


    IEnumerator eat()
    {
        while (!characterControllerScript.m_eaten)
        {
            // Checks once per frame, at the end of the frame, until the controller marks the
            // object as eaten.
            yield return new WaitForEndOfFrame();
        }
        
        // Marked outside so that Update stops changing canEat for this object, unless a later
        // trigger call sets it inside again.
        playerProximity = Proximity.outside;
        HideObject();
        transform.parent.position = player.transform.position;
        // As a child of the player, the hidden object moves with the player from here on.
        transform.parent.parent = player.transform;

    }

    private void HideObject()
    {
        GameObject go = transform.parent.gameObject;
        go.GetComponent<MeshRenderer>().enabled = false;
        go.GetComponent<Collider>().enabled = false;
    }

    private void ShowObject()
    {
        GameObject go = transform.parent.gameObject;
        go.GetComponent<MeshRenderer>().enabled = true;
        go.GetComponent<Collider>().enabled = true;
    }

    void OnTriggerEnter(Collider other) {
        if (other == playerCollider) {
            // Enter ignores a rolling player, but OnTriggerStay sets inside whatever the rolling
            // state is.
            if (!player.GetComponent<CharacterController>().m_rolling) {
                Debug.LogWarning("Player is inside of the box collider.");
                playerProximity = Proximity.inside;
            }
        }
    }

    void OnTriggerStay(Collider other) {
        if (other == playerCollider) {
          playerProximity = Proximity.inside;
        }
    }

    void OnTriggerExit(Collider other) {
        if (other == playerCollider) {
          playerProximity = Proximity.outside;
          // canEat is cleared here because Update only changes it while the player is inside.
          characterControllerScript.canEat = false;
        }
    }




}
