/// <summary>
/// Holds one motion group, MOR_MOTION_MORALE, with the explicit value 1.
/// </summary>
public enum MorMotionGroup
{
	MOR_MOTION_MORALE = 1
}
