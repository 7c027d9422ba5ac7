/*
 * Lets the player collect hats. When a hat touches the player, any hat already under the head bone
 * is dropped back under the CollectableHats object. This hat is then parented to the head with a
 * height, rotation and scale for its type, and reported to CollectionsManager by its object name.
 * The type comes from the part of the object name before "Hat", and its enum value is the index
 * into the three static tables.
 */
using UnityEngine;

public class HatCollectionScript : MonoBehaviour
{

    /// <summary>
    /// Each table has five entries, one per type from Baseball to Propeller. Indexing with
    /// HatType.Error, whose value is 5, throws IndexOutOfRangeException.
    /// </summary>
    private static float[] startHeight = { 18f, 16f, 26f, 18f, 7f };
    private static float[] scaleSize = { .2f, .14f, .2f, .09f, 14f };
	private static float[] groundDist = { 18.26f, 18.213f, 18.43f, 18.228f, 17.86f };
    private Transform teddyHead;
    private float currHeight;
    private enum HatType { Baseball, Military, Top, JRock, Propeller, Error }
    private float hatSize;
    private HatType hatType;

    void Start()
    {

        // The player's bone hierarchy must contain this exact path, or a Find returns null and the
        // next call on it throws.
        teddyHead = Managers.Instance.PlayerManager.Player.transform
            .Find("humanRig:core")
            .Find("humanRig:chest_lower")
            .Find("humanRig:chest_upper")
            .Find("humanRig:neck")
            .Find("humanRig:head1");

        // Example: "militaryHat" gives "military". A name without "Hat" is treated as "baseball".
        // The match below is case-sensitive, so "jRock" must keep that casing.
        string hatName = (gameObject.name.IndexOf("Hat") > -1) ? gameObject.name.Substring(0, gameObject.name.IndexOf("Hat")) : "baseball";

        switch (hatName)
        {
            case "baseball":
                hatType = HatType.Baseball;
                break;
            case "military":
                hatType = HatType.Military;
                break;
            case "top":
                hatType = HatType.Top;
                break;
            case "jRock":
                hatType = HatType.JRock;
                break;
            case "propeller":
                hatType = HatType.Propeller;
                break;
            default:
                hatType = HatType.Error;
                break;
        }

        currHeight = startHeight[(int)hatType];
        // Example: a collider 0.5 tall gives a hatSize of 15, or 4 for a propeller. The value is
        // only written to the log below.
        hatSize = GetComponent<Collider>().bounds.size.y * 30;
        if (hatType == HatType.Propeller)
        {
            hatSize -= 11;
        }
        Debug.Log("I'm a " + hatType + "(value: " + (int)hatType + "). My hatSize is " + hatSize + ", and my startingHeight is " + currHeight);
        
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject == Managers.Instance.PlayerManager.Player)
        {
            Debug.Log("Collision has happened");

            takeOffPreviousHat();
            putOnHat();
            Managers.Instance.CollectionsManager.obtainHat(this.gameObject.name);
        }
    }

    public void putOnHat()
    {
        // putOnHat can run before Start has, so Start is called here to find the head bone and the
        // hat type first.
        if (teddyHead == null) Start();
        transform.SetParent(teddyHead);
        Debug.Log("hat height is: " + currHeight);
        transform.localPosition = new Vector3(0, currHeight, 0);
        Quaternion newRot = new Quaternion(Quaternion.identity.x, Quaternion.identity.y + 1, Quaternion.identity.z, Quaternion.identity.w);
		transform.localRotation = newRot;
        transform.localScale = new Vector3(scaleSize[(int)hatType], scaleSize[(int)hatType], scaleSize[(int)hatType]);
		// The worn hat's collider is turned off so it no longer collides. takeOffPreviousHat turns
		// it on again when the hat is dropped.
		GetComponent<BoxCollider>().enabled = false;

    }

    private void takeOffPreviousHat()
    {
        // The head's first child, if there is one, is taken to be the hat now worn.
        if (teddyHead.childCount > 0)
        {
			Transform child = teddyHead.GetChild(0);
            string prevName = child.name;
            HatType prevHatType;
            // Same name parsing as in Start, applied to the hat being removed.
            string prevHatName = (prevName.IndexOf("Hat") > -1) ? prevName.Substring(0, prevName.IndexOf("Hat")) : "baseball";
            switch (prevHatName)
            {
                case "baseball":
                    prevHatType = HatType.Baseball;
                    break;
                case "military":
                    prevHatType = HatType.Military;
                    break;
                case "top":
                    prevHatType = HatType.Top;
                    break;
                case "jRock":
                    prevHatType = HatType.JRock;
                    break;
                case "propeller":
                    prevHatType = HatType.Propeller;
                    break;
                default:
                    prevHatType = HatType.Error;
                    break;
            }

            // CollectableHats is looked up by name on every drop and must exist. The hat keeps its
            // local z, moves 1.5 along x, and takes its y from groundDist for its type.
            child.SetParent(GameObject.Find("CollectableHats").transform);
            Vector3 currPos = child.localPosition;
            child.localPosition = new Vector3(currPos.x + 1.5f, groundDist[(int)prevHatType], currPos.z);
			child.gameObject.GetComponent<BoxCollider>().enabled = true;
			child.localRotation = Quaternion.identity;
            if(prevHatType == HatType.Propeller){
                // Dropped hats use these fixed scales, not the scaleSize values they had when
                // worn.
                child.localScale = new Vector3(.5f, .5f, .5f);}
            else{
                child.localScale = new Vector3(.005f, .005f, .005f);}

		}
    }
}
