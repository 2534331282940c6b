/// <summary>
/// Priority levels rise by one from NONE at 0 to FORCE at 3.
/// </summary>
public class L2DConst
{
	/// <summary>
	/// 优先级无.
	/// </summary>
	public const int PRIORITY_NONE = 0;

	/// <summary>
	/// 优先级：IDLE.
	/// </summary>
	public const int PRIORITY_IDLE = 1;

	/// <summary>
	/// 优先级：NORMAL.
	/// </summary>
	public const int PRIORITY_NORMAL = 2;

	/// <summary>
	/// 优先级：FORCE.
	/// </summary>
	public const int PRIORITY_FORCE = 3;
}
