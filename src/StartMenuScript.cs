/*
 * Shows the start menu after a delay, then switches between the main, credits and settings views,
 * selecting a button for controller navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StartMenuScript : MonoBehaviour {

	// Views
	public GameObject MainPanel;
	public GameObject teamIcon;
	public GameObject CreditPanel;
	public GameObject logo;

	public Button startButton;
	public Button exitCredits;

	/// <summary>
	/// The number of seconds before the main panel appears; it is counted down in place each frame.
	/// </summary>
	public float waitUntil;

	bool wait;

	void Start () {
		MainPanel.SetActive (false);
		teamIcon.SetActive (false);
		CreditPanel.SetActive (false);

		wait = true;
		startButton.Select ();
		startButton.OnSelect (null);
	}

	void Update () {
		if (wait) checkWait ();
	}

	void checkWait() {
		waitUntil -= Time.deltaTime;
		// With waitUntil set to 2, about two seconds of frames pass before the panels appear and
		// the countdown stops.
		if (waitUntil < 0) {
			MainPanel.SetActive (true);
			teamIcon.SetActive (true);
			wait = false;
		}
	}

	// Credits Functions
	public void showCredits() {
		CreditPanel.SetActive (true);
		exitCredits.Select ();
	}

	public void showMain() {
		CreditPanel.SetActive (false);
		teamIcon.SetActive (true);
		logo.SetActive (true);
		MainPanel.SetActive (true);
		startButton.Select ();
	}

	public void showSettings() {
		CreditPanel.SetActive (false);
		teamIcon.SetActive (false);
		logo.SetActive (false);
		MainPanel.SetActive (false);
	}
}
