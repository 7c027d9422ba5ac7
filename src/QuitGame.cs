/*
 * Quits the application while the Escape key is held.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{

    void Update()
    {
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }
    }
}
