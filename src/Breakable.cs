/*
 * Swaps this object for a spawned BrokenPieces copy at the same pose once a collision's impulse
 * magnitude reaches Rigidity, then plays the break sound at its spot, at its AudioSource's volume.
 */
using UnityEngine;


public class Breakable : MonoBehaviour
{
	public GameObject BrokenPieces;//what object to spawn in place of this one
	public AudioClip sound;
	Rigidbody rigid;
	AudioSource audio;
	public float Rigidity = 100f;
	// Use this for initialization
	void Start ()
	{
		rigid = GetComponent<Rigidbody> ();
		audio = GetComponent<AudioSource> ();
	}

	void OnCollisionEnter (Collision collision)
	{
		//check with how much force it hit something
		if (collision.impulse.magnitude >= Rigidity) {
			breakObject ();
		}
	}

	void breakObject ()
	{
		GameObject g = Instantiate (BrokenPieces);
		Vector3 v = gameObject.transform.position;
		Quaternion r = gameObject.transform.rotation;
		// Destroy takes effect at the end of the frame, so the lines below still run on this
		// object; its AudioSource goes with it, so the sound plays on an object of its own.
		Destroy (gameObject);
		g.transform.SetPositionAndRotation (v, r);
		AudioSource.PlayClipAtPoint (sound, v, audio.volume);
	}
}
