// Signed so WorldManager.ConnectionPosition can use them as offsets: North/South on the z edges, East/West on the x edges; North is the front (+z), East the right (+x).
public enum WorldDirection
{
	North = -1,
	East = -2,
	South = 1,
	West = 2,
}
