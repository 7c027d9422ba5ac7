/*
 * Tracks the player's climb across grids of points held by ClimbingSource components, which can
 * link to neighbours up, down, left and right. startClimbing raycasts ahead to pick a source on
 * the wall and makes its nearest grid point the goal. goToNextPoint then moves the goal one step
 * in an input direction, switching to a linked source when the player is at a grid edge.
 * currentNode, goalNode and their indices are the shared state, and setNextNode shifts the goal
 * into current before taking a new one. Points must already exist, built on start when
 * CreatePointsOnStart is set or from the context menu.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ClimbingManager : MonoBehaviour
{

    public enum ClimbState
    {
        Climbing,
        NotClimbing
    }

    public enum ClimbTravelState
    {
        Travelling,
        Reached
    }

    //Testing fail-safe
    public bool CreatePointsOnStart;
    /// <summary>
    /// Filled by initSources or set in the Inspector; both closest-source searches loop over it.
    /// </summary>
    [SerializeField]
    private ClimbingSource[] climbingSources;

    [System.NonSerialized] [HideInInspector] public ClimbState prevClimbState;
    [System.NonSerialized] [HideInInspector] public ClimbTravelState travelState;

    //Climb Direction
    [System.NonSerialized] [HideInInspector] public Vector3 prevPos;

    //Where the player is
    [System.NonSerialized] [HideInInspector] public Vector3 currentNode;
    [System.NonSerialized] [HideInInspector] public Vector3 goalNode;
    /// <summary>
    /// Row x and column y in currentSource.points. changeClimbingSource maps edges to links: row 0
    /// to up, last row to down, column 0 to left, last column to right.
    /// </summary>
    [System.NonSerialized] [HideInInspector] public Vector2Int currentNodeIndices;
    [System.NonSerialized] [HideInInspector] public Vector2Int goalNodeIndices;
    [System.NonSerialized] [HideInInspector] public ClimbingSource currentSource;


    /// <summary>
    /// Static, so shared by every instance; pointDistance is how far ahead of the player a step
    /// looks for its next point.
    /// </summary>
    [HideInInspector] public static float wallOffset = 0.4f;
    [HideInInspector] public static float teddyOffset = 0.2f;
    [HideInInspector] public static float pointDistance = 0.3f;
    /// <summary>
    /// Upper limit on how far away the chosen source may be in the closest-source searches.
    /// </summary>
    [HideInInspector] public static float maxDistanceFromWallToStartClimbing = 20f;
    [HideInInspector] public static float stuckTimeThreshold = 1.0f;

    private GameObject player;
    private float stuckStartTime;

    private CharacterController characterController;



    void Start()
    {
        Init();
    }

    private void OnLevelWasLoaded(int level)
    {
        // Resets the climb state again each time a level loads.
        Init();
    }

    /// <summary>
    /// While testing, it seemed like it was loading faster than awake
    /// Therefore this method is called by unity and Start
    /// </summary>
    private void Init()
    {
        prevClimbState = ClimbState.NotClimbing;
        travelState = ClimbTravelState.Reached;
        if (CreatePointsOnStart)
        {
            // Without CreatePointsOnStart, the sources' points must be built beforehand, for
            // example through the context menu on initSources.
            initSources();
        }
    }

    [ContextMenu("Create Points for All Climbing Sources")]
    public void initSources()
    {
        // Replaces the serialized array with every active ClimbingSource in the loaded scenes, and
        // each source builds its own point grid.
        climbingSources = FindObjectsOfType<ClimbingSource>();
        foreach (ClimbingSource climbingSource in climbingSources)
        {
            climbingSource.createPoints();
        }
    }

    public bool startClimbing()
    {
        // Player and controller are fetched here because a climb begins in this method and later
        // methods read these fields.
        player = Managers.Instance.PlayerManager.Player;
        characterController = player.GetComponent<CharacterController>();

        // Only a collider within 1 unit straight ahead of the player can start a climb.
        bool hitSource = Physics.Raycast(player.transform.position, player.transform.forward, out RaycastHit hit, 1.0f);
        if (!hitSource)
        {
            return false;
        }

        // Sources are searched on the hit object and its children, and a wall may hold at most two
        // of them.
        ClimbingSource[] wallSources = hit.collider.gameObject.GetComponentsInChildren<ClimbingSource>();
        if (wallSources == null)
        {
            return false;
        }

        if (wallSources.Length == 0)
        {
            return false;
        }

        if (wallSources.Length == 1)
        {
            currentSource = wallSources[0];
        }
        else if (wallSources.Length == 2)
        {
            // With two sources, the one whose climbingDirection is nearer in angle to the player's
            // facing wins: 20° against 160° picks the first, and equal angles pick the second.
            float angleToFirstSource = Mathf.Abs(Vector3.Angle(player.transform.forward, wallSources[0].climbingDirection));
            float angleToSecondSource = Mathf.Abs(Vector3.Angle(player.transform.forward, wallSources[1].climbingDirection));

            if (angleToFirstSource < angleToSecondSource)
            {
                currentSource = wallSources[0];

            }
            else
            {
                currentSource = wallSources[1];
            }
        }
        else
        {
            Debug.LogWarning("More than 2 climbing sources on a wall????");
            return false;
        }

        Physics.Raycast(player.transform.position, -currentSource.climbingDirection, out RaycastHit hitInfo);
        Vector3 closestFreePoint = hitInfo.point;

        //Must check all points now that climbingSource may no longer be divided evenly
        Vector2Int nextNodeIndices = closestVector3OnSurface(player.transform.position, currentSource.points);
        if (nextNodeIndices.Equals(new Vector2Int(-1, -1)))
        {
            Debug.LogWarning("Messed up finding start climbing point!");
            return false;
        }
        Vector3 nextPoint = currentSource.points[nextNodeIndices.x][nextNodeIndices.y];
        // Only the goal is set here; currentNode and currentNodeIndices keep their older values
        // until the first setNextNode moves this goal into them.
        goalNode = nextPoint;
        goalNodeIndices = nextNodeIndices;

        return true;
    }

    public bool changeClimbingSource()
    {
        Vector2 playerInput = InputController.climbingHVCalculation();

        // Rounding turns each axis into -1, 0 or 1 for inputs in [-1,1]: 0.6 becomes 1 and 0.4
        // becomes 0, so only a firm push counts.
        Vector2Int InputCheck = new Vector2Int(Mathf.RoundToInt(playerInput.x), Mathf.RoundToInt(playerInput.y));
        bool leftPressed = InputCheck.x == -1;
        bool rightPressed = InputCheck.x == 1;
        bool upPressed = InputCheck.y == 1;
        bool downPressed = InputCheck.y == -1;


        // Edges are tried in the order right, left, up, down as an else-if chain, so only the
        // first matching edge is checked. At the top-right corner, pressing right and up with no
        // right link returns false without trying up. currentNodeIndices is the node the player
        // was heading to before the latest setNextNode.
        if (currentNodeIndices.y.Equals(currentSource.points[currentNodeIndices.x].Count - 1) && rightPressed)
        {
            if (currentSource.right != null)
            {
                currentSource = currentSource.right;
                return true;
            }
        }
        else if (currentNodeIndices.y.Equals(0) && leftPressed)
        {
            if (currentSource.left != null)
            {
                currentSource = currentSource.left;
                return true;
            }
        }
        else if (currentNodeIndices.x.Equals(0) && upPressed)
        {
            if (currentSource.up != null)
            {
                currentSource = currentSource.up;
                return true;
            }
        }
        else if (currentNodeIndices.x.Equals(currentSource.points.Count - 1) && downPressed)
        {
            if (currentSource.down != null)
            {
                currentSource = currentSource.down;
                return true;
            }

            //If pressing down but no down is available
            if (currentSource.down == null)
            {
                // At the bottom row with down pressed, if neither this source nor its left or
                // right neighbour has a down link, the controller's m_climbingWall flag is
                // cleared; the method still returns false.
                if (currentSource.left == null || (currentSource.left != null && currentSource.left.down == null))
                {
                    if (currentSource.right == null || (currentSource.right != null && currentSource.right.down == null))
                    {
                        characterController.m_climbingWall = false;
                    }
                }
            }

        }

        return false;
    }

    public bool goToNextPoint(Vector3 playerPos, Vector3 direction)
    {
        // A step is tried on the current source first, and a source switch is tried only after
        // that step succeeds. After a switch the step is redone on the new source, so setNextNode
        // may run twice in one call; when the new source has no clear path, the old source stays,
        // with the goal the first step set on it.
        bool pointFound = goToNextPointOnSameSource(playerPos, direction);

        if (pointFound)
        {
            ClimbingSource previousSource = currentSource;
            bool changedSource = changeClimbingSource();
            if (changedSource && !goToNextPointOnSameSource(playerPos, direction))
            {
                currentSource = previousSource;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool goToNextPointOnSameSource(Vector3 playerPos, Vector3 direction)
    {
        if (currentSource == null)
        {
            return false;
        }

        //Future point towards desired direction, offset for the player
        Vector3 nextPoint = playerPos + direction * pointDistance;

        //Must check all points now that climbingSource may no longer be divided evenly
        Vector2Int nextNodeIndices = closestVector3OnSurface(nextPoint, currentSource.points);

        if (nextNodeIndices.Equals(new Vector2Int(-1, -1)))
        {
            Debug.LogWarning("Messed up finding climbing point!");
            return false;
        }

        Vector3 nextNode = currentSource.points[nextNodeIndices.x][nextNodeIndices.y];

        //Check if point is reachable
        if (pathIsClear(playerPos, nextNode))
        {
            setNextNode(nextNode, nextNodeIndices);
            return true;
        }
        else
        {
            Debug.LogWarning("There is not a clear path to that node!");
            return false;
        }
    }

    private void drawCapsule()
    {
        Color color = Color.cyan;
        // Debug drawing of the player's capsule scaled by its lossy scale: radius by the larger of
        // |x| and |z|, half-height by |y|. Radius 0.5 and height 2 at scale (2,1,3) give radius
        // 1.5 and ends 1 unit above and below the center.
        CapsuleCollider capsule = characterController.m_Capsule;
        Vector3 lossyScale = player.transform.lossyScale;
        float radiusScale = Mathf.Max(Mathf.Abs(lossyScale.x), Mathf.Abs(lossyScale.z));
        float radius = capsule.radius * radiusScale;
        float halfHeight = capsule.height * Mathf.Abs(lossyScale.y) * 0.5f;
        Vector3 top = capsule.bounds.center + player.transform.up * halfHeight;
        Vector3 bottom = capsule.bounds.center - player.transform.up * halfHeight;
        DebugExtension.DebugCapsule(top, bottom, color, radius, 5, true);
    }

    private bool pathIsClear(Vector3 playerPos, Vector3 goalPos)
    {
        // Four linecasts run from player to goal: along the path, 0.7 units higher, and 0.5 units
        // to each side along the source's right axis. A hit on any object other than the player
        // game object blocks the step.
        player = Managers.Instance.PlayerManager.Player;
        Vector3 raycastStart = playerPos;
        Vector3 raycastEnd = goalPos;

        const float offset = 0.7f;
        float offsetSize = 0.5f;

        //Linecast both on the point and a bit above + to the sides, skip collision check with player
        if (Physics.Linecast(raycastStart, raycastEnd, out RaycastHit hit))
        {
            if (!hit.collider.gameObject.Equals(player))
            {
                return false;
            }
        }

        if (Physics.Linecast(raycastStart + Vector3.up * offset, raycastEnd + Vector3.up * offset, out hit))
        {
            if (!hit.collider.gameObject.Equals(player))
            {
                return false;
            }
        }

        //Using linecast +- offsetSize to the sides to account for the player's width
        if (Physics.Linecast(raycastStart + currentSource.transform.right * offsetSize, raycastEnd + currentSource.transform.right * offsetSize, out hit))
        {
            if (!hit.collider.gameObject.Equals(player))
            {
                return false;
            }
        }
        if (Physics.Linecast(raycastStart - currentSource.transform.right * offsetSize, raycastEnd - currentSource.transform.right * offsetSize, out hit))
        {
            if (!hit.collider.gameObject.Equals(player))
            {
                return false;
            }
        }

        return true;
    }

    private void setNextNode(Vector3 nextNode, Vector2Int nextNodeIndices)
    {
        //Set current node to the one the player is trying to reach
        currentNode = goalNode;
        currentNodeIndices = goalNodeIndices;
        //And set current goal to player's input
        goalNode = nextNode;
        goalNodeIndices = nextNodeIndices;
    }

    /// <summary>
    /// Casts up to 1 unit along each source's climbingDirection, starting 0.1 back from position,
    /// and keeps the source whose parent object is hit at the shortest distance; destroyed sources
    /// and hits on other objects are skipped.
    /// </summary>
    private ClimbingSource closestClimbSourceByRaycasts(Vector3 position)
    {
        ClimbingSource closestClimbingSource = null;
        float shortestDistance = float.MaxValue;
        bool foundSurface = false;
        float sphereRadius = 1.0f;
        foreach (var climbingSource in climbingSources)
        {
            if (climbingSource == null)
            {
                continue;
            }
            Debug.DrawLine(position, position + climbingSource.climbingDirection * sphereRadius, Color.cyan);
            bool hitSource = Physics.Raycast(position - 0.1f * climbingSource.climbingDirection, climbingSource.climbingDirection, out RaycastHit hitInfo, sphereRadius);
            if (!hitSource)
            {
                Debug.LogWarning("Didn't hit any climbing sources");
                continue;
            }
            else if (!hitInfo.collider.gameObject.Equals(climbingSource.transform.parent.gameObject))
            {
                Debug.LogWarning("Hit this instead of climbing source: " + hitInfo.collider.gameObject);
                continue;
            }

            float distance = hitInfo.distance;

            //Closest = hit with smallest distance since it means we hit something closer, meaning it will be ON the climb source since it hit it instead
            if (distance < shortestDistance)
            {
                foundSurface = true;
                shortestDistance = distance;
                closestClimbingSource = climbingSource;
            }
        }

        if (!foundSurface)
        {
            Debug.LogWarning("No climbing sources found at all!");
            return null;
        }

        if (shortestDistance > maxDistanceFromWallToStartClimbing)
        {
            Debug.LogWarning("No climbing source nearby, distance was: " + shortestDistance);
            Debug.DrawLine(position, closestCornerVector3(position, closestClimbingSource.corners), Color.cyan);
            return null;
        }
        return closestClimbingSource;
    }

    /// <summary>
    /// Picks the source whose nearest corner is closest to position. A source with no corners
    /// reports float.MaxValue and is never picked, and anything beyond
    /// maxDistanceFromWallToStartClimbing (20 units) gives null.
    /// </summary>
    private ClimbingSource closestClimbSourceByCorners(Vector3 position)
    {
        ClimbingSource closestClimbingSource = null;
        float shortestDistance = float.MaxValue;
        bool foundSurface = false;
        foreach (ClimbingSource climbingSource in climbingSources)
        {
            float distance = closestCornerDistance(position, climbingSource.corners);

            //Closest = the source with the nearest corner
            if (distance < shortestDistance)
            {
                foundSurface = true;
                shortestDistance = distance;
                closestClimbingSource = climbingSource;
            }
        }

        if (!foundSurface)
        {
            Debug.LogWarning("No climbing sources found at all!");
            return null;
        }
        if (shortestDistance > maxDistanceFromWallToStartClimbing)
        {
            Debug.LogWarning("No climbing source nearby, distance was: " + shortestDistance);
            Debug.DrawLine(position, closestCornerVector3(position, closestClimbingSource.corners), Color.cyan);
            return null;
        }
        return closestClimbingSource;
    }

    /// <summary>
    /// Returns float.MaxValue for an empty corners list.
    /// </summary>
    private float closestCornerDistance(Vector3 position, List<Vector3> corners)
    {
        float shortestDistance = float.MaxValue;
        foreach (var corner in corners)
        {
            float distance = Vector3.Distance(position, corner);

            if (distance < shortestDistance)
            {
                shortestDistance = distance;
            }
        }
        return shortestDistance;
    }

    /// <summary>
    /// Returns the zero vector for an empty corners list.
    /// </summary>
    private Vector3 closestCornerVector3(Vector3 position, List<Vector3> corners)
    {
        Vector3 closestCorner = new Vector3();
        float shortestDistance = float.MaxValue;
        foreach (var corner in corners)
        {
            float distance = Vector3.Distance(position, corner);

            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                closestCorner = corner;
            }
        }
        return closestCorner;
    }

    /// <summary>
    /// Checks through all vector3 points points[x][y] for the closest point to position
    /// x for x-axis and y for y-axis
    /// </summary>
    /// <param name="position"></param>
    /// <param name="points"></param>
    /// <returns>2d array where x and y are the indices in the points list 2D array for the closest point</returns>
    private Vector2Int closestVector3OnSurface(Vector3 position, List<List<Vector3>> points)
    {
        // Indices stay (-1,-1) when every row is empty, and rows may differ in length. The strict
        // < keeps the first point on ties, in row-then-column order.
        Vector2Int indices = new Vector2Int(-1, -1);
        float shortestDistance = float.MaxValue;
        for (int x = 0; x < points.Count; x++)
        {
            var points_row = points[x];
            for (int y = 0; y < points_row.Count; y++)
            {
                Vector3 nextPoint = points_row[y];
                float distance = Vector3.Distance(position, nextPoint);

                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                    indices = new Vector2Int(x, y);
                }
            }
        }
        return indices;
    }
}
