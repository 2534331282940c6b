/// <summary>
/// Shared constants of the client.
/// </summary>
public static partial class Define
{
	/// <summary>
	/// Tutorial ids (UI_NoviceTeaching.CheckNovice): the explore map's teaching runs under 205.
	/// </summary>
	public static class ENoviceType
	{
		public const int Cloth = 205;
	}
}
