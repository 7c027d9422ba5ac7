/*
 * Moves a roomba by alternating between two phases. It turns toward a goal heading, then drives
 * forward until it has been stuck against an obstacle long enough, then picks a new heading 90 to
 * 180 degrees further on. RoombaReactions switches the whole loop on and off through canMove.
 */
using UnityEngine;

public class RoombaAIMove : MonoBehaviour
{
    enum RoombaState
    {
        Rotating,
        Moving
    };

    private RoombaState roombaState;

    /// <summary>
    /// The first goal from Start is an absolute world yaw; later goals are relative to the current
    /// rotation.
    /// </summary>
    private Quaternion goalRotation;
    private float lerpT;
    private const float lerpIncrement = 0.5f;
    private const float moveSpeed = 2f;

    /// <summary>
    /// Set every frame by RoombaReactions: true while calm or suspicious, false while aggressive.
    /// </summary>
    public bool canMove = false;

    private Transform rotationCenter;

    private RoombaReactions.RoombaType roombaType;
    
    private int count;

    private RoombaReactions roombaReactions;

    // Use this for initialization
    void Start()
    {
        float randomAngle = Random.Range(10f, 180f);
        goalRotation = Quaternion.Euler(0, randomAngle, 0);

        lerpT = 0;

        roombaState = RoombaState.Rotating;

        roombaReactions = GetComponent<RoombaReactions>();
        roombaType = roombaReactions.roombaType;
        rotationCenter = roombaReactions.rotationCenter;
    }

    // Update is called once per frame
    void Update()
    {
        if (!canMove) { return; }
        if (roombaState == RoombaState.Rotating)
        {
            // The rotation eases toward the goal by deltaTime × 0.5 of the remaining gap each
            // frame, while lerpT climbs independently at 0.5 per second.
            transform.rotation = Quaternion.Lerp(transform.rotation, goalRotation, Time.deltaTime * lerpIncrement);
            lerpT = Mathf.MoveTowards(lerpT, 1, lerpIncrement * Time.deltaTime);
            // The switch to Moving depends only on lerpT, so the turn phase lasts about 2 seconds
            // whether or not the rotation has reached the goal.
            if (Mathf.Approximately(lerpT, 1))
            {
                roombaState = RoombaState.Moving;
            }

        }
        else // roombaState == RoombaState.Moving
        {
            transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
        }
    }


    // if we get stuck, stay for a while on the current object and then rotate 90+ degrees so hopefully we don't get stuck
    private void OnTriggerStay(Collider other)
    {
        // Overlaps with itself, the floor, pickupables (matched by name) and ooze (matched by tag)
        // do not count as being stuck.
        if (other.gameObject.Equals(this.gameObject) || other.name.Equals("Floor") || other.name.Equals("pickupable") || other.gameObject.tag.Equals("Ooze")) { return; }
        if (roombaState == RoombaState.Moving)
        {
            // Counts stay callbacks while moving, one per overlapping collider per physics step,
            // so touching several obstacles fills the count faster.
            count++;
            if (count > 50)
            {
                // After more than 50 counted callbacks, a new turn of 90 to 180 degrees is chosen.
                float randomAngle = Random.Range(90f, 180f);

                if (roombaType == RoombaReactions.RoombaType.Normal)
                {
                    // Normal roombas turn about their own vertical axis.
                    goalRotation = transform.rotation * Quaternion.Euler(0, randomAngle, 0);
                }
                else // RoombaType.Creepy
                {
                    // the rotation RotateAround would give, worked out without spawning a copy of the roomba
                    goalRotation = Quaternion.AngleAxis(randomAngle, transform.up) * transform.rotation;
                }

                // Restarting lerpT gives the new turn its own 2-second phase.
                lerpT = 0;
                count = 0;
                roombaState = RoombaState.Rotating;
            }
        }
    }
}
