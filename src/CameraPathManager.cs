/*
 * Runs the child CPC_CameraPath fly-throughs as coroutines, each timed from times, and clears
 * SceneCounter.cameraPanningRightNow when one ends. waitForPathEnd picks the path by
 * SceneCounter.currentItemIdx and stops early on Jump, while waitForPathEndTelescope always plays
 * entry 4 and then disables the main camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraPathManager : MonoBehaviour
{

    CPC_CameraPath[] cameraPaths;

    /// <summary>
    /// Durations passed to PlayPath, matched by index to cameraPaths, so at least five child paths
    /// are needed.
    /// </summary>
    float[] times = { 10, 15, 15, 15, 5 };

    void Start()
    {
        cameraPaths = GetComponentsInChildren<CPC_CameraPath>();
    }

    public IEnumerator waitForPathEnd()
    {
        int idx = SceneCounter.currentItemIdx;
        CPC_CameraPath currentPath = cameraPaths[idx];
        float time = times[idx];
        currentPath.PlayPath(time);
        while (currentPath.IsPlaying())
        {
            // A held Jump and a newly pressed Jump both skip the path.
            bool stop = (InputController.controlsManager.GetButtonDown(ControlsManager.ButtonType.Jump)
            || InputController.controlsManager.GetButton(ControlsManager.ButtonType.Jump));
            if (stop)
            {
                currentPath.StopPath();
                SceneCounter.cameraPanningRightNow = false;
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
        SceneCounter.cameraPanningRightNow = false;
    }

    public IEnumerator waitForPathEndTelescope()
    {
        CPC_CameraPath currentPath = cameraPaths[4];
        float time = times[4];
        currentPath.PlayPath(time);
        while (currentPath.IsPlaying())
        {
            yield return new WaitForEndOfFrame();
        }
        Camera.main.gameObject.SetActive(false);
        SceneCounter.cameraPanningRightNow = false;
    }

}
