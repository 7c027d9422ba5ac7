/*
 * Drives a roomba's alert behaviour. Each frame it re-reads DetectPlayer to choose Calm,
 * Suspicious or Aggressive, and Aggressive latches once it is reached. Calm and Suspicious play
 * the moving sound and let RoombaAIMove drive, showing grey with the safe light or red with the
 * danger light. Aggressive stops movement, plays the alert sound, alternates materials every
 * flashTime seconds, spins, and sends an alert to the AI manager on every frame. Normal roombas
 * use a MeshRenderer and two lights; Creepy roombas use a SkinnedMeshRenderer and orbit
 * rotationCenter.
 */
using UnityEngine;

public class RoombaReactions : MonoBehaviour
{
    // type of roomba
    public enum RoombaType
    {
        Normal,
        Creepy
    };

    public enum RoombaState
    {
        Calm,
        Suspicious,
        Aggressive
    };

    /// <summary>
    /// The object whose renderer is recoloured: a MeshRenderer for Normal roombas, a
    /// SkinnedMeshRenderer for Creepy ones.
    /// </summary>
    public GameObject detector;
    public Material Grey;
    public Material Red;
    public Light dangerLight;
    public Light safeLight;
    /// <summary>
    /// The point a Creepy roomba spins around when aggressive; RoombaAIMove also reads it.
    /// </summary>
    public Transform rotationCenter;

    // bit for detecting player
    private DetectPlayer detectPlayer;


    // acting on detector bit
    private RoombaAIMove roombaAIMove;
    private RoombaSound sound;

    // amount of time to flash between materials when in alert state
    public float flashTime;

    // speed to spin (just for alert mode)
    public float spinSpeed;

    // last time we swapped between alert and normal
    private float lastSwitchTime;

    // starting state
    public RoombaReactions.RoombaState state = RoombaReactions.RoombaState.Calm;

    // which roomba are we
    public RoombaReactions.RoombaType roombaType = RoombaReactions.RoombaType.Normal;

    // Use this for initialization
    void Start()
    {
        // These checks only log an error; Start carries on afterwards.
        if (detector == null) { Debug.LogError("detector object not set!"); }
        if (Grey == null) { Debug.LogError("Grey object not set!"); }
        if (Red == null) { Debug.LogError("Red object not set!"); }
        // The lights are needed only by Normal roombas and the rotation center only by Creepy
        // ones, so each type checks just its own.
        if (roombaType == RoombaReactions.RoombaType.Normal)
        {
            if (dangerLight == null) { Debug.LogError("dangerLight object not set!"); }
            if (safeLight == null) { Debug.LogError("safeLight object not set!"); }
        }
        else
        {
            // RoombaReactions.RoombaType.Creepy
            if (rotationCenter == null) { Debug.LogError("Rotation center object not set!"); }
        }
        // DetectPlayer, RoombaAIMove and RoombaSound must sit on the same object.
        detectPlayer = GetComponent<DetectPlayer>();
        roombaAIMove = GetComponent<RoombaAIMove>();
        sound = GetComponent<RoombaSound>();

        // Because of this, the first flash happens as soon as aggression begins if flashTime has
        // already passed since Start; for example, with flashTime 0.5 and aggression at 10 s, the
        // materials flip immediately.
        lastSwitchTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        updateState();
        if (state == RoombaReactions.RoombaState.Aggressive)
        {
            aggressiveBehavior();
        }
        else
        {
            // RoombaReactions.RoombaState is calm or suspicious
            nonAggressiveBehavior();
        }
    }

    private void updateState()
    {
        // Once aggressive, the state never changes back.
        if (state == RoombaReactions.RoombaState.Aggressive) { return; }
        // Detection is checked before suspicion, so a roomba that is both detected and suspicious
        // goes straight to Aggressive.
        if (detectPlayer.Detected())
        {
            state = RoombaReactions.RoombaState.Aggressive;
        }
        else if (detectPlayer.Suspicious())
        {
            state = RoombaReactions.RoombaState.Suspicious;
        }
        else
        {
            state = RoombaReactions.RoombaState.Calm;
        }
    }

    private void aggressiveBehavior()
    {
        // start the alert sound
        sound.StartAlertSound();

        // Stops RoombaAIMove for as long as the roomba stays aggressive.
        roombaAIMove.canMove = false;
        // Toggles the look at most once every flashTime seconds, then restarts the timer.
        if (Time.time - lastSwitchTime > flashTime)
        {
            // flash between the two materials
            if (roombaType == RoombaReactions.RoombaType.Normal)
            {
                if (dangerLight.enabled)
                {
                    dangerLight.enabled = false;
                    safeLight.enabled = true;
                    detector.GetComponent<MeshRenderer>().material = Grey;
                }
                else
                {
                    dangerLight.enabled = true;
                    safeLight.enabled = false;
                    detector.GetComponent<MeshRenderer>().material = Red;
                }
            }
            else // RoombaType.Creepy
            {
                if (detector.GetComponent<SkinnedMeshRenderer>().sharedMaterial.Equals(Red))
                {
                    detector.GetComponent<SkinnedMeshRenderer>().material = Grey;
                }
                else
                {
                    detector.GetComponent<SkinnedMeshRenderer>().material = Red;
                }
            }
            lastSwitchTime = Time.time;
        }
        // Spins at spinSpeed degrees per second, scaled by frame time.
        if (roombaType == RoombaReactions.RoombaType.Normal)
        {
            transform.Rotate(transform.up, Time.deltaTime * spinSpeed);
        }
        else // RoombaType.Creepy
        {
            // Creepy roombas orbit rotationCenter instead of spinning in place.
            transform.RotateAround(rotationCenter.position, transform.up, Time.deltaTime * spinSpeed);
        }
        // The alert is sent again on every frame the roomba is aggressive.
        Managers.Instance.AIManager.SendAlert(gameObject, Agent.Type.Adult);
    }

    private void nonAggressiveBehavior()
    {
        // start the movement sound
        sound.StartMovingSound();
        // Re-enabled on every non-aggressive frame.
        roombaAIMove.canMove = true;
        // The calm and suspicious looks are reapplied every frame, so a change of state shows on
        // the next frame.
        if (state == RoombaReactions.RoombaState.Calm)
        {
            if (roombaType == RoombaReactions.RoombaType.Normal)
            {
                dangerLight.enabled = false;
                safeLight.enabled = true;
                detector.GetComponent<MeshRenderer>().material = Grey;
            }
            else
            {
                // creepy
                detector.GetComponent<SkinnedMeshRenderer>().material = Grey;
            }
        }
        else
        {
            if (roombaType == RoombaReactions.RoombaType.Normal)
            {
                dangerLight.enabled = true;
                safeLight.enabled = false;
                detector.GetComponent<MeshRenderer>().material = Red;
            }
            else
            {
                // creepy
                detector.GetComponent<SkinnedMeshRenderer>().material = Red;
            }
        }
    }
}
