/*
 * Turns player input into movement, gliding, diving, slow walking and buffered jumps on the
 * character component, and holds the character still while dialogue or the snake-mouth state is
 * active or the scene counter is 6. Update only handles jump presses, which it hands to a
 * coroutine that retries the jump for a few frames. FixedUpdate does the rest once per physics
 * step. It checks the global SceneCounter flags, then reads axes and buttons from the shared
 * static ControlsManager and sets the glide and dive flags. Finally it builds a camera-relative
 * move vector and passes it to the character's Move, then updates the camera script.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

// Input controller for playing character
public class InputController : MonoBehaviour
{
    enum CameraLookAt { PlayersBack, PlayersSide }


    /// <summary>
    /// Taken from Managers.Instance in Start; climbingMoveCalculation reads its currentSource
    /// transform, which must be set before that method is called.
    /// </summary>
    private ClimbingManager ClimbingManager;

    private CharacterController m_Character; // A reference to the character controller on the object
    private Transform m_Cam;                  // A reference to the main camera in the scenes transform
    /// <summary>
    /// Static, so every instance shares it; FixedUpdate rebuilds it each step from the camera's
    /// forward flattened onto the horizontal plane, and both camera-relative move calculations read
    /// it.
    /// </summary>
    private static Vector3 m_CamForward;             // The current forward direction of the camera
    /// <summary>
    /// Rebuilt on every input-enabled FixedUpdate before it is passed to the character's Move.
    /// </summary>
    private Vector3 m_Move;

    private CameraImproved camScript;

    /// <summary>
    /// Looked up lazily by name, and the lookup is retried while it is still null; while it is
    /// active in the hierarchy, movement is frozen.
    /// </summary>
    private GameObject dialogueCanvas;

    /// <summary>
    /// Transform of the MissionManager object, which the player is turned to face during dialogue.
    /// </summary>
    private Transform snake;

    /// <summary>
    /// Set to true when a buffered jump is cancelled because dialogue or the snake-mouth state took
    /// over.
    /// </summary>
    private bool prevDisabledInput = false;

    private float reenableDelay = 0.5f;
    private float reenabledInputStartTime = 0f;

    /// <summary>
    /// When false, Update reads no input and FixedUpdate holds the character still, but it can
    /// still drive the camera.
    /// </summary>
    private bool inputEnabled = true;
    /// <summary>
    /// Cleared only by DisableCamera; it gates the camera update while input is disabled.
    /// </summary>
    private bool cameraEnabled = true;

    /// <summary>
    /// These three are looked up by name only in Start, so they are set only if the scene counter
    /// was already 6 at that point.
    /// </summary>
    private GameObject snakeHeadCameraPos;
    private GameObject snakeHeadCameraPosTwo;
    private GameObject blockCameraPanel;

    /// <summary>
    /// Recreated in every Awake, so the most recently woken controller's instance is the one all
    /// callers share; it is static so that static climbingHVCalculation can read input without an
    /// instance.
    /// </summary>
    public static ControlsManager controlsManager;

    private void Awake()
    {
        inputEnabled = true;
        // Clears the global panning flag on wake, so a pan flag left over from earlier does not
        // block jumps and movement here.
        SceneCounter.cameraPanningRightNow = false;
        cameraEnabled = true;
        controlsManager = new ControlsManager();
        controlsManager.Init();
        prevDisabledInput = false;
    }

    public void EnableInput() { inputEnabled = true; }
    public void DisableInput() { inputEnabled = false; }
    public void DisableCamera() { cameraEnabled = false; }

    private void Start()
    {
        // get the transform of the main camera
        if (Camera.main != null)
        {
            m_Cam = Camera.main.transform;
            // The camera script comes from CameraImproved's static field, not from the main camera
            // object, and is initialised once here.
            camScript = CameraImproved.camScript;
            camScript.cameraInit();
        }
        else
        {
            // we use self-relative controls in this case, which probably isn't what the user wants, but hey, we warned them!
            Debug.LogWarning(
                "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.",
            gameObject);
            // we could skip this, then self-relative just works.
        }

        m_Character = GetComponent<CharacterController>();


        // When the scene counter is 5 the snake is never looked up; FixedUpdate also skips
        // dialogue handling in that scene.
        if (SceneCounter.sceneCounter != 5)
        {
            MissionManager snakeObj = FindObjectOfType<MissionManager>();
            if (snakeObj != null) { snake = snakeObj.transform; }
        }
        this.ClimbingManager = Managers.Instance.ClimbingManager;

        if (SceneCounter.sceneCounter == 6)
        {
            snakeHeadCameraPos = GameObject.Find("SnakeHeadCameraPos");
            snakeHeadCameraPosTwo = GameObject.Find("SnakeHeadCameraPosTwo");
            blockCameraPanel = GameObject.Find("BlockCameraPanel");
        }
    }

    private void Update()
    {
        // With input disabled, not even the recent input device is tracked.
        if (!inputEnabled) { return; }
        // Runs before the scene-6 and panning checks, so device tracking continues even when jumps
        // are ignored.
        controlsManager.updateRecentInputDevice();
        if (SceneCounter.sceneCounter == 6 || SceneCounter.cameraPanningRightNow) { return; }
        if (controlsManager.GetButtonDown(ControlsManager.ButtonType.Jump))
        {
            // A coroutine rather than a direct flag, so a press made a few frames before landing
            // still produces a jump.
            StartCoroutine(BufferedJump());
        }
    }


    private Vector3 glidingMoveCalculation(float h, float v)
    {
        // The forward input is clamped to between 0.4 and 1, so a glide always drifts forward: v =
        // -1 and v = 0 both become 0.4, while h passes through unchanged.
        v = Mathf.Clamp(v, 0.4f, 1);

        return v * m_CamForward + h * m_Cam.right;
    }

    /// <summary>
    /// Snaps each axis to -1, 0 or 1 with a dead zone of 0.0001, so climbing speed does not depend
    /// on how far the stick is pushed: h = 0.3 gives 1, and h = -0.00005 gives 0.
    /// </summary>
    public static Vector2 climbingHVCalculation()
    {
        float h = controlsManager.GetAxis(ControlsManager.ButtonType.Horizontal);
        float v = controlsManager.GetAxis(ControlsManager.ButtonType.Vertical);

        if (h > 0.0001f)
        {
            h = 1;
        }
        else if (h < -0.0001f)
        {
            h = -1;
        }
        else
        {
            h = 0;
        }


        if (v > 0.0001f)
        {
            v = 1;
        }
        else if (v < -0.0001f)
        {
            v = -1;
        }
        else
        {
            v = 0;
        }
        return new Vector2(h, v);

        
    }


    public Vector3 climbingMoveCalculation()
    {
        Vector2 hv = climbingHVCalculation();

        // Vertical input maps to the climb source's up axis and horizontal input to its negative
        // right axis, so hv = (1, 0) moves along -right.
        return hv.y * ClimbingManager.currentSource.transform.up + hv.x * -ClimbingManager.currentSource.transform.right;
    }

    /// <summary>
    /// Uses the raw analog axes, so partial stick input gives proportionally smaller movement,
    /// unlike climbing.
    /// </summary>
    private Vector3 defaultMoveCalculation(float h, float v)
    {
        return v * m_CamForward + h * m_Cam.right;
    }

    // Fixed update is called in sync with physics
    private void FixedUpdate()
    {
        // Nothing runs until Start has found the character component.
        if (m_Character == null) { return; }
        if (SceneCounter.sceneCounter == 6)
        {
            // Pauses all audio globally and stops the character on every physics step while the
            // scene counter is 6.
            AudioListener.pause = true;
            m_Character.m_ForwardAmount = 0;
            GetComponent<Animator>().SetFloat("Forward", 0f);
            m_Character.Move(Vector3.zero, false, false);
            if (SceneCounter.snakeSpitting)
            {
                if (SceneCounter.endingGame)
                {
                    // In the ending, the camera is detached and handed to the camera script's
                    // end-dialogue transform; otherwise it is pinned to the snake-head anchor with
                    // zero local offset and rolled 180 degrees about its z axis.
                    Camera.main.transform.parent = null;
                    camScript.toEndDialogueTransform(snakeHeadCameraPosTwo.transform);
                }
                else
                {
                    Camera.main.transform.parent = snakeHeadCameraPos.transform;
                    Camera.main.transform.localPosition = Vector3.zero;
                    Camera.main.transform.localRotation = Quaternion.Euler(0, 0, 180.0f);
                }
                // With a 0.02 s fixed step, t is 0.4, so each step closes 40% of the remaining gap
                // to transparent black, fading the blocking panel out exponentially.
                blockCameraPanel.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(blockCameraPanel.GetComponent<UnityEngine.UI.Image>().color, new Color(0, 0, 0, 0), Time.fixedDeltaTime * 20f);
            }
        }
        else
        {
            // Input disabled: the character is frozen, but the camera keeps following unless it
            // has been disabled or a pan is in progress.
            if (!inputEnabled)
            {
                m_Character.m_ForwardAmount = 0;
                GetComponent<Animator>().SetFloat("Forward", 0f);
                m_Character.Move(Vector3.zero, false, false);
                if (cameraEnabled && !SceneCounter.cameraPanningRightNow)
                {
                    camScript.cameraUpdate();
                }
                return;
            }
            // GameObject.Find only returns active objects, so the canvas is picked up the first
            // time it is active, and the lookup is repeated each step until then.
            if (dialogueCanvas == null) { dialogueCanvas = GameObject.Find("Dialogue Canvas"); }
            if (SceneCounter.sceneCounter != 5)
            {
                // While dialogue shows or the player is in the snake's mouth, the character is
                // stopped and turned toward the snake.
                bool dialogueShowing = dialogueCanvas != null && dialogueCanvas.activeInHierarchy;
                if (dialogueShowing || SceneCounter.inSnakeMouth)
                {
                    m_Character.m_ForwardAmount = 0;
                    GetComponent<Animator>().SetFloat("Forward", 0f);
                    m_Character.Move(Vector3.zero, false, false);
                    if (!SceneCounter.cameraPanningRightNow && snake != null)
                    {
                        camScript.toDialogueTransform();
                        // Uses the player's own height as the look target, so LookAt only turns
                        // the player around the vertical axis.
                        Vector3 wherePlayerShouldLook = new Vector3(snake.position.x, transform.position.y, snake.position.z);
                        transform.LookAt(wherePlayerShouldLook);
                    }
                    return;
                }
            }
            else if (dialogueCanvas != null) { dialogueCanvas.SetActive(false); }

            // read inputs
            float h = controlsManager.GetAxis(ControlsManager.ButtonType.Horizontal);
            // Axes are read fresh every physics step; the button states come from ControlsManager.
            float v = controlsManager.GetAxis(ControlsManager.ButtonType.Vertical); //num from -1 to 1
            bool tryInteract = controlsManager.GetButtonDown(ControlsManager.ButtonType.Interact);

            bool tryClimbDown = controlsManager.GetButtonDown(ControlsManager.ButtonType.Climb);

            // Holding Jump requests a glide; the Walk button doubles as dive while gliding and as
            // slow walk otherwise.
            bool tryGlide = controlsManager.GetButton(ControlsManager.ButtonType.Jump);
            bool tryDive = controlsManager.GetButton(ControlsManager.ButtonType.Walk);


            // try diving
            bool isheldDown = tryDive;
            // A glide starts only when the character can glide and is not already gliding,
            // pushing, rolling or climbing a wall; the glide variables are reset on entry.
            if (tryGlide && m_Character.m_canglide && !m_Character.m_gliding && !m_Character.m_pushing && !m_Character.m_rolling && !m_Character.m_climbingWall)
            {
                m_Character.m_gliding = true;

                m_Character.resetGlidingVariables();
            }
            else if (!tryGlide)
            {
                // Releasing Jump ends the glide at once, and the glide variables are reset on
                // every step that Jump stays released.
                m_Character.m_gliding = false;
                m_Character.resetGlidingVariables();
            }

            // Diving is possible only during a glide and only while Walk is held; any other case
            // clears it.
            if (m_Character.m_gliding)
            {
                if (isheldDown)
                {
                    m_Character.m_diving = true;
                }
                else
                {
                    m_Character.m_diving = false;
                }
            }
            else // !m_Character.m_gliding
            {
                m_Character.m_diving = false;
            }



            // calculate move direction to pass to character
            if (m_Cam != null)
            {
                // calculate camera relative direction to move:
                m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;

                // Gliding uses the forward-clamped move; everything else uses the plain
                // camera-relative move.
                if (m_Character.m_gliding)
                {
                    m_Move = glidingMoveCalculation(h, v);
                }
                else
                {
                    m_Move = defaultMoveCalculation(h, v);
                }



            }
            else
            {
                // we use world-relative directions in the case of no main camera
                m_Move = v * Vector3.forward + h * Vector3.right;
            }

            // try walking not too quickly
            bool tryWalk = (tryDive || m_Character.inOoze) && !m_Character.jumping() && !m_Character.m_gliding && !m_Character.m_pushing && !m_Character.m_rolling;

            // Walking applies when Walk is held or the character is in ooze, but not while it is
            // jumping, gliding, pushing or rolling.
            if (tryWalk)
            {
                // Halves the move vector, so full forward input of 1 becomes 0.5.
                m_Move *= 0.5f;
            }

            // During a camera pan, neither the character nor the camera is updated on this step.
            if (!SceneCounter.cameraPanningRightNow)
            {
                // walk the walk: Pass the information to our character control component
                m_Character.Move(m_Move, false, false);
                // The camera updates after Move in the same step, so it follows the position that
                // step produced.
                camScript.cameraUpdate();
            }
        }
    }

    /// <summary>
    /// Polls for up to 10 frames, waiting until the end of each frame, and requests a jump on the
    /// first frame the character is grounded, not already jumping and not in ooze. For example, a
    /// press made three frames before landing jumps on the landing frame. After 10 failed frames
    /// the press is dropped.
    /// </summary>
    private IEnumerator BufferedJump()
    {
        int count = 0;
        int limit = 10;

        while (count < limit)
        {
            // A camera pan cancels the buffered jump outright.
            if (SceneCounter.cameraPanningRightNow)
            {
                yield break;
            }
            // Same dialogue and snake-mouth freeze as in FixedUpdate, but it also cancels the jump
            // and records prevDisabledInput.
            if (SceneCounter.sceneCounter != 5)
            {
                if (dialogueCanvas == null) { dialogueCanvas = GameObject.Find("Dialogue Canvas"); }
                bool dialogueShowing = dialogueCanvas != null && dialogueCanvas.activeInHierarchy;
                if (dialogueShowing || SceneCounter.inSnakeMouth)
                {
                    m_Character.m_ForwardAmount = 0;
                    GetComponent<Animator>().SetFloat("Forward", 0f);
                    m_Character.Move(Vector3.zero, false, false);
                    if (!SceneCounter.cameraPanningRightNow)
                    {
                        camScript.toDialogueTransform();
                    }
                    prevDisabledInput = true;
                    yield break;
                }
            }
            // Sets the jump flag once and stops, so one press never requests more than one jump.
            if (m_Character.m_grounded && !m_Character.m_jump && !m_Character.jumping() && !m_Character.inOoze)
            {

                m_Character.m_jump = true;
                yield break;
            }
            count++;
            // Each retry counts one frame toward the limit of 10.
            yield return new WaitForEndOfFrame();

        }
    }
}
