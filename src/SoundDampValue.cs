/*
 * A factor from 0 to 1 that scales sound whose path hits this collider.
 */
using UnityEngine;

public class SoundDampValue : MonoBehaviour {

	[Range(0,1)]
	public float Value = 1.0f;

}
