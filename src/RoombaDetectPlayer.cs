/*
 * Measures how well this object sees the player and shows the result. Each frame it turns the
 * distance and view angle to the player into a target level and eases percentDetected toward it.
 * When that level reaches 1, the detector switches to the Red material and the danger light
 * replaces the safe light. Start only logs unassigned references and sets the leeway distance to
 * half of cutoffDist.
 */
using UnityEngine;

public class RoombaDetectPlayer : MonoBehaviour
{
    private float leewayDist;
    public GameObject player;
    public GameObject detector;
    /// <summary>
    /// Stays between 0 and 1 and moves at most 0.02 per frame, so going from none to full detection
    /// takes at least 50 frames.
    /// </summary>
    private float percentDetected = 0;
    public Material Grey;
    public Material Red;
    public enum GizmoStyle { Solid, Wireframe }
    [Tooltip("The style of the Cone of Vision gizmos")]
 	public GizmoStyle gizmoStyle = GizmoStyle.Wireframe;

    [Tooltip("Max angle at which completely detects player")]
    public float fovAngle = 35f;

    [Tooltip("Max distance at which completely detects player")]
    public float cutoffDist = 7f;
    public Light dangerLight;
    public Light safeLight;

    private void Start()
    {
        if (player == null)
        {
            Debug.LogError("Player object not set!");
        }

        if (detector == null)
        {
            Debug.LogError("detector object not set!");
        }

        if (Grey == null)
        {
            Debug.LogError("Grey object not set!");
        }

        if (Red == null)
        {
            Debug.LogError("Red object not set!");
        }

        if (dangerLight == null)
        {
            Debug.LogError("dangerLight object not set!");
        }

        if (safeLight == null)
        {
            Debug.LogError("safeLight object not set!");
        }

        // With the default cutoffDist of 7 this gives 3.5, the distance at which distance alone
        // neither raises nor lowers the level.
        leewayDist = cutoffDist / 2.0f;
    }

    void Update()
    {
        updatePercentDetected();
        updateRoomba();
    }

    public bool Detected()
    {
        return (percentDetected >= 1);
    }

    public float PercentDetected
    {
        get { return percentDetected; }
    }

    void updateRoomba()
    {
        updateRoombaDetector();
        updateRoombaLight();
    }
    void updateRoombaDetector()
    {
        if (Detected())
        {
            detector.GetComponent<MeshRenderer>().material = Red;
        }
        else
        {
            detector.GetComponent<MeshRenderer>().material = Grey;
        }
    }

    void updateRoombaLight()
    {
        if (Detected())
        {
            dangerLight.enabled = true;
            safeLight.enabled = false;
        }
        else
        {
            dangerLight.enabled = false;
            safeLight.enabled = true;
        }
    }
    void updatePercentDetected()
    {
        float dist = playerToEnemyDistance();
        float ang = playerToEnemyAngle();

        // Example with fovAngle 35 and leewayDist 3.5: at 35° and 3.5 m the level is 1 × 1 = 1,
        // and at 85° and 7 m it is 0.5 × 0.5 = 0.25. Angles under fovAngle or distances under the
        // leeway push the value above 1, and the clamp caps it.
        float percentFromAngle = 1 - ((ang - this.fovAngle) / 100.0f);
        percentFromAngle *= leewayDist / dist;
        percentFromAngle = Mathf.Clamp(percentFromAngle, 0.0f, 1.0f);

        // Beyond cutoffDist the target is 0, whatever the angle.
        if (dist > cutoffDist)
        {
            percentFromAngle = 0;
        }
            

        // The step is per frame, not per second, so the detection speed follows the frame rate.
        this.percentDetected = Mathf.MoveTowards(this.percentDetected, percentFromAngle, 0.02f);
    }

    float playerToEnemyAngle()
    {
        Vector3 playerPosition = this.player.transform.position - gameObject.transform.position;
        Debug.DrawRay(gameObject.transform.position, playerPosition, new Color(1f, 0f, 0f), 0.1f, true);
        Debug.DrawRay(gameObject.transform.position, gameObject.transform.forward, new Color(1f, 0f, 0f), 0.1f, true);
        // Vector3.Angle returns 0 to 180 degrees, so it does not matter on which side the player
        // stands.
        return (Vector3.Angle(gameObject.transform.forward, playerPosition));
    }

    float playerToEnemyDistance()
    {
        return ((this.player.transform.position - gameObject.transform.position).magnitude);
    }

    void OnDrawGizmos()
    {
    }
}
