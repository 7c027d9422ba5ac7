/*
 * Precomputes a grid of climbing points on the wall this object is parented to, at edit time, and
 * keeps the grid available at run time. createPoints measures the wall by raycasting toward it
 * from candidate points in steps of ClimbingManager.pointDistance, builds the grid from the corner
 * it finds, trims the row ends, and copies the result into a serializable form. Start turns that
 * form back into the nested points list. Two row-by-row scanning helpers and their raycast tests
 * are alternative ways to fill the same points list. The gizmo pass draws the ray origin and every
 * stored point.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ClimbingSource : MonoBehaviour {
    /// <summary>
    /// Result of validPointByFlag, taken from the nearest hit among all hits along the test ray.
    /// </summary>
    public enum PointFlag {
        hitWallButHitSomethingElseFirst,
        didntHitWall,
        hitWallOnly
    }
    
    public ClimbingSource left;
    public ClimbingSource right;
    public ClimbingSource up;
    public ClimbingSource down;
    
    public bool drawPoints;
    public bool disableDeletion;

    /// <summary>
    /// Wraps one row so the grid can be saved: Unity's serializer does not store a list of lists
    /// directly.
    /// </summary>
    [System.Serializable]
    public class PointRow
    {
        public List<Vector3> points;
    }

    /// <summary>
    /// The saved copy of the grid, written by createPoints and read back by Start.
    /// </summary>
    [SerializeField]
    List<PointRow> serializedPoints;

    /// <summary>
    /// Working grid, row by row, each row ordered along -transform.right. It is not saved, so it
    /// exists only after createPoints or Start has run.
    /// </summary>
    [System.NonSerialized]
    public List<List<Vector3>> points;
    
    [HideInInspector]
    public List<Vector3> corners;
    [HideInInspector]
    public Vector3 bottomLeft;
    [HideInInspector]
    public Vector3 bottomRight;
    [HideInInspector]
    public Vector3 topLeft;
    [HideInInspector]
    public Vector3 topRight;
    [HideInInspector]
    public Vector3 climbingDirection;
    
    /// <summary>
    /// Needs createPoints to have been run so serializedPoints holds rows; each row list is shared
    /// with the saved copy, not copied.
    /// </summary>
    void Start() {
        points = new List<List<Vector3>>();
        foreach (PointRow pr in serializedPoints) {
            points.Add(pr.points);
        }
    }

    private void InitProperties() {
        Transform parent = transform.parent;
        transform.parent = null;
        // climbingDirection points opposite to forward, toward the wall, and every raycast below
        // uses it as its direction.
        climbingDirection = -transform.forward;
        transform.parent = parent;
    }

    /// <summary>
    /// Editor menu command. It always replaces the grid: on failure points stays empty and
    /// serializedPoints becomes an empty list.
    /// </summary>
    [ContextMenu("Create points")]
    public void createPoints()
    {
        InitProperties();

        points = new List<List<Vector3>>();
        
        bool success = createPointsUsingCorners();
        if (success) {
            // Trimming happens only after a full grid was built, because it reads entries at both
            // ends of every row.
            deleteExtraPoints();
        }

        serializedPoints = new List<PointRow>();
        foreach (List<Vector3> pointsRow in points) {
            PointRow pr = new PointRow();
            pr.points = pointsRow;
            serializedPoints.Add(pr);
        }
    }

    /// <summary>
    /// Builds the grid from the corner found by findTopLeftPoint. Row 0 starts at that corner, each
    /// later row lies one pointDistance further along -up and each column one pointDistance along
    /// -right. With 3 steps right and 2 steps up measured, the counts become 7 and 5, so the grid
    /// is 5 rows of 7 points.
    /// </summary>
    private bool createPointsUsingCorners() {
        Vector3 topLeftPoint = Vector3.zero;
        int numCol = 0;
        int numRows = 0;
        bool success = findTopLeftPoint(out topLeftPoint, out numCol, out numRows);
        if (!success) {
            return false;
        }
        
        // A corner lying exactly at the world origin is treated the same as a failed measurement.
        if (numCol == 0 || numRows == 0 || topLeftPoint.Equals(Vector3.zero)) {
            return false;
        }

        for (int row = 0; row < numRows; row++) {
            List<Vector3> pointsRow = new List<Vector3>();
            for (int col = 0; col < numCol; col++) {
                Vector3 pointLocation = topLeftPoint + row * -this.transform.up * ClimbingManager.pointDistance + col * -this.transform.right * ClimbingManager.pointDistance;
                pointsRow.Add(pointLocation);
            }
            points.Add(pointsRow);
        }
        return true;
    }

    /// <summary>
    /// Starts wallOffset in front of the parent's position and walks +right, then +up, while the
    /// next step still passes validPoint. Each walk stops after more than 1000 steps and reports
    /// failure.
    /// </summary>
    private bool findTopLeftPoint(out Vector3 topLeftPoint, out int xCount, out int yCount) {
        topLeftPoint = this.transform.parent.position + this.transform.forward * ClimbingManager.wallOffset;

        xCount = 0;
        yCount = 0;
        if (!validPoint(topLeftPoint)) {
            Debug.LogError("First Point is invalid! " + this.name + " " + this.transform.parent.name);
            return false;
        }
    
        while (validPoint(topLeftPoint + ClimbingManager.pointDistance * this.transform.right)) {
            topLeftPoint = topLeftPoint + ClimbingManager.pointDistance * this.transform.right;
            xCount += 1;
            if (xCount > 1000) {
                Debug.LogError("Went on for too long");
                return false;
            }
        }

        while (validPoint(topLeftPoint + ClimbingManager.pointDistance * this.transform.up)) {
            topLeftPoint = topLeftPoint + ClimbingManager.pointDistance * this.transform.up;
            yCount += 1;
            if (yCount > 1000) {
                Debug.LogError("Went on for too long");
                return false;
            }
        }

        // Doubles the step counts measured from the parent's position, so the grid extends that
        // far again past the start point along -right and -up, and counts the start point's own
        // column and row.
        xCount = xCount * 2 + 1;
        yCount = yCount * 2 + 1;

        return true;
    }
    
    /// <summary>
    /// Removes four points from each end of every row, so a row of 13 keeps 5. Every pass indexes
    /// the first and last entries, so a shorter row is trimmed only while it holds two points or
    /// more: a row of 5 keeps its middle point.
    /// </summary>
    private void deleteExtraPoints() {
        if (disableDeletion) {
            return;
        }
        int numDeleteLength = 2 * 2;

        for (int i = 0; i < points.Count; i++) {
            for (int j = 0; j < numDeleteLength && points[i].Count > 1; j++) {
                // Remove deletes the first equal entry, which is the one just indexed, since grid
                // points in a row are distinct.
                points[i].Remove(points[i][0]);
                points[i].Remove(points[i][points[i].Count-1]);
            }
        }
    }

    /// <summary>
    /// Snake scan that walks a row while points stay valid. Moving right it inserts at the front
    /// and moving left it appends, so either way a row runs from its +right end to its -right end.
    /// On an invalid point it drops one step below the end it was heading toward, and it stops when
    /// that point is also invalid.
    /// </summary>
    private void createPointsHelper(Vector3 currentPoint) {
        bool shouldKeepGenerating = true;
        bool movingRight = true;
        List<Vector3> pointsRow = new List<Vector3>();

        int idx = 0;
        while (shouldKeepGenerating) {
            bool valid = validPoint(currentPoint);
            Debug.Log(valid);
            if (valid) {
                Vector3 pointToAdd = currentPoint;
                if (movingRight) {
                    // Index 0 holds the point added most recently, so when the row turns,
                    // pointsRow[0] is the furthest point reached.
                    pointsRow.Insert(0, pointToAdd);
                    currentPoint += ClimbingManager.pointDistance * this.transform.right;
                }
                else {
                    pointsRow.Add(pointToAdd);
                    currentPoint -= ClimbingManager.pointDistance * this.transform.right;
                }
            }
            else if (points.Count > 0 || pointsRow.Count > 0) { // make sure there's at least one point on a row
                // If the current row is still empty, the turn uses the matching end of the
                // previous row.
                if (pointsRow.Count > 0) {
                    if (movingRight) {
                        currentPoint = pointsRow[0];
                    }
                    else {
                        currentPoint = pointsRow[pointsRow.Count-1];
                    }
                } 
                else {
                    List<Vector3> lastPointsRow = points[points.Count-1];
                    if (movingRight) {
                        currentPoint = lastPointsRow[0];
                    }
                    else {
                        currentPoint = lastPointsRow[lastPointsRow.Count-1];
                    }    
                }
                
                // The point below the row's end is tested here and added again on the next pass,
                // so each new row starts directly under the end of the previous one.
                currentPoint -= ClimbingManager.pointDistance * this.transform.up;
                if (validPoint(currentPoint)) {
                    // The row is stored only when the step down succeeds; it then starts empty and
                    // the direction flips.
                    points.Add(pointsRow);
                    pointsRow = new List<Vector3>();
                    movingRight = !movingRight;
                }
                else {
                    break;
                }
            }
            else {
                break;
            }
            idx++;
            if (idx > 10000) {
                Debug.LogError("Went on for too long");
                break;
            }
        }
        
    }

    /// <summary>
    /// Same snake scan as createPointsHelper, but it uses the three-way flag. A point where the
    /// wall is found behind another collider is skipped without being added, and the walk carries
    /// on past it.
    /// </summary>
    private void createPointsHelperByFlag(Vector3 currentPoint) {
        bool shouldKeepGenerating = true;
        bool movingRight = true;
        List<Vector3> pointsRow = new List<Vector3>();

        int idx = 0;
        while (shouldKeepGenerating) {
            PointFlag flag = validPointByFlag(currentPoint);
            bool validPointWall = flag.Equals(PointFlag.hitWallOnly);
            bool validPointWallButStuff = flag.Equals(PointFlag.hitWallButHitSomethingElseFirst);
            bool invalid = flag.Equals(PointFlag.didntHitWall);
            
            if (validPointWall) {
                Vector3 pointToAdd = currentPoint;
                if (movingRight) {
                    pointsRow.Insert(0, pointToAdd);
                    currentPoint += ClimbingManager.pointDistance * this.transform.right;
                }
                else {
                    pointsRow.Add(pointToAdd);
                    currentPoint -= ClimbingManager.pointDistance * this.transform.right;
                }
            }

            else if (validPointWallButStuff) {
                if (movingRight) {
                    currentPoint += ClimbingManager.pointDistance * this.transform.right;
                }
                else {
                    currentPoint -= ClimbingManager.pointDistance * this.transform.right;
                }
                // continue skips the counter at the end of the loop, so skipped points do not
                // count toward the 10000 limit.
                continue;
            }            
            else if (points.Count > 0 || pointsRow.Count > 0) { // make sure there's at least one point on a row
                if (pointsRow.Count > 0) {
                    if (movingRight) {
                        currentPoint = pointsRow[0];
                    }
                    else {
                        currentPoint = pointsRow[pointsRow.Count-1];
                    }
                } 
                else {
                    List<Vector3> lastPointsRow = points[points.Count-1];
                    if (movingRight) {
                        currentPoint = lastPointsRow[0];
                    }
                    else {
                        currentPoint = lastPointsRow[lastPointsRow.Count-1];
                    }    
                }
                
                // After stepping down a row, the new point is classified again: on a clear wall
                // the row is stored and the direction turns, behind an obstacle it is stepped
                // past, and when no wall is hit the scan ends.
                currentPoint -= ClimbingManager.pointDistance * this.transform.up;
                flag = validPointByFlag(currentPoint);
                validPointWall = flag.Equals(PointFlag.hitWallOnly);
                validPointWallButStuff = flag.Equals(PointFlag.hitWallButHitSomethingElseFirst);
                invalid = flag.Equals(PointFlag.didntHitWall);

                if (validPointWall) {
                    points.Add(pointsRow);
                    pointsRow = new List<Vector3>();
                    movingRight = !movingRight;
                }
                else if (validPointWallButStuff) {
                    if (movingRight) {
                        currentPoint += ClimbingManager.pointDistance * this.transform.right;
                    }
                    else {
                        currentPoint -= ClimbingManager.pointDistance * this.transform.right;
                    }
                    continue;
                }
                else {
                    break;
                }
            }
            else {
                break;
            }
            idx++;
            if (idx > 10000) {
                Debug.LogError("Went on for too long");
                break;
            }
        }
    }

    /// <summary>
    /// A point counts only if the nearest collider on the ray is the parent object's own collider;
    /// a collider on another object, including a child, makes it invalid.
    /// </summary>
    private bool validPoint(Vector3 point) {
        // Moves the ray origin teddyOffset further out from the wall, opposite to
        // climbingDirection.
        point = point + ClimbingManager.teddyOffset * this.transform.forward;
        // The ray covers both offsets plus 0.1, so it ends 0.1 past the plane through the parent's
        // position.
        float dist = ClimbingManager.wallOffset + ClimbingManager.teddyOffset + 0.1f;
        
        Ray r = new Ray(point, climbingDirection);
        GameObject curObj = this.transform.parent.gameObject;
        if (Physics.Raycast(r, out var hit, dist)) {
            GameObject hitObj = hit.collider.transform.gameObject;
            if (hitObj.Equals(curObj)) {
                return true;
            }
        }
        return false;
    }

    private PointFlag validPointByFlag(Vector3 point) {
        point = point + ClimbingManager.teddyOffset * this.transform.forward;
        float dist = ClimbingManager.wallOffset + ClimbingManager.teddyOffset + 0.1f;
        
        Ray r = new Ray(point, climbingDirection);
        GameObject curObj = this.transform.parent.gameObject;
        
        // RaycastAll returns every hit in no guaranteed order, so the loop finds the nearest hit
        // itself while also noting whether the parent was hit at all.
        RaycastHit[] hits = Physics.RaycastAll(r, dist);

        float mindist = float.MaxValue;
        GameObject hitObj = null;
        bool hitButNonFirst = false;
        foreach (RaycastHit hit in hits) {
            GameObject nextHitObj = hit.collider.transform.gameObject;
            float hitDist = hit.distance;
            if (hitDist < mindist) {
                mindist = hitDist;
                hitObj = nextHitObj;
            }
            if (nextHitObj.Equals(curObj)) {
                hitButNonFirst = true;
            }
        }

        // Nearest hit is the parent: hitWallOnly, even if other colliders lie behind it. Parent
        // hit but not nearest: hitWallButHitSomethingElseFirst. Otherwise, including no hits:
        // didntHitWall.
        if (hitObj == null) return PointFlag.didntHitWall;
        if (hitObj.Equals(curObj)) {
            return PointFlag.hitWallOnly;
        }
        if (hitButNonFirst) {
            return PointFlag.hitWallButHitSomethingElseFirst;
        }
        return PointFlag.didntHitWall;
    }


    /// <summary>
    /// Each channel is uniform in 0 to 1, and alpha is 1.
    /// </summary>
    private Color randomColor() {
        float r = Random.Range(0.0f, 1.0f);
        float g = Random.Range(0.0f, 1.0f);
        float b = Random.Range(0.0f, 1.0f);
        return new Color(r, g, b);
    }

    /// <summary>
    /// Compares each component with Mathf.Approximately, which allows a tiny relative tolerance.
    /// </summary>
    public static bool VectorsEqual(Vector3 a, Vector3 b) {
        return Mathf.Approximately(a.x, b.x) &&
               Mathf.Approximately(a.y, b.y) &&
               Mathf.Approximately(a.z, b.z);
    }
    
    /// <summary>
    /// Uses a fixed absolute tolerance, so points 0.09 apart count as close and points 0.1 apart do
    /// not.
    /// </summary>
    public static bool VectorsClose(Vector3 a, Vector3 b) {
        float dist = Vector3.Distance(a, b);
        return dist < 0.1f;
    }

    void OnDrawGizmos() {
        
        if (drawPoints) {
            // The green sphere marks this object's own position pushed out by both offsets, and
            // the line shows the test direction reaching 0.5 past that distance.
            Vector3 playerPointSource = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
            playerPointSource += (ClimbingManager.teddyOffset + ClimbingManager.wallOffset) * this.transform.forward;
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(playerPointSource, 0.05f);
            Vector3 end = playerPointSource + climbingDirection * (ClimbingManager.wallOffset + ClimbingManager.teddyOffset + 0.5f);
                
            Gizmos.DrawLine(playerPointSource, end);
            Gizmos.color = Color.cyan;
            
            // Start runs only in play mode, so in the editor the grid is drawn only after
            // createPoints has run in that session.
            if (points != null && points.Count > 0) {
                foreach (List<Vector3> pointRow in points) {
                    foreach (Vector3 point in pointRow) {
                        Gizmos.DrawSphere(point, 0.05f);
                    }
                }
            }
            else {
                Debug.LogWarning("Points is empty");
            }
        }
    }
}
