/*
 * At start, this keeps the input module whose submit button suits this platform. It checks the
 * StandaloneInputModule components on this object and turns off the first one bound to the other
 * platform's jump button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputModuleControllerType : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Only the Windows player and the Windows editor count as Windows; every other platform,
        // macOS included, takes the else branch.
        bool isWindows = Application.platform.Equals(RuntimePlatform.WindowsPlayer) || Application.platform.Equals(RuntimePlatform.WindowsEditor);

        StandaloneInputModule[] inputs = GetComponents<StandaloneInputModule>();
        
        Debug.Log("length of inputmod " + inputs.Length);
        Debug.Log("windows? " + isWindows);
        if(isWindows) {
            // Checks run in index order and stop at the first match, so one module at most is
            // disabled and the others stay enabled.
            if (inputs[0].submitButton.Equals("JumpMac"))
            {
                inputs[0].enabled = false; 
            }
            else if (inputs[1].submitButton.Equals("JumpMac"))
            {
                inputs[1].enabled = false; 
            }
            else if (inputs[2].submitButton.Equals("JumpMac"))
            {
                inputs[2].enabled = false;
            }
        }
        else {
            // This is the same ordered check for non-Windows platforms, which turns off the module
            // bound to the Windows jump button.
            if (inputs[0].submitButton.Equals("JumpWin"))
            {
                inputs[0].enabled = false;
            }
            else if (inputs[1].submitButton.Equals("JumpWin"))
            {
                inputs[1].enabled = false;
            }
            else if (inputs[2].submitButton.Equals("JumpWin"))
            {
                inputs[2].enabled = false;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
