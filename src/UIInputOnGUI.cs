/// <summary>
/// Empty behaviour whose only effect is making Unity keep a UIInput component on the same
/// GameObject.
/// </summary>
[UnityEngine.RequireComponent(typeof(UIInput))]
public class UIInputOnGUI : UnityEngine.MonoBehaviour
{
}
