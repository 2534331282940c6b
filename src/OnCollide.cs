/*
 * Turns trigger contacts into skill or item hits on the slot this object stands for.
 * OnTriggerEnter accepts only colliders whose EffectInfo lists this slot as a target, and only
 * when BattleSys.mAtkCmdInfo already holds the matching source/target/skill key. onSkill then
 * raises that key's counter and applies buff, damage, heal or other effects while the count stays
 * within the skill's or item's hitCount.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

using System.Runtime.CompilerServices;

public class OnCollide : MonoBehaviour
{
	/// <summary>
	/// Slot index parsed from the GameObject's name in Awake and narrowed to a byte.
	/// </summary>
	private ObscuredByte mStandIdx;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		mStandIdx = (byte)StringUtil.ToInt(gameObject.name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTriggerEnter(Collider collider)
	{
		// Any exception from the lookups or hit handling is swallowed, so that contact applies
		// nothing.
		try
		{
			TAtkCmdInfo atkCmdInfo = default(TAtkCmdInfo);
			EffectInfo component = collider.gameObject.GetComponent<EffectInfo>();
			if (component == null)
			{
				return;
			}
			if (!component.IsTargetInDic(mStandIdx))
			{
				return;
			}
			atkCmdInfo.sourceIdx = component.SourceIdx;
			atkCmdInfo.targetIdx = mStandIdx;
			atkCmdInfo.skillID = (int)component.SkillID;
			if (!BattleSys.mAtkCmdInfo.ContainsKey(atkCmdInfo))
			{
				return;
			}
			onSkill(atkCmdInfo, component.IsFatalSkill, component.HitSound, component.HitEffName, component.HitEffPos, component.HitEffRot, component.FreezeTime);
		}
		catch
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void onSkill(TAtkCmdInfo atkCmdInfo, bool isFatal, ushort hitSound, string hitEffName, Vector3 hitEffPos, Vector3 hitEffRot, float freezeTime = 0f)
	{
		// Targets flagged isChangeModel take no hits, and their counter is not advanced.
		if (BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(mStandIdx)].isChangeModel)
		{
			return;
		}
		// The counter rises before the limit check: with hitCount 2, the third contact makes it 3,
		// fails the check and applies nothing.
		BattleSys.mAtkCmdInfo[atkCmdInfo]++;
		byte hitCount;
		if ((byte)atkCmdInfo.sourceIdx == (byte)BattleConst.STAND_IDX_ITEM)
		{
			TItem itemData = GFunction.GetItemData((int)atkCmdInfo.skillID);
			hitCount = (byte)itemData.hitCount;
		}
		else
		{
			TSkill skillData = GFunction.GetSkillData((int)atkCmdInfo.skillID);
			hitCount = (byte)skillData.hitCount;
		}
		ushort skillEffID;
		if ((byte)atkCmdInfo.sourceIdx == (byte)BattleConst.STAND_IDX_ITEM)
		{
			TItem itemData = GFunction.GetItemData((int)atkCmdInfo.skillID);
			skillEffID = (ushort)itemData.skillEffID;
		}
		else
		{
			TSkill skillData = GFunction.GetSkillData((int)atkCmdInfo.skillID);
			skillEffID = (ushort)skillData.skillEffID;
		}
		if ((ushort)BattleSys.mAtkCmdInfo[atkCmdInfo] > hitCount)
		{
			return;
		}
		// The four checks are independent, so one effect ID can trigger several of these handlers
		// in the same hit.
		if (BattleSys.isBuffSkill(skillEffID))
		{
			BattleHit.onBuff((int)atkCmdInfo.skillID, (byte)atkCmdInfo.sourceIdx, (byte)atkCmdInfo.targetIdx, true, hitSound, hitEffName, hitEffPos, hitEffRot);
		}
		if (BattleSys.isAtkSkill(skillEffID))
		{
			BattleHit.onDamage((byte)atkCmdInfo.targetIdx, (byte)atkCmdInfo.sourceIdx, (int)atkCmdInfo.skillID, isFatal, hitSound, hitEffName, hitEffPos, hitEffRot, freezeTime);
		}
		if (BattleSys.isHealSkill(skillEffID))
		{
			BattleHit.onHeal((byte)atkCmdInfo.targetIdx, (byte)atkCmdInfo.sourceIdx, (int)atkCmdInfo.skillID, isFatal, hitSound);
		}
		if (BattleSys.isOtherSkill(skillEffID))
		{
			BattleHit.onOther((int)atkCmdInfo.skillID, (byte)atkCmdInfo.sourceIdx, (byte)atkCmdInfo.targetIdx, true, hitSound);
		}
	}
}
