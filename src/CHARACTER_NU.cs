/// <summary>
/// Prefixes of the team labels: the leader label has none, as the other team screens write it.
/// </summary>
public static class CHARACTER_NU
{
	public const string letterL = "";
}
