/*
 * Keeps two parallel arrays, one for levels and one for a parameter, with one slot per facility.
 * Both are sized to len, so a facility uses the same index in each.
 */
using System.Runtime.CompilerServices;

//--------------------------
// ギルド施設レベル情報
//--------------------------
public struct TGuildFacilityData
{
	public int[] facilityLv;
	public ushort[] facilityParm1;

	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
	[MethodImpl( MethodImplOptions.NoInlining )]
	public TGuildFacilityData( int len )
	{
		// A negative len throws OverflowException; zero gives two empty arrays.
		facilityLv = new int[len];
		facilityParm1 = new ushort[len];
	}
}
