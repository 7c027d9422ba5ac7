/*
 * Gives an enemy a gradual sight meter for the player. Each physics step it rates how visible the
 * player is from the angle off the view direction, the distance, and how many weighted points on
 * the player can be reached by raycasts. It then moves percentDetected toward that rating at a
 * limited speed. Suspicious and Detected read the meter, and detection needs the meter to reach 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class DetectPlayer : MonoBehaviour {
    public enum GizmoStyle
    {
        Solid,
        Wireframe
    }

    [Tooltip("The style of the Cone of Vision gizmos")]
    public GizmoStyle gizmoStyle = GizmoStyle.Wireframe;
    [Tooltip("Max angle at which completely detects player")]
    public float fovAngle = 50f;
    [Tooltip("Max distance at which completely detects player")]
    public float cutoffDist = 25f;
    [Tooltip("How much percent should the agent detect you to be considered suspicious?")]
    [Range(1, 100)]
    public int suspiciousThreshold = 30;
    [Tooltip("The specific place on the character where you want the cone of vision to emerge from. For example, the eyes")]
    public Transform visionSource;
    [Tooltip("This is for baby AI. Ignore.")]
    public bool rotationFlipped;
    public bool quickDetection;

    private float leewayDist;
    private float percentDetected;
    private List<WeightedDetectionTarget> detectionTargets;
    private string playerParentName;
    private float detectedDelay = 1f;
    private float timeDetectedStart;
    private bool startedDetected;

    private bool detected;

    void Start() {
        detected = false;
        // Half the cutoff distance is where the distance factor equals 1: with cutoffDist 25, at
        // 12.5 units it is 1, at 25 units 0.5, and closer in it goes above 1.
        leewayDist = cutoffDist / 2f;
    }
    
    public float PercentDetected {
        get { return percentDetected; }
    }

    public bool Suspicious() {
        // With the default threshold 30, the enemy is suspicious once the meter reaches 0.3.
        return percentDetected >= suspiciousThreshold / 100f;
    }

    public bool Detected() {
        return detected;
    }

    void FixedUpdate() {
        updatePercentDetected();
    }
    
    private void updatePercentDetected() {
        float enemyToPlayerDist = playerToEnemyDistance();
        float angle = playerToEnemyAngle();

        // The angle factor is 1 at fovAngle, higher inside it, and falls by 0.01 per degree beyond
        // it. With fovAngle 50: 0 degrees gives 1.5, 70 gives 0.8, 150 gives 0, and larger angles
        // give negative values that the clamp below turns into 0.
        float rawPercentOfPlayerPoints = 1 - (angle - fovAngle)/100f;

        // Example: 0.8 at 20 units with leeway 12.5 gives 0.8 × 0.625 = 0.5, and a raycast
        // coverage of 0.6 then gives 0.3.
        rawPercentOfPlayerPoints *= leewayDist / enemyToPlayerDist;
        // Beyond cutoffDist the player is unseen and the raycasts are skipped.
        if (enemyToPlayerDist > cutoffDist) {
            rawPercentOfPlayerPoints = 0;
        }
        else {
            float percentDetectionViaRaytrace = cumulativeRaycastDetectionPercentage();
            rawPercentOfPlayerPoints *= percentDetectionViaRaytrace;
        }

        // Inside the cone and close in, the product can exceed 1, so a near, centred, fully
        // visible player is capped at 1.
        rawPercentOfPlayerPoints = Mathf.Clamp(rawPercentOfPlayerPoints, 0, 1);

        // Time.deltaTime inside FixedUpdate is the fixed step. With quickDetection the meter rises
        // at 2 per second and falls at 0.4, so going from 0 to 1 takes 0.5 seconds; otherwise it
        // moves at 0.4 per second both ways, taking 2.5 seconds.
        if (quickDetection) {
            if (rawPercentOfPlayerPoints > percentDetected) {
                percentDetected = Mathf.MoveTowards(percentDetected, rawPercentOfPlayerPoints, 2 * Time.deltaTime);
            } else {
                percentDetected = Mathf.MoveTowards(percentDetected, rawPercentOfPlayerPoints, .4f * Time.deltaTime);
            }
            
        } else {
            percentDetected = Mathf.MoveTowards(percentDetected, rawPercentOfPlayerPoints, .4f * Time.deltaTime);
        }

        // MoveTowards never overshoots its target, so the meter reaches 1 only while the raw
        // rating stays at 1.
        detected = percentDetected >= 1;
    }

    private float playerToEnemyAngle() {
        Vector3 vectorFromPlayer = 
            Managers.Instance.PlayerManager.Player.transform.position - visionSource.position;
        
        // Vector3.Angle gives 0 to 180 degrees; rotationFlipped measures from the backward
        // direction instead.
        if (rotationFlipped) {
            return Vector3.Angle(-visionSource.forward, vectorFromPlayer);
        }
        return Vector3.Angle(visionSource.forward, vectorFromPlayer);
    }

    private float playerToEnemyDistance() {
        return (Managers.Instance.PlayerManager.Player.transform.position - visionSource.position).magnitude;
    }

    // performs a raycast on the different points in detectionTargets. Checks if each raycast hits player, and
    // meshes together the detection meters.
    private float cumulativeRaycastDetectionPercentage() {
        // The targets are fetched from the player's CharacterController component on the first
        // call and kept after that.
        if (detectionTargets == null) {
            detectionTargets = Managers.Instance.PlayerManager.Player.GetComponent<CharacterController>()
                .detectionTargets;
            Debug.LogWarning("Detection targets is null");
        }

        // Refreshed before the raycasts, because rayCastIgnorePlayer compares hit roots against
        // this name.
        playerParentName = Managers.Instance.PlayerManager.Player.transform.parent.name;
        float sumPercentages = 0f;
        
        // Weights are percentages, added up for each target with a clear line. Weights 40, 30 and
        // 30 with the first and third visible give 70, and the method returns 0.7. The sum stops
        // once it reaches 100.
        foreach (WeightedDetectionTarget wdt in detectionTargets) {
            Vector3 target = wdt.target.position;
            if (rayCastIgnorePlayer(target)) {
                sumPercentages += wdt.weight;
            }

            if (sumPercentages >= 100) {
                break;
            }
        }

        return Mathf.Clamp(sumPercentages / 100f, 0, 1);
    }

    /// <summary>
    /// True only when the first collider hit belongs to a hierarchy whose root name equals the
    /// player's parent name. The ray is exactly as long as the distance to the target, so if
    /// nothing is hit before the target point, the result is false.
    /// </summary>
    private bool rayCastIgnorePlayer(Vector3 target) {
        Vector3 directionToPlayer = target - visionSource.position;
        float dist = directionToPlayer.magnitude;
        directionToPlayer = directionToPlayer.normalized;
        
        if (Physics.Raycast(visionSource.position, directionToPlayer, out var hit, dist)) {
            if (hit.collider.transform.root.gameObject.name.Equals(playerParentName)) {
                return true;
            }
            Debug.LogWarning("Hit: "+hit.collider.gameObject.name);
            return false;
        }
        return false;
    }

    /// <summary>
    /// True when a ray toward the player's position first reaches the player's hierarchy.
    /// </summary>
    private bool isViewBlocked() {
        return rayCastIgnorePlayer(Managers.Instance.PlayerManager.Player.transform.position);
    }


    private void OnDrawGizmos() {
    }
    
    
}
