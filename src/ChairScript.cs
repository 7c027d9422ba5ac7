/*
 * Tips the parent chair when bearCollider enters this trigger by dropping the parent Rigidbody's
 * mass to 1 and pushing up and forward at forcePos, and restores mass 50 when it leaves.
 */
using UnityEngine;

public class ChairScript : MonoBehaviour {

	public CapsuleCollider bearCollider;
	public ChairState chairState;
	/// <summary>
	/// World-space point where the push is applied; it does not follow the chair.
	/// </summary>
	private Vector3 forcePos = new Vector3 (-68.4514f, 4.98f, -18.18f);

	public enum ChairState{
		leaning,
		notLeaning
	}
	// Use this for initialization
	void Start () {

		chairState = ChairState.notLeaning;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider other){
		print (other.name);
		if (other == bearCollider) {
			print ("NICE");
			transform.parent.GetComponent<Rigidbody> ().mass = 1;
			transform.parent.GetComponent<Rigidbody> ().AddForceAtPosition (new Vector3 (0f, 5f, 5f) , forcePos);
		}
	}

	void OnTriggerExit(Collider other){
		print (other.name);
		if (other == bearCollider) {
			transform.parent.GetComponent<Rigidbody> ().mass = 50;

		}
	}
}
