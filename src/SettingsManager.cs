using UnityEngine;
using UnityEngine.PostProcessing;
using UnityStandardAssets.ImageEffects;

public class SettingsManager : MonoBehaviour {
	// For postprocessing
	[HideInInspector]
	public PostProcessingProfile postProcessing;

	// For Camera Script
	[HideInInspector]
	public CameraImproved cameraScript;

	// Camera Settings
	[Range(2,10)]
	private float mouseSensitivityX;
	[Range(2,10)]
	private float mouseSensitivityY;
	private bool cameraInvertedX;
	private bool cameraInvertedY;
	private bool cameraAssist;

	// Graphics Settings
	private bool AA;
	private bool AO;
	private bool CG;
	private bool SSR;

	void Start () {
		Init ();
	}

	void Update () {
		SettingsSaveState settingsSaveState = SettingsSaveState.Instance;
		Debug.LogWarning (settingsSaveState.AA);
	}

	// Basic script initializations
	void Init () {
		postProcessing = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
		cameraScript = Camera.main.GetComponent<CameraImproved>();

		if (SceneCounter.sceneCounter <= 1) {
			setCameraDefaultSettings ();
			setGraphicsDefaultSettings ();
		} else {
			
		
		// Get settings values from SettingsSaveState
		mouseSensitivityX = SettingsSaveState.Instance.mouseSensitivityX;
		mouseSensitivityY = SettingsSaveState.Instance.mouseSensitivityY;
		cameraInvertedX = SettingsSaveState.Instance.cameraInvertedX;
		cameraInvertedY = SettingsSaveState.Instance.cameraInvertedY;
		cameraAssist = SettingsSaveState.Instance.cameraAssist;

		AA = SettingsSaveState.Instance.AA;
		AO = SettingsSaveState.Instance.AO;
		CG = SettingsSaveState.Instance.CG;
		SSR = SettingsSaveState.Instance.SSR;

		// Set the camera settings values
		setMouseSensitivityX(mouseSensitivityX);
		setMouseSensitivityY(mouseSensitivityY);
		setCameraInvertedX(cameraInvertedX);
		setCameraInvertedY(cameraInvertedY);
		setCameraAssist(cameraAssist);

		// Set the graphics settings values
		setAntiAliasing(AA);
		setAmbientOcclusion(AO);
		setColorGrading(CG);
		setScreenSpaceReflections(SSR);
		}
	}

	// SetDefaultCameraSettings
	public void setCameraDefaultSettings () {
		// initial values
		mouseSensitivityX = 5f;
		mouseSensitivityY = 5f;
		cameraInvertedX = false;
		cameraInvertedY = false;
		cameraAssist = false;

		// Apply camera settings
		setMouseSensitivityX(mouseSensitivityX);
		setMouseSensitivityY(mouseSensitivityY);
		setCameraInvertedX(cameraInvertedX);
		setCameraInvertedY(cameraInvertedY);
		setCameraAssist (cameraAssist);
	}

	// Camera Functions
	public void setMouseSensitivityX (float value) {
		if (cameraInvertedX)
			mouseSensitivityX = -value;
		else
			mouseSensitivityX = value;

		cameraScript.setMouseSensitivityX(value);

		// Set the mouse sensitivity in the save script
		SettingsSaveState.Instance.mouseSensitivityX = value;
	}

	public void setMouseSensitivityY (float value) {
		if (cameraInvertedY)
			mouseSensitivityY = -value;
		else
			mouseSensitivityY = value;
		
		cameraScript.setMouseSensitivityY(value);

		// Set the mouse sensitivity in the save script
		SettingsSaveState.Instance.mouseSensitivityY = value;
	}

	public void setCameraInvertedX (bool enabled) {
		cameraInvertedX = enabled;

		cameraScript.setCameraInvertedX(enabled);

		// Set the camera inversion in the save script
		SettingsSaveState.Instance.cameraInvertedX = enabled;
	}

	public void setCameraInvertedY (bool enabled) {
		cameraInvertedY = enabled;

		cameraScript.setCameraInvertedY(enabled);

		// Set the camera inversion in the save script
		SettingsSaveState.Instance.cameraInvertedY = enabled;
	}

	public void setCameraAssist (bool enabled) {
		cameraAssist = enabled;

		cameraScript.setCameraAssist(enabled);

		// Set the camera assist in the save script
		SettingsSaveState.Instance.cameraAssist = enabled;
	}

	// Grabbers for UI
	public float getMouseSensitivity () {
		return Mathf.Abs (mouseSensitivityX);
	}

	public bool getCameraInversion () {
		return cameraInvertedX;
	}

	public bool getCameraAssist () {
		return cameraAssist;
	}

	// Post Processing functions
	public void setGraphicsDefaultSettings () {
		// initial values
		AA = true;
		AO = true;
		CG = true;
		SSR = true;

		// Apply graphics settings
		setAntiAliasing(AA);
		setAmbientOcclusion(AO);
		setColorGrading(CG);
		setScreenSpaceReflections(SSR);
	}

	// Post Processing Functions
	public void setAntiAliasing (bool enabled) {
		AA = enabled;
		postProcessing.antialiasing.enabled = enabled;

		// Set the graphics setting in the save script
		SettingsSaveState.Instance.AA = enabled;
	}

	public void setAmbientOcclusion (bool enabled) {
		AO = enabled;
		postProcessing.ambientOcclusion.enabled = enabled;

		// Set the graphics setting in the save script
		SettingsSaveState.Instance.AO = enabled;
	}

	public void setColorGrading (bool enabled) {
		CG = enabled;
		postProcessing.colorGrading.enabled = enabled;

		// Set the graphics setting in the save script
		SettingsSaveState.Instance.CG = enabled;
	}

	public void setScreenSpaceReflections (bool enabled) {
		SSR = enabled;
		postProcessing.screenSpaceReflection.enabled = enabled;

		// Set the graphics setting in the save script
		SettingsSaveState.Instance.SSR = enabled;
	}

	// Grabbers for UI
	public bool getAA () {
		return AA;
	}

	public bool getAO () {
		return AO;
	}
		
	public bool getCG () {
		return CG;
	}

	public bool getSSR () {
		return SSR;
	}
}
