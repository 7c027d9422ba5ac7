/*
 * When a spawned venom copy enters this object's trigger, the object is replaced by its destroyed
 * version at the same position.
 */
using UnityEngine;

public class VenomScript : MonoBehaviour {
	
	public GameObject venom;
	public GameObject destroyedVersion;

	private SphereCollider venomCollider;
	GameObject item;

	// Use this for initialization
	void Start () {
		venomCollider = venom.GetComponent<SphereCollider> ();
		item = this.gameObject;

	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnTriggerEnter (Collider other) {
		// The match is by name, so only instantiated copies of an object named Venom count.
		if (other.gameObject.name.Equals("Venom(Clone)")) {
			Melt ();
		}
	}

	void Melt () {
		destroyedVersion.transform.position = item.transform.position;
		destroyedVersion.SetActive (true);
		Destroy (item);
	}

}
