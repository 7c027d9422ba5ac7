/*
 * Plays the snake's talking lines at double pitch and its going-in and coming-out sounds at normal
 * pitch, all on one AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakeSounds : PlaySound {

	public List<AudioClip>  EnergeticClips;
	public List<AudioClip>  AverageClips;
	public List<AudioClip>  SadClips;

	public AudioClip GoingIn;
	public AudioClip ComingOut;

	public void talkSound(int energyLevel) {
		source.pitch = 2;
		AudioClip clip;
		// Energy 2 picks an average clip and 1 picks a sad clip; any other value, such as 0 or 3,
		// picks an energetic clip.
		switch (energyLevel) {
		case (2):
			clip = AverageClips [Random.Range (0, AverageClips.Count)];
			break;
		case (1):
			clip = SadClips [Random.Range (0, SadClips.Count)];
			break;
		default:
			clip = EnergeticClips [Random.Range (0, EnergeticClips.Count)];
			break;
		}

		source.Stop ();
		source.PlayOneShot (clip);
	}

	public void stopTalking() {
		source.Stop ();
	}

	public void inSound () {
		source.pitch = 1;
		source.PlayOneShot (GoingIn);
	}

	public void outSound () {
		source.pitch = 1;
		source.PlayOneShot (ComingOut);
	}
}
