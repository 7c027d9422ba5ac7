using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Play sound should be added to any object that can produce a sound.
/// 
/// In order to play a sound, simply call base.source.PlayOneShot() or
/// base.source.Play() to transmit the sound through the speakers.  Make sure
/// each sound class has a public volume value so that a designer can easily
/// change the volume in the Unity editor.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class PlaySound : MonoBehaviour {

	protected AudioSource source;

	public bool AlertsAI = false;
	public List<Agent.Type> AIThatCanHear;

	[Range(0,1)]
	public float BaseVolume = 1.0f;

	[Range (0, 10)]
	public float BaseVolumeForAIToHear = 1.0f;

	void Start () {
		source = GetComponent<AudioSource> ();
	}

	protected void AlertAI() {
		if (AIThatCanHear.Count > 0) {
			foreach (Agent.Type to_alert in AIThatCanHear) {
				foreach (GameObject agent in Managers.Instance.AIManager.getAIGameObjectOfType(to_alert)) {
					GetVolume (agent);
				}
			}
		} else {
			foreach (GameObject agent in Managers.Instance.AIManager.objects) {
				GetVolume (agent);
			}
		}
	}

	protected AudioClip GetRandomClip(List<AudioClip> clips) {
		if (clips.Count > 0) {
			return clips [Random.Range (0, clips.Count)];
		}
		return null;
	}

	/// <summary>
	/// Given a receiver, calculate the volume of the sound heard.
	/// 
	/// The base volume of the object is multiplied by any SoundDampValue
	/// components it hits along the way.  This allows us to build walls
	/// easily to dampen sound.
	/// </summary>
	/// <param name="receiver">The receiver object.</param>
	protected float GetVolume(GameObject receiver) {
		Agent ag = receiver.GetComponent<Agent> ();

		RaycastHit[] hits = Physics.RaycastAll (transform.position, (receiver.transform.position - transform.position), Vector3.Distance (receiver.transform.position, transform.position));

		float VolumeToPass = BaseVolume;
		if (AlertsAI && ag != null) {
			VolumeToPass = BaseVolumeForAIToHear;
		}

		if (hits.GetLength (0) > 0) {
			foreach (RaycastHit hit in hits) {
				SoundDampValue df = hit.collider.gameObject.GetComponent<SoundDampValue> ();
				if (df) {
					VolumeToPass *= df.Value;
				}
			}
		}

		if (AlertsAI && ag) {
			ag.AlertAgent (base.gameObject, VolumeToPass * (5 / Vector3.Distance(receiver.transform.position, transform.position)));
		}

		return VolumeToPass;
	}

}
