using UnityEngine;

// Cubic Bezier from p0 to p3; p1 and p2 are the handles as offsets from p0 and p3.
public class Bezier
{
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;

	public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
	{
		p0 = v0;
		p1 = v1;
		p2 = v2;
		p3 = v3;
	}

	public Vector3 GetPointAtTime(float t)
	{
		float u = 1f - t;
		// The handles are offsets, so the absolute control points are p0 + p1 and p3 + p2.
		return p0 * (u * u * u) + (p0 + p1) * (3f * u * u * t) + (p3 + p2) * (3f * u * t * t) + p3 * (t * t * t);
	}
}
