/*
 * Pauses the game behind a game-over menu and offers a restart of the active scene or a return to
 * scene 0. Both loads first set Time.timeScale back to 1, because the pause set it to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverScript : MonoBehaviour {

    private float timeLeft;
    private bool fadeBackIn;
    public Canvas GameOverMenu;

    // Use this for initialization
    void Start()
    {

        Time.timeScale = 1f;
        GameOverMenu.enabled = false;
    }

    public void ShowGameOverMenu()
    {
        Managers.Instance.PlayerManager.Player.GetComponent<InputController>().DisableInput();
        Managers.Instance.PlayerManager.Player.GetComponent<InputController>().DisableCamera();
        GameOverMenu.enabled = true;
        // The first button under the menu's first child gets focus, so a controller can use the
        // menu without a mouse.
        GameOverMenu.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Button>().Select();
        Time.timeScale = 0f;
    }

    public void gameOver() {
        print("Game over! Restarting...");
        Time.timeScale = 1f;
        Scene scene = SceneManager.GetActiveScene();
        // The shared text line counter goes back one step before the scene reloads.
        SceneCounter.textLineCounter--;
        SceneManager.LoadScene(scene.buildIndex);
    }
    public void MainMenu() {
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }

}
