/*
 * Shows one of two door objects, open or closed, and stores the choice in SceneCounter.doorOpen,
 * so that Awake restores the same door state when the scene loads again.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour {

    public GameObject openDoor;
    public GameObject closedDoor;
    // Use this for initialization
    void Awake () {  
        if (SceneCounter.doorOpen) {
            OpenDoor();
        }
        else {
            CloseDoor();
        }
	}

    public void OpenDoor() {
        SceneCounter.doorOpen = true;
        openDoor.SetActive(true);
        closedDoor.SetActive(false);
    }

    public void CloseDoor() {
        SceneCounter.doorOpen = false;
        openDoor.SetActive(false);
        closedDoor.SetActive(true);
    }

}
