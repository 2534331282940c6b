/// <summary>
/// The home screen's secret codes: NUM1, the first, fixes the Live2D group (UI_Home.ReloadRandomL2D).
/// </summary>
public enum ESecretCode
{
	NUM1 = 1,
}
