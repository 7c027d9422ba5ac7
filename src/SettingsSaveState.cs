/*
 * Keeps the camera and graphics settings across scene loads in one shared instance;
 * SettingsManager writes each change here and reads the values back in later scenes. The first
 * instance to wake survives scene loads, and later copies destroy their own object.
 */
using UnityEngine;

public class SettingsSaveState : MonoBehaviour {
	public static SettingsSaveState Instance;

	// Camera Settings
	[Range(2,10)]
	[HideInInspector]
	public float mouseSensitivityX;
	[Range(2,10)]
	[HideInInspector]
	public float mouseSensitivityY;

	[HideInInspector]
	public bool cameraInvertedX;
	[HideInInspector]
	public bool cameraInvertedY;
	[HideInInspector]
	public bool cameraAssist;

	// Graphics Settings
	[HideInInspector]
	public bool AA;
	[HideInInspector]
	public bool AO;
	[HideInInspector]
	public bool CG;
	[HideInInspector]
	public bool SSR;

	void Awake () {
		// Make the script persist during scene load
		if (Instance == null) {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		} else if (Instance != this)
			Destroy(gameObject);
	}
}
