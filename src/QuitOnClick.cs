/*
 * Quits the application when Quit is called, for example from a UI button.
 */
using UnityEngine;

public class QuitOnClick : MonoBehaviour
{

    public void Quit()
    {
        Application.Quit();
    }
}
