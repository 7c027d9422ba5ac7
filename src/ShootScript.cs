/*
 * Each Fire1 press spawns a copy of the venom object at the spawn point, sends it forward and
 * removes it one second later.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class ShootScript : MonoBehaviour {


	public GameObject venom;
	public Transform venomSpawn;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (CrossPlatformInputManager.GetButtonDown ("Fire1")) {
			Fire ();
		}
	}

	void Fire() {
		
		Vector3 spawnPos = new Vector3 (venomSpawn.position.x, venomSpawn.position.y, venomSpawn.position.z);

		GameObject venom_ = Instantiate (venom, spawnPos, venomSpawn.rotation);

		// The speed is 8 along the copy's forward axis, which comes from the spawn point's
		// rotation.
		venom_.GetComponent<Rigidbody> ().velocity = venom_.transform.forward * 8;

		Destroy (venom_,1);


	}
}
