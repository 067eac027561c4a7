// Height step of a connection: y = value * 20.
public enum VerticalDirection
{
	forward = 0,
	down = -1,
	up = 1,
}
