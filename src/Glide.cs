using UnityEngine;

public class Glide : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		

		if (Input.GetKeyDown("r"))
		GetComponent<Rigidbody>().drag = 4;

		if (Input.GetKeyUp("r"))
		GetComponent<Rigidbody>().drag = 0; //this sets the drag back to 0 once the R button is released.
	}
}
