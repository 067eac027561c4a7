/// <summary>
/// Three collider choices: NONE (0), then BOX_C and MESH_C.
/// </summary>
public enum EColliders
{
	NONE,
	BOX_C,
	MESH_C,
}
