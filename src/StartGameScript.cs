/*
 * Loads the scene at build index 1 in place of the current scene.
 */
using UnityEngine;

public class StartGameScript : MonoBehaviour {

	public void StartGame () { 
		UnityEngine.SceneManagement.SceneManager.LoadScene (1);
	}

}
