/// <summary>
/// The stage scene: the story it plays.
/// </summary>
public class UI_Stage : MonoSingleton<UI_Stage>
{
	public int storyIdx;
}
