using UnityEngine;

public class SnakeDescription : MonoBehaviour {
	public GameObject infoText;
	public GameObject pressToContinueText;

	private GameObject player;

	private CapsuleCollider playerCollider;
	private GameObject dialogueCanvas;

	// Use this for initialization
	void Start () {
		Init ();
	}

	void Init () {
		if (player == null || playerCollider == null) {
			// The rest of the items are inaccessible until the
			// managers load.  This slows down the performance of
			// the script a little bit by checking after the managers load,
			// but that's acceptable since this never changes once loaded.
			if (Managers.Instance == null) {
				return;
			}
			player = Managers.Instance.PlayerManager.Player;
			if (player != null) {
				playerCollider = player.GetComponent<CapsuleCollider> ();
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (dialogueCanvas == null) {
			dialogueCanvas = GameObject.Find ("Dialogue Canvas");
		}

		bool showing_dialogue = dialogueCanvas != null && dialogueCanvas.activeInHierarchy;

		if (showing_dialogue || SceneCounter.inSnakeMouth) {
			if (infoText.activeSelf) {
				infoText.gameObject.SetActive (false);
			}
		}

		if(InputController.controlsManager.RecentDevice.Equals(ControlsManager.InputDevice.keyboard)) {
			infoText.GetComponent<TMPro.TextMeshProUGUI> ().text = "King Snake (Press <sprite=5> to talk)";
		}
		else
		{
			infoText.GetComponent<TMPro.TextMeshProUGUI> ().text = "King Snake (Press <sprite=12> to talk)";
		}

		if(SceneCounter.sceneCounter == 6) {
			if(InputController.controlsManager.RecentDevice.Equals(ControlsManager.InputDevice.keyboard)) {
				pressToContinueText.GetComponent<TMPro.TextMeshProUGUI> ().text = "Press <sprite=5> to give orders";
			}
			else
			{
				pressToContinueText.GetComponent<TMPro.TextMeshProUGUI> ().text = "Press <sprite=12> to give orders";
			}
		}

		else {
			if(InputController.controlsManager.RecentDevice.Equals(ControlsManager.InputDevice.keyboard)) {
				pressToContinueText.GetComponent<TMPro.TextMeshProUGUI> ().text = "Press <sprite=5> to continue";
			}
			else
			{
				pressToContinueText.GetComponent<TMPro.TextMeshProUGUI> ().text = "Press <sprite=12> to continue";
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		Init ();
		if (other == playerCollider) {
			infoText.gameObject.SetActive (true);
		}
	}

	void OnTriggerExit(Collider other) {
		Init ();
		if (other == playerCollider) {
			infoText.gameObject.SetActive (false);
		}
	}
}
