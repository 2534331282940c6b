/*
 * Describes one frontier reward: its kind, item, required points and two rank parameters whose
 * meaning depends on the kind. The bool constructor zeroes everything, which sets the kind to 0,
 * the first-time reward.
 */
using System.Runtime.CompilerServices;

//============================================================
//!< フロンティア報酬情報
//------------------------------------------------------------
public struct TFrontierReward
{
	public byte rewardKind;	      //!< 0: 初回 1:定期
	public ushort itemId;           //!< id
	public int rewardPoint;        //!< 必要PT
	public int rewardRankParm1;    //!< 初回は必要ランク
	public int rewardRankParm2;    //!< 初回は対戦相手ランク

	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TFrontierReward( bool aFlag )
	{
		rewardKind = 0;
		itemId = 0;
		rewardPoint = 0;
		rewardRankParm1 = 0;
		rewardRankParm2 = 0;
	}
}
