/// <summary>
/// Three coin preset kinds, numbered from 0 in this order.
/// </summary>
public enum ECoinPresetType
{
	STRAIGHT,
	JUMP,
	HORIZONTAL_WAVE,
}
