/*
 * Opens and closes a controls panel and moves UI selection into it and back out. The Back input
 * closes an open panel, and closing returns selection to firstSelectOnClose so menu navigation
 * continues.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlsScript : MonoBehaviour
{
    public GameObject ControlPanel;
    public Button firstSelectOnClose;
    Button exit;
    
    // Start is called before the first frame update
    void Start()
    {
        ControlPanel.SetActive(false);
        // The first Button in the panel's hierarchy becomes the exit button that is selected when
        // the panel opens; the panel is hidden by now, so inactive ones are searched too.
        exit = ControlPanel.GetComponentsInChildren<Button>(true)[0];
    }

    // Update is called once per frame
    void Update()
    {
        bool backButtonDown = InputController.controlsManager.GetButtonDown(ControlsManager.ButtonType.Back);
        // need to close the panel myself because this doesn't work with selectable objects
        if (backButtonDown && ControlPanel.activeSelf) {
            closeControlsPanel();
        }
    }

    public void showControlsPanel() {
        exit.Select();
        ControlPanel.SetActive(true);
    }

    public void closeControlsPanel() {
        ControlPanel.SetActive(false);
        // Without a selected control after closing, controller navigation would have nothing to
        // move from.
        firstSelectOnClose.Select();
    }
}
