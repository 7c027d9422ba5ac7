/*
 * Each frame, colours this object's mesh with the red material while its DetectPlayer component
 * reports detection, and with the white material otherwise.
 */
using UnityEngine;

public class EnemyReaction : MonoBehaviour
{
    DetectPlayer detectPlayer;

    public Material red;
    public Material white;

    private void Start()
    {
        // DetectPlayer must sit on the same object, because Update reads it every frame.
        detectPlayer = this.GetComponent<DetectPlayer>();
    }

    void Update()
    {
        if (detectPlayer.Detected())
        {
            reactToDetection();
        } else
        {
            calmDown();
        }
    }

    void reactToDetection()
    {
        this.GetComponent<MeshRenderer>().material = red;
    }

    void calmDown()
    {
        this.GetComponent<MeshRenderer>().material = white;
    }
}
