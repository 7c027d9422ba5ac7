/*
 * Plays a random footstep clip at a slightly varied pitch, with its volume damped along the line
 * from this object to the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentSounds : PlaySound {

	public List<AudioClip> FootstepSounds;

	public void playFootstepSound() {
		AudioClip clip;

		clip = FootstepSounds [Random.Range (0, FootstepSounds.Count)];

		source.clip = clip;
		source.pitch = Random.Range (0.9f, 1.1f);
		source.volume = GetVolume (Managers.Instance.PlayerManager.Player);

		source.Play ();

	}
}
