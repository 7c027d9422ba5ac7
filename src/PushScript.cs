/*
 * Lets the player push this trigger's parent object. While the player's capsule is inside the
 * trigger, holding Interact turns the player toward the object and sets pushing on the player's
 * CharacterController component. Once that component's forward amount exceeds 0.1, it also sets
 * the parent Rigidbody's velocity horizontally away from the player. The trigger callbacks track
 * proximity, show the prompt, and register the parent as the player's pushObject on entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;


public class PushScript : MonoBehaviour
{
    public GameObject player;
    public Text textObj;

    /// <summary>
    /// Push speed in units per second, because the push direction is normalised before scaling.
    /// </summary>
    private float pushPower = 2.0F;
    private GameObject item;
    public enum ItemState { Pushed, Unpushed };
    private ItemState itemState = ItemState.Unpushed;
    public enum Proximity { inside, outside };
    private Proximity playerProximity = Proximity.outside;
    /// <summary>
    /// Trigger callbacks compare against this collider, so only the player's capsule counts.
    /// </summary>
    private CapsuleCollider playerCollider;

    // distance from bottom of the item that the ray is sent
    private float m_GroundCheckDistance = 0.3f;


    // Use this for initialization
    private void Start()
    {
        if (player == null)
        {
            Debug.LogError("Player object not set.");
        }
        playerCollider = player.GetComponent<CapsuleCollider>();
        item = transform.parent.gameObject;
        if (item == null)
        {
            Debug.LogError("No item");
        }
    }

    /// <summary>
    /// Casts down from 0.1 above the player's position for 0.3, reaching 0.2 below it; it returns
    /// true when the hit collider belongs to the pushed object, which blocks pushing while the
    /// player stands on top.
    /// </summary>
    private bool playerIsOnTop()
    {
        RaycastHit hitInfo;
        bool sendRayResult = Physics.Raycast(player.transform.position + Vector3.up * 0.1f, Vector3.down, out hitInfo, m_GroundCheckDistance);
        if (sendRayResult && hitInfo.collider.gameObject.Equals(transform.parent.gameObject))
        {
            return true;
        }
        return false;
    }

    void Update()
    {
        if (playerProximity == Proximity.inside)
        {
            if (CrossPlatformInputManager.GetButton("Interact") && !playerIsOnTop())
            {
                Vector3 pullingDirection = transform.parent.up * -1;

                // Keeps the player's own height in the look target, so the player only turns
                // around the vertical axis.
                Vector3 wherePlayerShouldLook = new Vector3(this.transform.position.x, player.transform.position.y, this.transform.position.z);
                player.transform.LookAt(wherePlayerShouldLook);
                player.GetComponent<CharacterController>().m_pushing = true;
                // The velocity is set only once the character actually moves forward; holding
                // Interact while standing still only grabs the object.
                if (CrossPlatformInputManager.GetButton("Interact") && player.GetComponent<CharacterController>().m_ForwardAmount > 0.1f)
                {
                    // Player-to-trigger offset flattened to the horizontal plane and normalised:
                    // an offset of (3, 1, 4) becomes (0.6, 0, 0.8), which gives a velocity of
                    // (1.2, 0, 1.6).
                    Vector3 moveDirection = transform.position - player.transform.position;
                    moveDirection = new Vector3(moveDirection.x, 0, moveDirection.z).normalized;
                    // Assigning velocity replaces it completely, including its vertical part, on
                    // every frame of the push.
                    GetComponentInParent<Rigidbody>().velocity = moveDirection * pushPower;
                }
            }
            else
            {
                // Releasing Interact, or standing on top of the object, clears the pushing state.
                player.GetComponent<CharacterController>().m_pushing = false;
            }
        }
    }


    /// <summary>
    /// Runs on every physics step of overlap; the prompt is shown only while the item is Unpushed.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other == playerCollider)
        {
            playerProximity = Proximity.inside;
            if (itemState == ItemState.Unpushed)
            {
                textObj.text = "Hold the X Button to push";
                textObj.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Hides the prompt and clears pushing, so the player does not stay in the pushing state after
    /// walking away.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other == playerCollider)
        {
            textObj.gameObject.SetActive(false);
            playerProximity = Proximity.outside;
            player.GetComponent<CharacterController>().m_pushing = false;
        }
    }
    /// <summary>
    /// Registers the parent object with the player's component as soon as the player enters.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other == playerCollider)
        {
            player.GetComponent<CharacterController>().pushObject = transform.parent.gameObject;
        }
    }


    private void pushItem()
    {
        textObj.gameObject.SetActive(false);
        itemState = ItemState.Pushed;
    }


    /// <summary>
    /// Unlike Update, this direction is neither flattened nor normalised, so the speed grows with
    /// the distance between the item and the player.
    /// </summary>
    private void applyForce()
    {
        Vector3 moveDirection = item.transform.position - player.transform.position;
        Rigidbody body = item.GetComponent<Rigidbody>();
        body.velocity = moveDirection * pushPower;
    }

    private void stopPushing()
    {
        itemState = ItemState.Unpushed;
    }


}
