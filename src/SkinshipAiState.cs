/// <summary>
/// Two-valued state marker; NONE, listed first, is the default zero value.
/// </summary>
public enum SkinshipAiState
{
	NONE,
	SUCC
}
