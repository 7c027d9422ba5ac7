/*
 * Runs the pause menu's settings panel. Once the SettingsManager has its camera script, it finds
 * each control under the panel and loads the current values into it. Opening the panel turns off
 * the pause buttons and puts focus on the slider. Closing it, by a call or by the Back button,
 * turns those buttons back on and moves focus to the settings button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;
using UnityStandardAssets.ImageEffects;

public class SettingsUIScript : MonoBehaviour {
	// Views
	public GameObject settingsPanel;

	// Settings manager
	SettingsManager settingsMananger;

	// PoPoSettings
	Slider sensitivitySlider;
	Toggle inversionToggle;
	Toggle cameraAssistToggle;
	Toggle AAToggle;
	Toggle AOToggle;
	Toggle CGToggle;
	Toggle SSRToggle;

	GameObject PausePanel;

	void Start () {
		settingsMananger = Managers.Instance.SettingsManager;
		settingsPanel.SetActive (false);
		StartCoroutine (waitForSettingsManager ());
	}

	IEnumerator waitForSettingsManager () {
		// SettingsManager sets cameraScript in its own Start, so checking at the end of each frame
		// keeps settings from being read before they are applied.
		while (settingsMananger.cameraScript == null) {
			yield return new WaitForEndOfFrame ();
		}	
		Init ();
	}

	void Init () {
		// Controls are found by fixed child names under Options, so renaming one in the hierarchy
		// breaks this lookup.
		sensitivitySlider = settingsPanel.transform.FindChild("Options").FindChild("SensitivitySlider").gameObject.GetComponent<Slider>();
		// The slider shows the absolute X sensitivity, so an inverted value of -5 shows as 5.
		sensitivitySlider.value = settingsMananger.getMouseSensitivity ();

		inversionToggle = settingsPanel.transform.FindChild("Options").FindChild("ToggleCameraInverted").gameObject.GetComponent<Toggle>();
		inversionToggle.isOn = settingsMananger.getCameraInversion ();

		cameraAssistToggle = settingsPanel.transform.FindChild("Options").FindChild("ToggleCameraAssist").gameObject.GetComponent<Toggle>();
		cameraAssistToggle.isOn = settingsMananger.getCameraAssist ();

		// set anti-aliasing toggle with result from getAA ()
		AAToggle = settingsPanel.transform.FindChild("Options").FindChild("ToggleAntiAliasing").gameObject.GetComponent<Toggle>();
		AAToggle.isOn = settingsMananger.getAA ();

		// set ambient occlusion toggle with result from getAO ()
		AOToggle = settingsPanel.transform.FindChild("Options").FindChild("ToggleAmbientOcclusion").gameObject.GetComponent<Toggle>();
		AOToggle.isOn = settingsMananger.getAO ();

		// set color grading toggle with result from getCG ()
		CGToggle = settingsPanel.transform.FindChild("Options").FindChild("ToggleColorGrading").gameObject.GetComponent<Toggle>();
		CGToggle.isOn = settingsMananger.getCG ();

		// Set screen space reflections toggle with result from getSSR ()
		SSRToggle = settingsPanel.transform.FindChild("Options").FindChild("ToggleScreenSpaceReflections").gameObject.GetComponent<Toggle>();
		SSRToggle.isOn = settingsMananger.getSSR ();

		// The panel's parent is used as the pause panel whose buttons are turned off while
		// settings are open.
		PausePanel = settingsPanel.transform.parent.gameObject;
	}

	void Update () {
		bool back = InputController.controlsManager.GetButtonDown(ControlsManager.ButtonType.Back);

		// Back closes the panel only while it is visible, and does nothing otherwise.
		if(back && settingsPanel.activeSelf) {
			closeSettingsPanel ();
		}
	}

	// Menu Functions
	public void showSettingsPanel () {
		settingsPanel.SetActive (true);
		// This needs Init to have run first; selecting the slider gives controller navigation a
		// starting point.
		sensitivitySlider.Select ();
		// disable pause buttons	
		PausePanel.transform.Find("PauseButtonPanel").Find("Pause Button Canvas").gameObject.GetComponent<CanvasGroup>().interactable = false;
	}

	public void closeSettingsPanel () {
		settingsPanel.SetActive (false);
		// re-enable pause buttons
		PausePanel.transform.Find("PauseButtonPanel").Find("Pause Button Canvas").gameObject.GetComponent<CanvasGroup>().interactable = true;
		PausePanel.transform.Find("PauseButtonPanel").Find("Pause Button Canvas").Find("PauseSettingsButton").GetComponent<Button>().Select ();
	}
}
