/*
 * Lets the player carry an item with the E key. Trigger enter and exit calls on this object track
 * whether the player's capsule collider is inside, and Update combines that with the item state to
 * call pickUpItem or dropItem. Picking up parents the item to the right hand with collision and
 * physics off; dropping detaches it and turns physics back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPickupScript : MonoBehaviour
{
    [SerializeField]
    public GameObject player;
    [SerializeField]
    public Text textObj;
    [SerializeField]
    public GameObject rightHand;

    private GameObject item;
    private CapsuleCollider playerCollider;

    public enum ItemState
    {
        PickedUp,
        Grounded
    }

    public enum Proximity
    {
        inside,
        outside
    }

    private ItemState itemState = ItemState.Grounded;
    private Proximity playerProximity = Proximity.outside;

    // Use this for initialization
    void Start()
    {
        if (player == null)
        {
            Debug.LogError("Player object not set.");
        }

        playerCollider = player.GetComponent<CapsuleCollider>();
        // The trigger sits on a child, so the carried item is this object's parent, which is what
        // gets reparented and has its physics switched.
        item = transform.parent.gameObject;

        textObj.text = "Use WASD to move";
    }

    void OnTriggerEnter(Collider other)
    {
        if (other == playerCollider)
        {
            playerProximity = Proximity.inside;

            if (itemState == ItemState.Grounded)
            {
                textObj.text = "Press E to Pick up";
                textObj.gameObject.SetActive(true);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other == playerCollider)
        {
            textObj.gameObject.SetActive(false);
            playerProximity = Proximity.outside;
        }
    }

    void pickUpItem()
    {
        textObj.text = "Press E to Drop";
        itemState = ItemState.PickedUp;

        item.transform.SetParent(rightHand.transform);
        item.transform.localPosition = new Vector3(0, -0.02f, 0);

        // With the collider off and the body kinematic, physics no longer pushes the held item
        // away from the hand it now follows.
        item.GetComponent<Collider>().enabled = false;
        item.GetComponent<Rigidbody>().isKinematic = true;
        item.GetComponent<Rigidbody>().useGravity = false;
    }

    void dropItem()
    {
        textObj.text = "Press E to Pick up";
        textObj.gameObject.SetActive(true);

        itemState = ItemState.Grounded;

        item.transform.SetParent(null);

        item.GetComponent<Collider>().enabled = true;
        item.GetComponent<Rigidbody>().isKinematic = false;
        item.GetComponent<Rigidbody>().useGravity = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Pickup needs the player inside the trigger, but once held the item can be dropped from
        // anywhere, because the else branch ignores proximity.
        if (itemState == ItemState.Grounded && playerProximity == Proximity.inside)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                pickUpItem();
            }
        }
        else if (itemState == ItemState.PickedUp && Input.GetKeyDown(KeyCode.E))
        {
            dropItem();
        }

    }
}
