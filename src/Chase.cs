/*
 * Each frame, faces and approaches player while it is within 10 units and inside a 30° cone ahead,
 * setting the isIdle, isWalking and isAttacking Animator bools; outside that it idles.
 */
using UnityEngine;

public class Chase : MonoBehaviour {
	public Transform player;

	private Animator anim;


	// Use this for initialization
	void Start () {
		anim = gameObject.GetComponent<Animator> ();

	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 direction = player.position - this.transform.position;
        float angle = Vector3.Angle (direction, this.transform.forward); 


		if (Vector3.Distance (player.position, this.transform.position) < 10 && angle < 30) {
			// Height is dropped so the enemy only yaws and walk-or-attack uses flat distance: a
			// player 4 ahead and 2 up attacks at a flat 4 units.
			direction.y = 0; 

			this.transform.rotation = Quaternion.Slerp (this.transform.rotation, Quaternion.LookRotation(direction), 0.1f);

			anim.SetBool ("isIdle", false);

			if (direction.magnitude > 5) {
				this.transform.Translate (0, 0, 0.05f);
				anim.SetBool ("isWalking", true);
				anim.SetBool ("isAttacking", false);
			} else {
				anim.SetBool ("isAttacking", true);
				anim.SetBool ("isWalking", false);
			}


				
		} else {
			anim.SetBool ("isIdle", true);
			anim.SetBool ("isAttacking", false);
			anim.SetBool ("isWalking", false);
		}
	}
}
