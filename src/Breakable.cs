/*
 * Swaps this object for a spawned BrokenPieces copy at the same pose once a collision's impulse
 * magnitude reaches Rigidity, then plays the break sound through its own AudioSource.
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
		// object.
		Destroy (gameObject);
		g.transform.SetPositionAndRotation (v, r);
		var tmpClip = audio.clip;
		audio.clip = sound;
		audio.Play ();
		audio.clip = tmpClip;
	}
}
