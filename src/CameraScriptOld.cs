/*
 * Orbit camera that circles a player transform from mouse input. Each frame it switches between
 * default and aiming mode on the right mouse button, places itself at the player plus the offset
 * stored last frame, and orbits the player horizontally from mouse X and vertically from mouse Y.
 * Pitch is held between 0 and 40 degrees. It then rebuilds the offset from the new direction and
 * the eased target distance, so updateTransform must run before the rotations and updateOffset
 * after them. Optional collision zoom pulls the camera in when a linecast toward the player hits
 * something, and then pauses mouse pitch for one second.
 */
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
public class CameraScriptOld : MonoBehaviour
{   
    /// <summary>
    /// When false, adjustToWalls returns at once, so obstacles never change distance or pitch.
    /// </summary>
    public bool collisionZoomEnabled;
    [SerializeField] public Transform player;
    [SerializeField] public Transform playerHead;
    /// <summary>
    /// Its magnitude is the base that every distance formula scales.
    /// </summary>
    [SerializeField] private Vector3 initialOffset;
    private Vector3 aimingOffset;
    private float aimGoalDistance = 1.4f;
    /// <summary>
    /// Written at the end of each frame by updateOffset and applied at the start of the next by
    /// updateTransform.
    /// </summary>
    private Vector3 currentOffset;
    /// <summary>
    /// Target orbit radius, moved at most 0.2 units per call, so zoom changes are gradual.
    /// </summary>
    private float distance;
    private CharacterController playerController;
    private float yaw = 0.0f; 
    private float pitch = 0.0f; 

    public float mouseSensitivityX;
    public float mouseSensitivityY;
    /// <summary>
    /// Pitch step for this frame in degrees, kept between frames so MoveTowards can limit how fast
    /// it changes.
    /// </summary>
    private float movementY = 0f;
    public float yMinLimit = -40f;
    public float yMaxLimit = 80f;

    private float rotDif = 0.0f;
    /// <summary>
    /// Degrees per frame for A/D reset turns; the S turn uses the faster constant below.
    /// </summary>
    private const float maxResetPerFrame = 3;
    private const float maxResetPerFrameS = 8;
    private bool resetCamera = false;
    private float resetGoalAbs;
    private float resetSoFar;
    private bool resetPositive;
    private KeyCode resetKey = KeyCode.None;
    
    public CameraState camState;
    public enum CameraState {defaultCamera, aiming}
    /// <summary>
    /// For lineCastPeriod seconds after a wall hit, rotateVertical skips mouse-driven pitch.
    /// </summary>
    private float lastLineCastTime = 0f;
    const float lineCastPeriod = 1f;
    // Use this for initialization
    void Start()
    {
        playerController = player.GetComponent<CharacterController>();
        
        currentOffset = initialOffset;
        
        distance = initialOffset.magnitude;
        camState = CameraState.defaultCamera;
        mouseY = player.eulerAngles.x;
        mouseX = player.eulerAngles.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Aiming mode is chosen before the rotations so that this frame's sensitivity and distance
        // goal match the button state.
        changeCameraState();
        updateTransform();

       
        rotateHorizontal();
        rotateVertical();
        updateOffset();
    }
    
    private float mouseX;
    private float mouseY;
    
    /// <summary>
    /// The loop handles angles more than one turn out, e.g. 900 becomes 540 and then 180. A plain
    /// wrap such as 270 to -90 is then clamped, giving -40 with the default limits.
    /// </summary>
    public float clampAngle(float angle, float min, float max)
	{
		do {
			if (angle < -180f) {
				angle += 360f;
            }
            if (angle > 180f) {
            	angle -= 360f;
            }
		} while(angle < -180f || angle > 180f);
		return Mathf.Clamp (angle, min, max);
	}
    
    private void changeCameraState()
    {
        
        // This overwrites the sensitivities, so inspector values last only until the first aim
        // press.
        if (Input.GetMouseButtonDown(1) && camState == CameraState.defaultCamera)
        {
            camState = CameraState.aiming;
            mouseSensitivityX = 70;
            mouseSensitivityY = 10;
        }
        else if (Input.GetMouseButtonUp(1) && camState == CameraState.aiming)
        {
            mouseSensitivityX = 300;
            mouseSensitivityY = 50;
            camState = CameraState.defaultCamera;
        }
        
        
    }
    private void rotateHorizontalCameraFollowPlayer() {
        if (resetCamera) {
            // Turns at most toSpeed degrees a frame toward resetGoalAbs, e.g. a goal of 10 at 3
            // per frame turns by 3, 3, 3 and then 1.
            float toSpeed = resetKey == KeyCode.S ? maxResetPerFrameS : maxResetPerFrame;            
            float left = resetGoalAbs - resetSoFar;
            float actuallyRotating = Mathf.Min(toSpeed, left);
            float actuallyRotatingVec = resetPositive ? actuallyRotating : -actuallyRotating;
            transform.RotateAround(player.transform.position, Vector3.up, actuallyRotatingVec);
            resetSoFar += actuallyRotating;
            if (toSpeed >= left)  {
                resetSoFar = 0f;
                // A held A or D key starts another 10-degree turn. An S turn ends after one pass.
                if(resetKey != KeyCode.S && (Input.GetKeyDown(resetKey) || Input.GetKey(resetKey))) {
                    resetCamera = true;
                } else {
                    Debug.LogWarning("Done resetting");
                    resetCamera = false;
                }
            }
            
        } else if (playerController.running()) {
            if (Input.GetKeyDown(KeyCode.S)) {
                resetCamera = true;
                resetSoFar = 0f;
                // Vector3.Angle is already unsigned, and the turn always goes in the positive
                // direction.
                resetGoalAbs = Mathf.Abs(Vector3.Angle(transform.forward, -player.transform.forward));
                resetPositive = true;
                resetKey = KeyCode.S;
            } else if (Input.GetKey(KeyCode.D)) {
                resetCamera = true;
                resetSoFar = 0f;
                resetGoalAbs = 10f;
                resetPositive = true;
                resetKey = KeyCode.D;
            } else if (Input.GetKey(KeyCode.A)) {
                resetCamera = true;
                resetSoFar = 0f;
                resetGoalAbs = 10f;
                resetPositive = false;
                resetKey = KeyCode.A;
            }

            // Mouse X still applies on top of any reset turn.
            transform.RotateAround(player.transform.position, Vector3.up, CrossPlatformInputManager.GetAxis("Mouse X") * Time.deltaTime* mouseSensitivityX);
        } else {
            transform.RotateAround(player.transform.position, Vector3.up, CrossPlatformInputManager.GetAxis("Mouse X") * Time.deltaTime* mouseSensitivityX);
        }
        
    }
    private void rotateHorizontal() {
        transform.RotateAround(player.transform.position, Vector3.up, CrossPlatformInputManager.GetAxis("Mouse X") * Time.deltaTime* mouseSensitivityX);
    }
    
    
    private bool adjustToWalls(float total, float movementY) {
        //don't collision zoom if not enabled
        if (!collisionZoomEnabled) {
            return false;
        }
        
        // Distance expected at this pitch, e.g. offset magnitude 3 and total 40 give 3*4*90/150 =
        // 7.2.
        float goalDistance = initialOffset.magnitude * 4 * (50 + total)/150f;
        Vector3 normalizedCameraToPlayer = (transform.position - player.transform.position).normalized;
        Vector3 collisionDetector = normalizedCameraToPlayer * goalDistance;
        Vector3 collisionDetectorPosition = (player.transform.position + collisionDetector);
        //line cast
        RaycastHit hit;
        // The cast runs from the far point toward the player. Hits whose root object has the same
        // name as the camera's parent are ignored.
        bool linecastRes = Physics.Linecast(collisionDetectorPosition, player.transform.position, out hit) && !hit.collider.transform.root.gameObject.name.Equals(transform.parent.gameObject.name);
        
        // hit.distance is measured from the far point, so this is the obstacle's distance from the
        // player, e.g. 7.2 - 2.2 = 5.
        float pullTowardsDistance = linecastRes ? goalDistance - hit.distance : 0;

        if (linecastRes) {
            Debug.LogWarning("Collided with: " + hit.collider.transform.root.gameObject.name);
            lastLineCastTime = Time.time;
            distance = Mathf.MoveTowards(distance, pullTowardsDistance, 0.2f);
            return true;
        }
        return false;
    }
    private void rotateVertical()
    {
        // On a wall hit, pitch is set straight to 40 degrees and mouse input is skipped this
        // frame.
        if (adjustToWalls(transform.rotation.eulerAngles.x + movementY, movementY)) {
            Vector3 cross = Vector3.Cross(transform.position - player.transform.position, Vector3.up);
            transform.RotateAround(player.transform.position, cross, 40 - transform.eulerAngles.x);
            return;
        }
        
        if (Time.time - lastLineCastTime < lineCastPeriod) {
            return;
        }
        movementY = Mathf.MoveTowards(movementY, CrossPlatformInputManager.GetAxisRaw("Mouse Y") * mouseSensitivityY * Time.deltaTime, 1f);
        float currentY = movementY + transform.rotation.eulerAngles.x;
        float removeY;
        // Wraps a step larger than half a turn into the signed range.
        if (movementY > 180f) {
            removeY =  movementY - 360f;
            movementY = removeY;
        } else if (movementY < -180f) {
            removeY = movementY + 360f;
            movementY = removeY;
        }
        // Keeps the result in the 0 to 40 degree range, e.g. pitch 35 with a step of 8 gives 43,
        // so the step is cut to 5.
        if (currentY > 40f) {
            movementY = (40 - transform.rotation.eulerAngles.x);
            currentY = movementY + transform.rotation.eulerAngles.x;
        } else if (currentY < 0) {
            movementY = (0 - transform.rotation.eulerAngles.x);
            currentY = movementY + transform.rotation.eulerAngles.x;
        }
        
        
        // The axis is perpendicular to both the view direction and up, so rotating about it
        // changes only pitch.
        Vector3 cross2 = Vector3.Cross(transform.position - player.transform.position, Vector3.up);
        transform.RotateAround(player.transform.position, cross2 , movementY);
        if (camState == CameraState.aiming) {
            distance = Mathf.MoveTowards(distance, aimGoalDistance , 0.2f);
            Debug.Log(distance);
        } else {
            // Distance grows with pitch, from 1.33 times the offset magnitude at 0 degrees to 2.4
            // times at 40.
            distance = Mathf.MoveTowards(distance, initialOffset.magnitude * 4 * (50 + currentY)/150f , 0.2f);    
        }
        
    }
    
    private void updateTransform() {
        // The player's movement carries the camera here, before any rotation is applied.
        transform.position = player.transform.position + currentOffset;
    }
    
    private void updateOffset() {
        // Keeps the direction after rotation and sets the length to the eased distance.
        currentOffset = (transform.position - player.transform.position).normalized * distance;
    }
    [ContextMenu("Set Current Offset")]
    void SetCurrentOffset() 
    {
        // Captures the camera's current placement relative to the player as the base offset.
        initialOffset =  transform.position - player.transform.position;
    }
    
    [ContextMenu("Set Current Aiming Offset")]
    void SetCurrentAimingOffset() 
    {
        aimingOffset =  transform.position - player.transform.position;
    }
}
