/*
 * Plays impact sounds from physics contacts, optionally alerting AI first, with the volume damped
 * toward the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImpactSound : PlaySound {
	public List<AudioClip> SoundsForCollision;
	public List<AudioClip> SoundsForFallOver;
    public bool PrintVelocityForTest;
	public float CollisionVelocityTheshold;
	public float FalloverVelocityTheshold;

	/// <summary>
	/// Either sound sets this and nothing clears it, so the fall-over sound plays at most once and
	/// never after a collision sound.
	/// </summary>
	bool played = false;

	void OnCollisionEnter(Collision hit) {
        if (PrintVelocityForTest)
        {
            Debug.Log("Collision Velocity for " + gameObject.name + ": " + GetComponent<Rigidbody>().velocity.magnitude);
        }
		// A zero threshold or an empty clip list turns this sound off; otherwise the rigidbody's
		// speed must reach the threshold, so a speed of 3.0 passes a threshold of 2.5.
		if (SoundsForCollision.Count > 0 && CollisionVelocityTheshold != 0) {
			if(GetComponent<Rigidbody>().velocity.magnitude >= CollisionVelocityTheshold) {

				if(AlertsAI) {
					AlertAI ();
				}
				played = true;
				source.PlayOneShot(GetRandomClip(SoundsForCollision),GetVolume(Managers.Instance.PlayerManager.Player));
			}
		}
	}

	void OnCollisionStay (Collision Hit) {
        if (PrintVelocityForTest)
        {
            Debug.Log("FallOver Velocity for " + gameObject.name + ": " + GetComponent<Rigidbody>().velocity.magnitude);
        }
		if (SoundsForFallOver.Count > 0 && FalloverVelocityTheshold != 0) {
			if (!played && GetComponent<Rigidbody> ().velocity.magnitude >= FalloverVelocityTheshold) {

				if(AlertsAI) {
					AlertAI ();
				}
				played = true;
				source.PlayOneShot (GetRandomClip (SoundsForFallOver),GetVolume(Managers.Instance.PlayerManager.Player));
			}
		}
	}

}
