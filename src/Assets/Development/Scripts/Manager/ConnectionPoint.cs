/*
 * Where a segment joins the next: edge, height step, field and spline lane.
 */
using System;

[Serializable]
public class ConnectionPoint
{
	public WorldDirection Direction = WorldDirection.North;
	public VerticalDirection Vertical = VerticalDirection.forward;
	public int Field;
	public int splineConnection;
}
