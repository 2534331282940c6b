/// <summary>
/// The teaching checks of the screens.
/// </summary>
public class UI_TeachCheckControl
{
	/// <summary>
	/// The teaching chapter a screen checks: the exploration novice chapter and the battle setting's
	/// first-time teaching.
	/// </summary>
	public static class eTCType
	{
		public const int EXPLORE = 203;
		public const int BATTLE_SETTING = 215;
	}
}
