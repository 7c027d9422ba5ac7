/*
 * Polls the Pause button every frame and toggles between paused and running, ignoring it before
 * the controls exist or while the game-over menu is shown. Pausing stops time, shows the canvas,
 * switches off the player's input and selects the resume button; resuming undoes all of this
 * except the selection.
 */
using UnityEngine;
using UnityEngine.UI;

// The pause menu: the Pause input opens it (time stopped, Teddy's input off) and closes it again.
public class PauseGameScript : MonoBehaviour
{
    public Canvas PauseMenu;
    public Button resumeButton;

    private bool paused;

    void Start()
    {
        paused = false;
        PauseMenu.enabled = false;
    }

    void Update()
    {
        if (InputController.controlsManager == null) { return; }
        if (!InputController.controlsManager.GetButtonDown(ControlsManager.ButtonType.Pause)) { return; }

        // The game-over menu has the screen
        GameOverScript gameOver = Managers.Instance.GameManager;
        if (gameOver != null && gameOver.GameOverMenu.enabled) { return; }

        if (paused)
        {
            ResumeGame();
        }
        else
        {
            PauseGame();
        }
    }

    public void PauseGame()
    {
        paused = true;
        PauseMenu.enabled = true;
        // Update still runs at a time scale of zero, so the Pause button can close the menu again.
        Time.timeScale = 0f;
        InputController input = playerInput();
        if (input != null) { input.DisableInput(); }
        if (resumeButton != null) { resumeButton.Select(); }
    }

    public void ResumeGame()
    {
        paused = false;
        PauseMenu.enabled = false;
        Time.timeScale = 1f;
        InputController input = playerInput();
        if (input != null) { input.EnableInput(); }
    }

    private InputController playerInput()
    {
        GameObject player = Managers.Instance.PlayerManager.Player;
        return player != null ? player.GetComponent<InputController>() : null;
    }
}
