/*
 * While the camera is aiming, draws a laser from start along the player's forward direction,
 * ending at the first physics hit or after laserMaxLength. Outside aiming, the line renderer is
 * switched off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RayCaster : MonoBehaviour
{
    public LineRenderer laserLineRenderer;
    public float laserWidth = 0.1f;
    public float laserMaxLength = 5.0f;
    [SerializeField]
    public Transform start;
    [SerializeField]
    public Transform player;

    public CameraScriptOld cam;

    void Start()
    {
        Vector3[] initLaserPositions = new Vector3[] {
            Vector3.zero,
            Vector3.zero
        };
        laserLineRenderer.SetPositions(initLaserPositions);
        // Applies the same width to both the start and the end of the line.
        laserLineRenderer.SetWidth(laserWidth, laserWidth);
    }

    void Update()
    {
        // The laser is recomputed on every frame of aiming, so it tracks the player's facing.
        if (cam.camState == CameraScriptOld.CameraState.aiming){
            ShootLaserFromTargetPosition(start.position, player.forward, laserMaxLength);
            laserLineRenderer.enabled = true;
        }
        else
        {
            laserLineRenderer.enabled = false;
        }
    }

    void ShootLaserFromTargetPosition(Vector3 targetPosition, Vector3 direction, float length)

    {
        Ray ray = new Ray(targetPosition, direction);
        RaycastHit raycastHit;
        // The default end point is at full length; because player.forward is a unit vector, the
        // length is in world units.
        Vector3 endPosition = targetPosition + (length * direction);

        // A hit within range shortens the line to the contact point.
        if (Physics.Raycast(ray, out raycastHit, length))
        {
            endPosition = raycastHit.point;
        }

        laserLineRenderer.SetPosition(0, targetPosition);
        laserLineRenderer.SetPosition(1, endPosition);
    }
}
