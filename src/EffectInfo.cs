/*
 * Records one skill hit: the skill, its source index, an optional hit sound, a hit effect name
 * with its position and rotation, and a freeze time. SetEffectInfo sets all of these together, and
 * getters read them back. The target list becomes a dictionary of flags, so IsTargetInDic reports
 * each target as newly hit at most once per SetEffectInfo call.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectInfo : MonoBehaviour
{
    private ushort mSkillID;
    private byte mSourceIdx;
    /// <summary>
    /// Maps each target index to whether IsTargetInDic has already reported it; SetEffectInfo
    /// rebuilds it from scratch on every call.
    /// </summary>
    private Dictionary<byte, bool> mTargetDic;
    private bool mIsFatalSkill;
    private ushort mHitSound;
    private int mHitEffID;
    private string mHitEffName;
    private Vector3 mHitEffPos;
    private Vector3 mHitEffRot;
    private float mFreezeTime;

    public ushort SkillID
    {
        get { return mSkillID; }
    }

    public byte SourceIdx
    {
        get { return mSourceIdx; }
    }

    public bool IsFatalSkill
    {
        get { return mIsFatalSkill; }
    }

    public ushort HitSound
    {
        get { return mHitSound; }
    }

    public string HitEffName
    {
        get { return mHitEffName; }
    }

    public int HitEffID
    {
        get { return mHitEffID; }
    }

    public Vector3 HitEffPos
    {
        get { return mHitEffPos; }
    }

    public Vector3 HitEffRot
    {
        get { return mHitEffRot; }
    }

    public float FreezeTime
    {
        get { return mFreezeTime; }
    }

    public void SetEffectInfo(ushort skillID, byte sourceIdx, List<byte> targetList, bool isFatal)
    {
        SetEffectInfo(skillID, sourceIdx, targetList, isFatal, 0, string.Empty, Vector3.zero, Vector3.zero, 0);
    }

    public void SetEffectInfo(ushort skillID, byte sourceIdx, List<byte> targetList, bool isFatal, ushort hitSound)
    {
        SetEffectInfo(skillID, sourceIdx, targetList, isFatal, hitSound, string.Empty, Vector3.zero, Vector3.zero, 0);
    }

    public void SetEffectInfo(ushort skillID, byte sourceIdx, List<byte> targetList, bool isFatal, string hitEff, Vector3 hitEffPos, Vector3 hitEffRot)
    {
        SetEffectInfo(skillID, sourceIdx, targetList, isFatal, 0, hitEff, hitEffPos, hitEffRot, 0);
    }

    /// <summary>
    /// Every overload ends here, so each call overwrites all the fields it sets. targetList must
    /// not be null because its Count is read, and duplicate indices collapse into one entry that
    /// starts unflagged.
    /// </summary>
    public void SetEffectInfo(ushort skillID, byte sourceIdx, List<byte> targetList, bool isFatal, ushort hitSound, string hitEff, Vector3 hitEffPos, Vector3 hitEffRot, float freezeTime = 0f)
    {
        mSkillID = skillID;
        mSourceIdx = sourceIdx;
        mIsFatalSkill = isFatal;
        mHitSound = hitSound;
        mHitEffName = hitEff;
        mHitEffPos = hitEffPos;
        mHitEffRot = hitEffRot;
        mFreezeTime = freezeTime;

        mTargetDic = new Dictionary<byte, bool>();
        for (int i = 0; i < targetList.Count; i++)
        {
            if (!mTargetDic.ContainsKey(targetList[i]))
            {
                mTargetDic.Add(targetList[i], false);
            }
        }
    }

    public bool IsTargetInDic(byte idx)
    {
        // Returns true only the first time a listed index is asked about; later calls for that
        // index, and any index not in the list, return false. With targets {2, 5}: 5 gives true, 5
        // again gives false, and 7 gives false.
        if (mTargetDic.ContainsKey(idx) == true)
        {
            if (mTargetDic[idx] == true)
            {
                return false;   
            }

            // 한 번만 체크
            mTargetDic[idx] = true;
            return true;
        }

        return false;
    }
}
