/*
 * Turns a requested move into Rigidbody velocity and animator parameters each time Move is called.
 * It casts the ground ray, then returns early when the body is kinematic or a climb is running or
 * requested, and otherwise turns, walks, jumps, glides or dives. Climbs run through the
 * ClimbingManager: startClimb asks it to begin and switches gravity off, updateClimb carries Teddy
 * toward its goalNode and asks it for the next point from climbing input, and endClimb restores
 * gravity and blocks regrabbing for a moment. Update separately flags m_eaten eatTime seconds
 * after m_rolling turns on, and Ooze triggers are counted so that overlapping volumes keep inOoze
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Teddy's controller: moves him through his Rigidbody from the move InputController hands it
// each fixed step, and handles the ground check, jumping, gliding, diving, eating and climbing.
public class CharacterController : MonoBehaviour
{
    // Points of Teddy's body the enemies' sight rays aim at (set in the scene)
    public List<WeightedDetectionTarget> detectionTargets;

    /// <summary>
    /// Length of the flat input, 0 to 1 after capping; running() counts anything above 0.5 as
    /// running.
    /// </summary>
    [HideInInspector] public float m_ForwardAmount;
    [HideInInspector] public bool m_grounded;
    /// <summary>
    /// Latched jump request. Move clears it only on the path that reaches the jump step, so a press
    /// made while kinematic, climbing or starting a climb stays set until a later walking call.
    /// </summary>
    [HideInInspector] public bool m_jump;
    [HideInInspector] public bool m_canglide;
    [HideInInspector] public bool m_gliding;
    /// <summary>
    /// Set from outside; here both flags are only cleared, by startClimb. Diving overrides gliding
    /// in Move when both are set.
    /// </summary>
    [HideInInspector] public bool m_diving;
    [HideInInspector] public bool m_pushing;
    [HideInInspector] public bool m_rolling;
    /// <summary>
    /// True while climbing is still false means a pending request that updateClimb tries to start;
    /// false while climbing ends the climb on the next Move.
    /// </summary>
    [HideInInspector] public bool m_climbingWall;
    [HideInInspector] public bool inOoze;
    [HideInInspector] public bool canEat;
    [HideInInspector] public bool m_eaten;
    [HideInInspector] public GameObject pushObject;
    [HideInInspector] public CapsuleCollider m_Capsule;

    [SerializeField] private float moveSpeed = 4f;
    [SerializeField] private float turnSpeed = 15f;
    [SerializeField] private float jumpSpeed = 6f;
    [SerializeField] private float glideFallSpeed = 1.5f;
    [SerializeField] private float diveFallSpeed = 8f;
    [SerializeField] private float diveSpeedMultiplier = 1.5f;
    [SerializeField] private float climbSpeed = 3f;
    [SerializeField] private float eatTime = 0.5f;

    private const float groundCheckStart = 0.1f;
    private const float groundCheckDistance = 0.2f;
    private const float wallCheckDistance = 1f;
    /// <summary>
    /// Number of Move calls in which a pending request retries startClimb before it is dropped.
    /// </summary>
    private const int climbStartAttempts = 15;
    /// <summary>
    /// Seconds after endClimb during which walking into a wall starts no new climb.
    /// </summary>
    private const float regrabDelay = 0.5f;

    private Rigidbody m_Rigidbody;
    private Animator m_Animator;
    private InputController inputController;
    private ClimbingManager climbingManager;

    /// <summary>
    /// True from take-off until Move sees him grounded and no longer rising; jumping() reports it.
    /// </summary>
    private bool isJumping;
    /// <summary>
    /// Limits the Glide trigger to once until resetGlidingVariables is called; landing does not
    /// clear it.
    /// </summary>
    private bool glideStarted;
    /// <summary>
    /// m_rolling as it was at the previous Update, used to catch the moment it turns on.
    /// </summary>
    private bool wasRolling;
    /// <summary>
    /// The climb actually under way, as against m_climbingWall, which may be only the request.
    /// </summary>
    private bool climbing;
    private int climbStartTries;
    private float nextClimbTime;
    /// <summary>
    /// Number of Ooze triggers currently overlapped, so leaving one of two keeps inOoze true.
    /// </summary>
    private int oozeCount;

    void Awake()
    {
        // Move uses the Rigidbody without a check, so it must exist; every Animator use is
        // null-checked, so the Animator may be absent.
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animator = GetComponent<Animator>();
        m_Capsule = GetComponent<CapsuleCollider>();
        // Used only in updateClimb, to read the climbing direction.
        inputController = GetComponent<InputController>();
    }

    void Update()
    {
        // eatable sets m_rolling when Teddy eats its item and waits for m_eaten
        if (m_rolling && !wasRolling)
        {
            // Only the off-to-on edge starts the coroutine. If m_rolling drops and comes back
            // within eatTime, a second coroutine runs alongside the first.
            m_eaten = false;
            StartCoroutine(eat());
        }
        else if (!m_rolling)
        {
            // Clearing it whenever rolling is off means m_eaten can read true only while rolling
            // is still on.
            m_eaten = false;
        }
        wasRolling = m_rolling;
    }

    private IEnumerator eat()
    {
        if (m_Animator != null) { m_Animator.SetTrigger("Eat"); }
        yield return new WaitForSeconds(eatTime);
        // If rolling stopped during the wait, nothing is flagged.
        if (m_rolling) { m_eaten = true; }
    }

    public void Move(Vector3 move, bool crouch, bool jump)
    {
        // A false argument does not cancel a pending request.
        if (jump) { m_jump = true; }

        checkGround();
        // Follows the ray result; a jump made later in this call clears it again.
        m_canglide = !m_grounded;

        // Held by an adult: no movement of his own
        if (m_Rigidbody.isKinematic)
        {
            // Velocity is left to the body; only the animator's forward value drops to zero.
            setForward(0f);
            return;
        }

        // A running climb whose flag has been cleared ends here, and the same call goes on to
        // walk. Otherwise a running or requested climb takes the whole call.
        if (climbing || m_climbingWall)
        {
            if (climbing && !m_climbingWall)
            {
                // WallScript or ClimbingManager (bottom reached) ended the climb
                endClimb();
            }
            else
            {
                updateClimb();
                return;
            }
        }

        // Caps the length at 1 but keeps smaller tilts: (1, 0, 1) becomes about (0.71, 0, 0.71),
        // while (0.3, 0, 0) stays as it is and walks at 0.3 of the speed.
        if (move.magnitude > 1f) { move.Normalize(); }
        // Vertical input is dropped after the cap, so it can only shorten the flat move.
        Vector3 flatMove = new Vector3(move.x, 0f, move.z);

        // A climb started from this walk replaces the rest of the call.
        if (tryClimbAhead(flatMove)) { return; }

        // turn toward the move
        if (flatMove.sqrMagnitude > 0.0001f)
        {
            Quaternion goal = Quaternion.LookRotation(flatMove);
            // Each call covers turnSpeed × deltaTime of the remaining angle, e.g. 15 × 0.02 = 0.3,
            // so the turn eases in rather than snapping.
            transform.rotation = Quaternion.Slerp(transform.rotation, goal, turnSpeed * Time.deltaTime);
        }
        setForward(flatMove.magnitude);

        float speed = moveSpeed;
        // Pushing halves the walk, from 4 to 2 with the defaults; a dive multiplies the result
        // again.
        if (m_pushing) { speed *= 0.5f; }

        // Starting from the current velocity keeps the vertical speed that gravity has built up;
        // only x and z are replaced below.
        Vector3 velocity = m_Rigidbody.velocity;

        // The ray can still hit the ground just after take-off, so landing also needs the body to
        // have stopped rising; the 0.01 margin absorbs tiny upward leftovers.
        if (isJumping && m_grounded && velocity.y <= 0.01f)
        {
            isJumping = false;
        }

        if (m_jump)
        {
            // Only a grounded press jumps. m_grounded is cleared at once, so the airborne branch
            // and OnGround below treat this call as airborne.
            if (m_grounded)
            {
                velocity.y = jumpSpeed;
                isJumping = true;
                m_grounded = false;
                m_canglide = false;
            }
            // A press made in the air is dropped, not kept for landing.
            m_jump = false;
        }

        if (m_gliding && !glideStarted && !m_grounded)
        {
            glideStarted = true;
            if (m_Animator != null) { m_Animator.SetTrigger("Glide"); }
        }
        if (!m_grounded)
        {
            if (m_diving)
            {
                // A dive replaces vertical speed with a fixed fall and speeds up the walk: 4 × 1.5
                // = 6 with the defaults, or 3 while pushing.
                velocity.y = -diveFallSpeed;
                speed *= diveSpeedMultiplier;
            }
            else if (m_gliding && velocity.y < -glideFallSpeed)
            {
                // Gliding only caps the fall: -5 becomes -1.5, while rising or a slower fall such
                // as -1 is left alone.
                velocity.y = -glideFallSpeed;
            }
        }

        // Horizontal speed is set outright on each call, so no momentum carries over and zero
        // input stops him at once.
        velocity.x = flatMove.x * speed;
        velocity.z = flatMove.z * speed;
        m_Rigidbody.velocity = velocity;

        if (m_Animator != null)
        {
            m_Animator.SetBool("OnGround", m_grounded);
            m_Animator.SetBool("Gliding", m_gliding && !m_grounded);
        }
    }

    // A short ray down from just above his feet (it starts inside his own capsule, which is skipped)
    private void checkGround()
    {
        RaycastHit hit;
        // The ray runs from 0.1 above the pivot to 0.1 below it; the hit data is not used.
        m_grounded = Physics.Raycast(transform.position + Vector3.up * groundCheckStart, Vector3.down, out hit, groundCheckDistance);
    }

    private void setForward(float amount)
    {
        m_ForwardAmount = amount;
        if (m_Animator != null) { m_Animator.SetFloat("Forward", m_ForwardAmount); }
    }

    public bool jumping()
    {
        return isJumping;
    }

    public bool running()
    {
        return m_grounded && m_ForwardAmount > 0.5f;
    }

    // The next glide starts afresh
    public void resetGlidingVariables()
    {
        glideStarted = false;
    }

    // Turns Teddy to face the given direction over a few frames
    public IEnumerator lerpToFaceWall(Vector3 direction)
    {
        // A zero direction has no rotation to face, so the coroutine ends at once.
        if (direction.sqrMagnitude < 0.0001f) { yield break; }
        Quaternion start = transform.rotation;
        Quaternion goal = Quaternion.LookRotation(direction);
        // Counted in frames, not time: ten yields, each a tenth of the way from the captured
        // start, so the tenth step lands exactly on the goal.
        const int frames = 10;
        for (int i = 1; i <= frames; i++)
        {
            transform.rotation = Quaternion.Slerp(start, goal, (float)i / frames);
            yield return null;
        }
    }

    // Walking into a wall that holds climbing sources starts a climb
    private bool tryClimbAhead(Vector3 flatMove)
    {
        // No input, or still inside the regrab delay after a climb ended.
        if (flatMove.sqrMagnitude < 0.0001f || Time.time < nextClimbTime) { return false; }
        RaycastHit hit;
        // The ray starts half a unit up and reaches one unit along the move direction.
        if (!Physics.Raycast(transform.position + Vector3.up * 0.5f, flatMove.normalized, out hit, wallCheckDistance))
        {
            return false;
        }
        // The hit object or one of its children must hold a ClimbingSource; which source the climb
        // uses is left to the manager.
        if (hit.collider.gameObject.GetComponentInChildren<ClimbingSource>() == null) { return false; }
        return startClimb();
    }

    private bool startClimb()
    {
        // Fetched on first need, and fetched again on each call while it is still missing.
        if (climbingManager == null) { climbingManager = Managers.Instance.ClimbingManager; }
        // If the manager refuses, Teddy's state is left untouched.
        if (climbingManager == null || !climbingManager.startClimbing()) { return false; }

        climbing = true;
        climbStartTries = 0;
        m_climbingWall = true;
        // With gravity off and velocity zeroed he hangs in place; any jump, glide or dive is
        // cancelled.
        m_Rigidbody.useGravity = false;
        m_Rigidbody.velocity = Vector3.zero;
        isJumping = false;
        m_gliding = false;
        m_diving = false;
        setForward(0f);
        // Travelling makes the first updateClimb carry him to the manager's goalNode before any
        // climbing input is read.
        climbingManager.travelState = ClimbingManager.ClimbTravelState.Travelling;
        if (climbingManager.currentSource != null)
        {
            StartCoroutine(lerpToFaceWall(climbingManager.currentSource.climbingDirection));
        }
        if (m_Animator != null) { m_Animator.SetBool("Climbing", true); }
        return true;
    }

    private void updateClimb()
    {
        // Zeroed on every climbing call, because gravity is off and position is set directly.
        m_Rigidbody.velocity = Vector3.zero;

        if (!climbing)
        {
            // WallScript set m_climbingWall: start from the wall ahead, retrying while he turns to it
            if (startClimb()) { return; }
            // Counts failed starts. With climbStartAttempts at 15, the request lapses on the
            // fifteenth failure and gravity comes back.
            climbStartTries++;
            if (climbStartTries >= climbStartAttempts)
            {
                climbStartTries = 0;
                m_climbingWall = false;
                m_Rigidbody.useGravity = true;
            }
            return;
        }

        // Jump lets go
        if (InputController.controlsManager.GetButtonDown(ControlsManager.ButtonType.Jump))
        {
            endClimb();
            return;
        }

        if (climbingManager.travelState == ClimbingManager.ClimbTravelState.Travelling)
        {
            Vector3 goal = climbingManager.goalNode;
            // Moves climbSpeed × deltaTime per call, 3 × 0.02 = 0.06 units, through the transform
            // rather than the Rigidbody; input is ignored until he arrives.
            transform.position = Vector3.MoveTowards(transform.position, goal, climbSpeed * Time.deltaTime);
            // Arrival means within 0.001 units (1e-6 squared), which MoveTowards reaches exactly
            // on its last step.
            if ((transform.position - goal).sqrMagnitude < 0.000001f)
            {
                climbingManager.travelState = ClimbingManager.ClimbTravelState.Reached;
            }
            return;
        }

        Vector3 direction = inputController.climbingMoveCalculation();
        if (direction.sqrMagnitude > 0.0001f)
        {
            // When the manager accepts a next point, travel toward goalNode starts again.
            if (climbingManager.goToNextPoint(transform.position, direction))
            {
                climbingManager.travelState = ClimbingManager.ClimbTravelState.Travelling;
            }
            // at the bottom, pressing down makes the manager clear m_climbingWall
            if (!m_climbingWall) { endClimb(); }
        }
    }

    private void endClimb()
    {
        climbing = false;
        climbStartTries = 0;
        m_climbingWall = false;
        m_Rigidbody.useGravity = true;
        // Blocks tryClimbAhead for regrabDelay seconds, so he does not grab the wall he has just
        // left.
        nextClimbTime = Time.time + regrabDelay;
        if (climbingManager != null)
        {
            climbingManager.travelState = ClimbingManager.ClimbTravelState.Reached;
        }
        if (m_Animator != null) { m_Animator.SetBool("Climbing", false); }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ooze"))
        {
            // Each entry counts, so nested or overlapping volumes add up.
            oozeCount++;
            inOoze = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Ooze"))
        {
            // Clamped at zero, so an exit without a matching entry cannot make the count negative.
            oozeCount = Mathf.Max(0, oozeCount - 1);
            inOoze = oozeCount > 0;
        }
    }
}
