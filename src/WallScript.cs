/*
 * Lets the player climb this wall. Entering its trigger shows a prompt, and an Interact press
 * turns climbing on or off in the player's controller. Starting a climb turns the player to face
 * opposite the trigger's forward direction, turns off gravity and updates the prompt. Stopping a
 * climb turns gravity back on.
 */
using UnityEngine;
using UnityEngine.UI;



public class WallScript : MonoBehaviour {

	[SerializeField] public GameObject player;
	[SerializeField] public Text textObj;

	private CapsuleCollider playerCollider;

	public enum Proximity {
		inside,
		outside
	}

	private Proximity playerProximity;

	public bool m_climbingWallChangeDirection;
	private bool wallSwtich;

	// Use this for initialization
	void Start () {
		// The field first holds the object that carries PlayerManager and is then replaced by its
		// Player, so it must be assigned in the Inspector.
		player = player.GetComponent<PlayerManager> ().Player;
		playerCollider = player.GetComponent<CapsuleCollider> ();
		playerProximity = Proximity.outside;
		wallSwtich = false;
		m_climbingWallChangeDirection = false;
	}

	void Update () {
		print (m_climbingWallChangeDirection);
		if (playerProximity == Proximity.inside) {
			// A climb starts on Interact when the player is not already climbing, or whenever the
			// change-direction flag is set, even with no input.
			if ((UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Interact") && player.GetComponent<CharacterController> ().m_climbingWall == false) || m_climbingWallChangeDirection == true) {
				print ("rotatiom:" + this.transform.parent.transform.rotation.eulerAngles.y);
				Vector3 wallDirection = this.transform.forward * -1;
				StartCoroutine(player.GetComponent<CharacterController> ().lerpToFaceWall (wallDirection)); // Rotates the player to face the wall
				player.GetComponent<Rigidbody> ().useGravity = false; // disable gravity for climbing

				player.GetComponent<CharacterController> ().m_climbingWall = true;
				textObj.text = "Press WASD to move, or E to stop climbing";
				// The flag is cleared after one use, so the climb start runs once per request.
				if (m_climbingWallChangeDirection == true) {
					wallSwtich = false;
					m_climbingWallChangeDirection = false;
				}
			} else if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Interact") && player.GetComponent<CharacterController> ().m_climbingWall == true) {
				// This runs only when the start condition failed, so one Interact press cannot
				// both start and stop a climb in the same frame.
				player.GetComponent<Rigidbody> ().useGravity = true; // enable gravity again to avoid weird movement
				player.GetComponent<CharacterController> ().m_climbingWall = false;
				this.textObj.gameObject.SetActive (true);
				textObj.text = "Press E to start climbing";
			}
		}

	}

	void OnTriggerEnter(Collider other){
		
		if (other == playerCollider) {
			playerProximity = Proximity.inside;
			textObj.text = "Press E to start climbing";
			textObj.gameObject.SetActive (true);
		} 
	}

	void OnTriggerExit(Collider other){
		if (other == playerCollider) {
			textObj.gameObject.SetActive (false);
			playerProximity = Proximity.outside;
		}
	}
}
