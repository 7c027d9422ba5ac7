/*
 * Plays the player's footstep, suction, suck-in and spit-out sounds on one shared AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSounds : PlaySound {
	public List<AudioClip> FootstepClips;
	public List<AudioClip> SuctionOn;
	public List<AudioClip> SuctionOff;

	public AudioClip SuckInSound;
	public AudioClip SpitOutSound;

	public void playFootstepSound(float volume) {
		AudioClip clip;
		if (FootstepClips.Count > 0) {
			clip = FootstepClips [Random.Range (0, FootstepClips.Count)];

			source.clip = clip;
			source.pitch = Random.Range (0.9f, 1.1f);
			// The damped volume toward the player is multiplied by the caller's factor, so 0.5
			// halves it; Play replaces whatever clip the source was playing.
			source.volume = GetVolume (Managers.Instance.PlayerManager.Player) * volume;

			source.Play ();
		}
	}

	public void suckInSound() {
		source.PlayOneShot (SuckInSound);
	}

	public void spitOutSound() {
		source.PlayOneShot (SpitOutSound);
	}

	public void suction(int isOn) {
		List<AudioClip> suctionSounds = SuctionOff;
		// Only 1 selects the on clips; any other value selects the off clips.
		if(isOn == 1) {
			suctionSounds = SuctionOn;
		}

		AudioClip clip = suctionSounds [Random.Range (0, suctionSounds.Count)];

		source.PlayOneShot (clip, 0.1f);
	}

}
