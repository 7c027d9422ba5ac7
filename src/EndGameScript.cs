/*
 * When the player enters this trigger, it starts the telescope camera path coroutine and remembers
 * the visit. Once SceneCounter.cameraPanningRightNow is false again, Update loads build index 6.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGameScript : MonoBehaviour
{
    private bool gotToTelescope;
    private GameObject player;
    private bool loadingScene;

    // Use this for initialization
    void Start()
    {
        loadingScene = false;
        gotToTelescope = false;
        player = Managers.Instance.PlayerManager.Player;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.Equals(player))
        {
            // Set before the coroutine starts so that Update, which loads the next scene once this
            // flag is false, waits for the panning to finish.
            SceneCounter.cameraPanningRightNow = true;
            StartCoroutine(Managers.Instance.CameraPathManager.waitForPathEndTelescope());
            gotToTelescope = true;
        }
    }

    void Update()
    {
        if (!loadingScene)
        {
            if (gotToTelescope && !SceneCounter.cameraPanningRightNow)
            {
                // loadingScene stops Update from calling LoadScene again on later frames.
                loadingScene = true;
                SceneCounter.sceneCounter = 6;
                SceneManager.LoadScene(6);
            }
        }
    }
}
