/*
 * Keeps the camera on an orbit around the player. Each cameraUpdate turns yaw and pitch by the
 * look input, and placeCamera then sets the camera orbitRadius behind a focus point along that
 * rotation. cameraInit must run once the player exists, and cameraUpdate calls it itself while
 * player is still null. The dialogue and ending methods overwrite position and rotation directly,
 * and the next cameraUpdate restores the orbit.
 */
using UnityEngine;

// The main camera: orbits Teddy by the look input, and takes the dialogue and ending views.
public class CameraImproved : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if several instances exist, the last one to wake is kept.
    /// </summary>
    public static CameraImproved camScript;

    [SerializeField] private float distance = 4f;           // behind Teddy
    [SerializeField] private float height = 2f;             // above Teddy's middle
    [SerializeField] private float focusHeight = 0.5f;      // the point looked at, above his feet
    [SerializeField] private float minPitch = -20f;
    [SerializeField] private float maxPitch = 60f;
    [SerializeField] private float degreesPerSecond = 30f;  // per unit of sensitivity at full look input
    [SerializeField] private float assistSpeed = 2f;

    private float mouseSensitivityX = 5f;
    private float mouseSensitivityY = 5f;
    private bool cameraInvertedX;
    private bool cameraInvertedY;
    private bool cameraAssist;

    private Transform player;
    private float yaw;
    private float pitch;
    private float orbitRadius;

    void Awake()
    {
        camScript = this;
    }

    public void cameraInit()
    {
        player = Managers.Instance.PlayerManager.Player.transform;
        // With distance 4 and height 2, the radius is sqrt(20), about 4.47, and the starting pitch
        // is atan2(2, 4), about 26.6 degrees, which reproduces the 4-back, 2-up offset.
        orbitRadius = Mathf.Sqrt(distance * distance + height * height);
        yaw = player.eulerAngles.y;
        pitch = Mathf.Atan2(height, distance) * Mathf.Rad2Deg;
        placeCamera();
    }

    public void cameraUpdate()
    {
        if (player == null) { cameraInit(); }

        ControlsManager controls = InputController.controlsManager;
        float lookX = controls.GetAxis(ControlsManager.ButtonType.LookHorizontal);
        float lookY = controls.GetAxis(ControlsManager.ButtonType.LookVertical);

        // At 60 fps this is 0.5 degrees, so full look input with sensitivity 5 turns 2.5 degrees
        // per frame.
        float step = degreesPerSecond * Time.deltaTime;
        yaw += lookX * mouseSensitivityX * step * (cameraInvertedX ? -1f : 1f);
        // Subtracting makes positive vertical input lower the Euler pitch, which tilts the view up
        // and drops the camera along the orbit.
        pitch -= lookY * mouseSensitivityY * step * (cameraInvertedY ? -1f : 1f);
        pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

        // Camera assist: while Teddy moves and the look input is idle, ease in behind him
        bool moving = controls.GetAxis(ControlsManager.ButtonType.Horizontal) != 0f
            || controls.GetAxis(ControlsManager.ButtonType.Vertical) != 0f;
        // The 0.01 dead zone keeps slight stick drift from blocking the assist.
        bool looking = Mathf.Abs(lookX) > 0.01f || Mathf.Abs(lookY) > 0.01f;
        if (cameraAssist && moving && !looking)
        {
            // LerpAngle goes the short way around, so a yaw of 350 moves toward 10 through 0.
            yaw = Mathf.LerpAngle(yaw, player.eulerAngles.y, assistSpeed * Time.deltaTime);
        }

        placeCamera();
    }

    private void placeCamera()
    {
        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
        Vector3 focus = player.position + Vector3.up * focusHeight;
        // Rotating a backward offset by the view rotation keeps the focus point centered in view.
        transform.position = focus + rotation * new Vector3(0f, 0f, -orbitRadius);
        transform.rotation = rotation;
    }

    public void toDialogueTransform()
    {
        transform.position = SceneCounter.dialoguePosition;
        transform.rotation = SceneCounter.dialogueRotation;
    }

    public void toEndDialogueTransform(Transform target)
    {
        transform.position = target.position;
        transform.rotation = target.rotation;
    }

    public void setMouseSensitivityX(float value) { mouseSensitivityX = value; }
    public void setMouseSensitivityY(float value) { mouseSensitivityY = value; }
    public void setCameraInvertedX(bool enabled) { cameraInvertedX = enabled; }
    public void setCameraInvertedY(bool enabled) { cameraInvertedY = enabled; }
    public void setCameraAssist(bool enabled) { cameraAssist = enabled; }
}
