/*
 * Turns the tagged spline meshes under a map node into sampled polylines and answers position,
 * rotation and ratio queries along them by arc length. SplineManager's indexer builds one
 * SplineInfo per node on first access. It merges the waypoint grids of every child tagged
 * SplineMesh into a single grid and caches the result by the node's identifier. SplineInfo's
 * constructor samples each grid row into points and a running-length table. Every query then
 * binary-searches that table with getIdx, steps back one index, and interpolates between the two
 * neighbouring sampled points. getRotation also keeps the last usable forward directions in
 * fields, so its results can depend on earlier calls on the same instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


/// <summary>
/// Holds, per grid and per row, the sampled points, their cumulative distances and the total
/// length. The outer list index is the splineMeshNum argument of every query and the inner index is
/// the spline argument.
/// </summary>
public class SplineInfo
{
	/// <summary>
	/// Samples taken from each Bezier before its end point is added, so each Bezier contributes 33
	/// points.
	/// </summary>
	private const int resolution = 32;
    public List<Vector3[,]> splineNodes;
	public List<List<Vector3[]>> interpolatedPoints = new List<List<Vector3[]>>();
    public List<List<float>> lengths = new List<List<float>>();
	/// <summary>
	/// progresses[g][r][m] is the distance along row r from its first sampled point to point m. It
	/// starts at 0, never decreases, and its last entry equals lengths[g][r].
	/// </summary>
	public List<List<float[]>> progresses = new List<List<float[]>>();
    public List<Vector3[]> worldOrientation = new List<Vector3[]>();

    /// <summary>
    /// Set by SplineManager after construction; the constructor itself uses only its pieces
    /// argument.
    /// </summary>
    public int Pieces;

    public SplineInfo(List<Vector3[,]> splines, int pieces)
    {
        splineNodes = splines;
        foreach (Vector3[,] splineNodeArray in splineNodes)
        {
            List<float[]> prgs = new List<float[]>();
            List<float> lens = new List<float>();
            List<Vector3[]> interpolated = new List<Vector3[]>();
            for (int i = 0; i < splineNodeArray.GetLength(0); i++)
            {
                List<Vector3> interpolatedPart = new List<Vector3>();
                // Columns are split into pieces equal chunks by integer division. For example, 12
                // columns and 2 pieces give chunks starting at columns 0 and 6, and each chunk
                // contributes its first node.
                for (int j = 0; j < splineNodeArray.GetLength(1); j += splineNodeArray.GetLength(1) / pieces){
                    interpolatedPart.Add(splineNodeArray[i, j]);
                    // Walks odd offsets inside a chunk two columns at a time. With a chunk of 6
                    // starting at 0, k takes 1 and 3, so the Beziers span columns 1–3 and 3–5, and
                    // column 0 is read as the node before k=1.
                    for(int k = j + 1;  k < j + splineNodeArray.GetLength(1) / pieces - 2; k += 2)
                    {
                        // Bezier receives, in this order, the node at k, the offset from the
                        // previous column to k, the offset from column k+2 to k+1, and the node at
                        // k+2.
                        Bezier bezier = new Bezier(splineNodeArray[i, k], splineNodeArray[i, k] - splineNodeArray[i, k - 1], splineNodeArray[i, k + 1] - splineNodeArray[i, k + 2], splineNodeArray[i, k + 2]);
                        // Samples t = 0, 1/32 … 31/32; t = 1 is then added separately so the curve
                        // reaches its end node.
                        for (int m = 0; m < resolution; m++) interpolatedPart.Add(bezier.GetPointAtTime((1f / resolution) * m));
                        interpolatedPart.Add(bezier.GetPointAtTime(1f));
                    }
                }
                // The row's last column is appended so the polyline ends on the final waypoint.
                interpolatedPart.Add(splineNodeArray[i, splineNodeArray.GetLength(1) - 1]);
                interpolated.Add(interpolatedPart.ToArray());

                float len = 0f;
                List<float> pr = new List<float>();
                pr.Add(0);
                // Running sum of segment lengths. For example, points at x = 0, 2 and 5 give
                // progress {0, 2, 5} and length 5.
                for(int m = 1; m < interpolatedPart.Count; m++)
                {
                    len += (interpolatedPart[m] - interpolatedPart[m - 1]).magnitude;
                    pr.Add(len);
                }
                lens.Add(len);
                prgs.Add(pr.ToArray());
            }
            this.progresses.Add(prgs);
            this.interpolatedPoints.Add(interpolated);
            this.lengths.Add(lens);
        }
    }

    private Quaternion prevRot = Quaternion.identity;
    /// <summary>
    /// Cached directions shared by all rows and grids of this instance. getRotation falls back to
    /// them when a trimmed direction is zero, so a degenerate segment repeats the last valid
    /// heading.
    /// </summary>
    private Vector3 lastForward1 = Vector3.forward;
    private Vector3 lastForward2 = Vector3.forward;

    /// <summary>
    /// A Output rotacio
    /// </summary>
	public Quaternion getRotation(int splineMeshNum, int spline, float distance, Transform localWorld) {
		float length = lengths[splineMeshNum][spline];
		float[] prg = progresses[splineMeshNum][spline];
		Vector3[] interpolated = interpolatedPoints[splineMeshNum][spline];

		int pointer = prg.Length / 2;
        // getIdx returns the first sample whose progress is at least distance, and stepping back
        // one makes pointer the start of the segment that contains distance. For example, progress
        // {0, 2, 5, 9} with distance 3 gives index 2, then pointer 1, which is the segment from 2
        // to 5.
        pointer = getIdx(0, prg.Length-1, distance, prg);
        if (pointer > 0)
            pointer--;
		Quaternion outRot = Quaternion.identity;
        Vector3 right;
        int modulo = prg.Length / Pieces;
        Vector3 worldRight = localWorld.right;
        Vector3 worldUp = localWorld.up;
        Vector3 worldForward = localWorld.forward;
		// Near the start, the heading comes from the row's first two raw waypoints rather than
		// from the sampled points.
		if (pointer < 1) {
            Vector3 fwd = (splineNodes[splineMeshNum][spline, 1] - splineNodes[splineMeshNum][spline, 0]).normalized;
            fwd = VectorCut(fwd);
            fwd.Normalize();
            if (fwd == Vector3.zero)
                fwd = lastForward1;
            lastForward1 = fwd;
            // Right is built from the transform's up. If fwd is parallel to up, the cross product
            // is zero and the transform's right is used instead; up is then recomputed so fwd,
            // right and up are perpendicular.
            right = Vector3.Cross(worldUp, fwd);
            right.Normalize();
			if (right == Vector3.zero)
				right = worldRight;
            worldUp = Vector3.Cross(fwd, right).normalized;
            outRot = Quaternion.LookRotation(fwd, worldUp);
        }
		else if (pointer >= interpolatedPoints[splineMeshNum][spline].GetLength(0) - 2)
        {
            // From the second-to-last sample onward the middle branch would read pointer + 2 past
            // the end, so the heading comes from the row's last two raw waypoints instead.
            Vector3 fwd = (splineNodes[splineMeshNum][spline, splineNodes[splineMeshNum].GetLength(1) - 1] - splineNodes[splineMeshNum][spline, splineNodes[splineMeshNum].GetLength(1) - 2]).normalized;
            fwd = VectorCut(fwd);
            fwd.Normalize();
            if (fwd == Vector3.zero)
                fwd = lastForward1;
            lastForward1 = fwd;
            right = Vector3.Cross(worldUp, fwd);
            right.Normalize();
			if (right == Vector3.zero)
				right = worldRight;
            worldUp = Vector3.Cross(fwd, right).normalized;
            outRot = Quaternion.LookRotation(fwd, worldUp);
        }
		else
        {
            // ratio is how far distance lies into the current segment. For example, progress 2 at
            // pointer, the next point 3 units away and distance 3.5 give 0.5; a zero-length
            // segment leaves it at 0.
            float distanceToNext = (interpolated[pointer + 1] - interpolated[pointer]).magnitude;
            float distanceToPrev = distance - prg[pointer];
            float ratio = 0;
            if (distanceToNext != 0)
                ratio = distanceToPrev / distanceToNext;

            Vector3 fwd = (interpolatedPoints[splineMeshNum][spline][pointer + 1] - interpolatedPoints[splineMeshNum][spline][pointer]).normalized;
            fwd = VectorCut(fwd);
            fwd.Normalize();
            if (fwd == Vector3.zero)
                fwd = lastForward1;
            lastForward1 = fwd;
            right = Vector3.Cross(worldUp, fwd);
            right.Normalize();
			if (right == Vector3.zero)
				right = worldRight;
            Vector3 up = Vector3.Cross(fwd, right).normalized;

            // The following segment's heading, with its own cached fallback in lastForward2.
            Vector3 fwd2 = (interpolatedPoints[splineMeshNum][spline][pointer + 2] - interpolatedPoints[splineMeshNum][spline][pointer + 1]).normalized;
            fwd2 = VectorCut(fwd2);
            fwd2.Normalize();
            if (fwd2 == Vector3.zero)
                fwd2 = lastForward2;
            lastForward2 = fwd2;
            right = Vector3.Cross(worldUp, fwd2);
            right.Normalize();
			if (right == Vector3.zero)
				right = worldRight;
            Vector3 up2 = Vector3.Cross(fwd2, right).normalized;

            if ((distance - prg[pointer]) / distanceToNext > 1)
                Debug.Log("Ratio: " + (distance - prg[pointer]) / distanceToNext);

			// Blends from the current segment's orientation toward the next one's as the position
			// moves through the segment, smoothing the turn at each sampled point.
			outRot = Quaternion.Slerp(Quaternion.LookRotation(fwd, up), Quaternion.LookRotation(fwd2, up2), ratio);
		}

        prevRot = outRot;
        return outRot;
    }

    /// <summary>
    /// Zeroes any component below 0.01 in magnitude so near-axis directions snap to the axis.
    /// Callers renormalize the result and treat an all-zero vector as unusable.
    /// </summary>
    private Vector3 VectorCut(Vector3 vector)
    {
        vector.x = (Mathf.Abs(vector.x) < 0.01f) ? 0 : vector.x;
        vector.y = (Mathf.Abs(vector.y) < 0.01f) ? 0 : vector.y;
        vector.z = (Mathf.Abs(vector.z) < 0.01f) ? 0 : vector.z;
        return vector;
    }

    /// <summary>
    /// Recursive binary search over the sorted progress array. It returns the lowest index whose
    /// value is at least value, or e when value exceeds every entry; a value at or below 0 returns
    /// 0.
    /// </summary>
    private int getIdx(int s, int e, float value, float[] prg)
    {
        if (e == s) return e;
        if (value <= prg[(s + e) / 2])
            return getIdx(s, (s + e) / 2, value, prg);
        else return getIdx((s + e) / 2 + 1, e, value, prg);
    }

    /// <summary>
    /// Plain proportion of the row's total length; for example, ratio 0.25 on a 40-unit row gives
    /// 10.
    /// </summary>
    public float GetDistance(int splineMeshNum, int spline, float ratio)
    {
        float lengthToCheck = lengths[splineMeshNum][spline];
        return lengthToCheck * ratio;
    }

	public float GetRatio(int splineMeshNum, int spline, float distance){
		float lengthToCheck = lengths[splineMeshNum][spline];
        // Number of segments between the row's sampled points.
        int pointsToCheck = interpolatedPoints[splineMeshNum][spline].Length - 1;
		float[] prg = progresses[splineMeshNum][spline];
		Vector3[] interpolated = interpolatedPoints[splineMeshNum][spline];

		int pointer = prg.Length / 2;
        pointer = getIdx(0, prg.Length-1, distance, prg);
        if (pointer > 0)
            pointer--;

		// Past the end of the row, the ratio is clamped to 1.
		if (distance > lengthToCheck)
			return 1;

		float distanceToPrev = distance - prg[pointer];
		float distanceToNext = (interpolated[pointer + 1] - interpolated[pointer]).magnitude;
		float ratio = distanceToPrev / distanceToNext;
		// The ratio is by sample index, not by length: each segment counts as 1/pointsToCheck
		// whatever its length. For example, 4 segments with the position halfway through segment 1
		// give 0.25 + 0.125 = 0.375.
		float outRatio = (float)pointer / pointsToCheck + ratio * (1f / pointsToCheck);

		return outRatio;
	}

    /// <summary>
    /// Maps a distance on one row to the matching distance on another row of the same grid. It
    /// finds the segment and fraction on spline, then applies that fraction to the same segment
    /// index in nextSpline's progress table, which must have at least pointer + 2 samples.
    /// </summary>
    public float GetRelativeDistance(int splineMeshNum, int spline, float distance, int nextSpline)
    {
        float lengthToCheck = lengths[splineMeshNum][spline];
        float[] qrg = progresses[splineMeshNum][spline];
        float[] prg = progresses[splineMeshNum][nextSpline];

        int pointer = qrg.Length / 2;
        pointer = getIdx(0, qrg.Length-1, distance, qrg);
        if (pointer > 0)
            pointer--;

        // Beyond the row's length, the method returns 1.
        if (distance > lengthToCheck)
            return 1;

        float distanceCurr = qrg[pointer + 1] - qrg[pointer];
        float ratio = (distance - qrg[pointer]) / distanceCurr;

        float distanceToPrev = distance - qrg[pointer];

        float outDistance = prg[pointer] + ratio * (prg[pointer + 1] - prg[pointer]);
        return outDistance;
    }

	/// <summary>
	/// Converts a 0–1 fraction of the row's length into a distance and delegates to getPos,
	/// discarding its success flag, so a fraction above 1 yields Vector3.zero.
	/// </summary>
	public Vector3 GetNormalizedPosition(int splineMeshNum, int spline, float ratio){
		float lengthToCheck = lengths[splineMeshNum][spline];
		float distance = lengthToCheck * ratio;
		bool success;
		return getPos (splineMeshNum, spline, distance, out success);
	}

    public Vector3 getPos(int splineMeshNum, int spline, float distance, out bool success){
		success = false;
		float lengthToCheck = lengths[splineMeshNum][spline];
		float[] prg = progresses[splineMeshNum][spline];
		Vector3[] interpolated = interpolatedPoints[splineMeshNum][spline];

		int pointer = prg.Length / 2;
        pointer = getIdx(0, prg.Length-1, distance, prg);
        if (pointer > 0)
            pointer--;

		// Past the end of the row, the result is Vector3.zero and success stays false.
		if (distance > lengthToCheck) 
			return Vector3.zero;

		float distanceToPrev = distance - prg[pointer];
		float distanceToNext = (interpolated[pointer + 1] - interpolated[pointer]).magnitude;
		success = true;

		// Vector3.Lerp clamps its factor to 0–1, so a negative distance returns the first sampled
		// point.
		return Vector3.Lerp (interpolated [pointer], interpolated [pointer + 1], distanceToPrev / distanceToNext);
	}
}

/// <summary>
/// Lazily created singleton that builds and caches one SplineInfo per map node.
/// </summary>
public class SplineManager
{
    private static SplineManager mgr;
    /// <summary>
    /// Cache keyed by MapNode.nodeIdentifier. Entries are never removed, so once a node has been
    /// read, later changes to its meshes are not picked up.
    /// </summary>
    private Dictionary<Guid, SplineInfo> segments = new Dictionary<Guid, SplineInfo>();

    private SplineManager() { } 

    public static SplineManager I
    {
        get
        {
            if (mgr == null)
                mgr = new SplineManager();
            return mgr;
        }
    }

    /// <summary>
    /// Passed unchanged to ImportSpline.GetWaypoints for every mesh.
    /// </summary>
    private static int num = 3;

    public SplineInfo this[MapNode m]
    {
        get
        {
            // On a miss, every Transform under RelatedNode, including RelatedNode's own, is
            // scanned for the SplineMesh tag.
            if (segments.ContainsKey(m.nodeIdentifier))
				return segments[m.nodeIdentifier];
			else {
                List<Vector3[,]> splines = new List<Vector3[,]>();
                Transform[] splinemeshes = m.RelatedNode.GetComponentsInChildren<Transform>();
				int pieces = 0;
                List<Vector3[]> worldOrientationArr = new List<Vector3[]>();

                foreach (Transform trans in splinemeshes)
                {
					if (trans.tag == "SplineMesh") {

						pieces++;

                        Vector3 towards = -m.RelatedNode.transform.position;
                        // Each tagged mesh becomes a waypoint grid. The direction passed in is the
                        // negated world position of the node, which points from the node toward
                        // the world origin.
                        splines.Add(ImportSpline.GetWaypoints(trans.gameObject.GetComponent<MeshFilter>().mesh, num, trans, towards));
                        // Records the node's axes once per mesh, so every entry holds the same
                        // three vectors.
                        worldOrientationArr.Add(new Vector3[] { m.RelatedNode.transform.right, m.RelatedNode.transform.up, m.RelatedNode.transform.forward });
					}
                }

				// First throws on an empty list, so at least one tagged child is required.
				Vector3[,] master = splines.First ();

				// Appends each further grid's columns after the master's. Rows come from the
				// master, so every grid needs at least as many rows; for example, two 3×12 grids
				// merge into a 3×24 grid.
				foreach (Vector3[,] points in splines.Skip(1)) {
					Vector3[,] copy = new Vector3[master.GetLength (0), master.GetLength (1) + points.GetLength (1)];
					for (int i = 0; i < copy.GetLength (0); i++) {
						for (int j = 0; j < master.GetLength (1); j++)
							copy [i, j] = master [i, j];
						for (int j = master.GetLength (1); j < copy.GetLength (1); j++)
							copy [i, j] = points [i, j - master.GetLength (1)];
					}
					master = copy;
				}

				splines.Clear ();
				// The list ends up holding one grid, so splineMeshNum is 0 for every query on this
				// SplineInfo. The pieces count lets the constructor split the columns back per
				// mesh.
				splines.Add (master);

				if (pieces > 0) {
					segments.Add (m.nodeIdentifier, new SplineInfo (splines, pieces));
					segments [m.nodeIdentifier].Pieces = pieces;
                    segments[m.nodeIdentifier].worldOrientation = worldOrientationArr;
                }
				return segments [m.nodeIdentifier];
			}
        }
    }
}
