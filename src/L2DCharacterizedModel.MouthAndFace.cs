/*
 * Handles brushing and touching on the mouth, face and hand areas. Each handler takes a base value
 * for the area and touch type, scales it by the sensor-group cooldown factor, stores it in
 * mLastAdd, then applies it to mood, affection and satisfaction and logs it with AddTouchHistory.
 * When mIsT2D is set, the handler plays one T2D expression and returns. Otherwise it runs
 * CheckDefaultIdle and picks one reaction by mood band, with the cut points -80, -20, 20 and 60.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ユーザーの行動から変化する姿勢を差分管理するクラス
/// </summary>
public partial class L2DCharacterizedModel : MonoBehaviour
{
    #region ユーザーアクション
    /// <summary>
    /// Mouseエリアへのブラッシング
    /// </summary>
    /// <param name="areaId">タッチされたエリアのID</param>
	[System.Runtime.CompilerServices.MethodImpl(
		System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnBrushMouse(int areaId)
    {
        // Base amount for this area under the Brush type, before the sign flip and cooldown
        // scaling below.
        float add = GetAddValue(areaId, L2DCharacterizedModel.TouchType.Brush);
        // Brushing the mouth always subtracts, so it lowers mood, affection and satisfaction by
        // the scaled amount.
        add = -add;
        // The cooldown factor is requested with true here. The face handlers pass false, and the
        // mouth touch passes true only when the touch is not long.
        float theta = GetSensorGroupCooldownFactor(areaId, true);
        add *= theta;
        // The signed, cooldown-scaled value is kept as the last change before it is applied to
        // mood, affection and satisfaction.
        mLastAdd = add;
        SetHappyValue(GetHappyValue() + add);
        SetAffection(GetAffection() + add);
        SatisfyValue += add;
        AddTouchHistory(areaId, L2DCharacterizedModel.TouchType.Brush, add);

        // The T2D branch returns before the pose timer and PlayAction steps, so in that mode
        // mPoseChangeTimer is left unchanged by this handler.
        if (mIsT2D)
        {
            PlayExpression(L2DCharacterizedModel.T2DExpression.Irritated);
            return;
        }

        // Takes one frame's time off the pose-change timer on each call, before the idle check
        // runs.
        mPoseChangeTimer -= Time.deltaTime;
        CheckDefaultIdle();
        // mHappy is read after SetHappyValue has run, so the band follows the mood with this
        // stroke included. The -20 band plays a different first action, which uses
        // TouchArea_LowerArm_L and a false flag.
        if (mHappy < -20f)
            PlayAction(2, TouchArea_LowerArm_L, 0, 0, 2.0f, 0, 0, 0, 6, 1.5f, false, false);
        else if (mHappy < 20f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
        else if (mHappy < 60f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
        else
            PlayAction(0, 0, 0, TouchArea_Shoulder_L, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
    }

    /// <summary>
    /// Mouseエリアへのタッチ
    /// </summary>
    /// <param name="areaId">タッチされたエリアのID</param>
	[System.Runtime.CompilerServices.MethodImpl(
		System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnTouchMouse(int areaId)
    {
        float add = GetAddValue(areaId, L2DCharacterizedModel.TouchType.Touch);
        // The long-touch choice uses satisfaction from before this touch changes it. For example,
        // 79.9 counts as short even if this touch pushes it past 80.
        bool isLongTouch = mSatisfyValue >= 80f;
        // The cooldown flag is the inverse of isLongTouch, so only short touches pass true.
        float theta = GetSensorGroupCooldownFactor(areaId, !isLongTouch);
        add *= theta;
        // Below 80 satisfaction a mouth touch lowers mood, affection and satisfaction; at or
        // above it the same value raises them. For example, an add of 3 scaled by 0.5 becomes -1.5
        // when not long, +1.5 when long.
        if (!isLongTouch)
            add = -add;
        mLastAdd = add;
        SetHappyValue(GetHappyValue() + add);
        SetAffection(GetAffection() + add);
        SatisfyValue += add;
        AddTouchHistory(areaId, L2DCharacterizedModel.TouchType.Touch, add);

        if (mIsT2D)
        {
            // In T2D mode a long touch shows Like and a short one shows Shouganai, and no pose
            // action runs.
            if (isLongTouch)
                PlayExpression(L2DCharacterizedModel.T2DExpression.Like);
            else
                PlayExpression(L2DCharacterizedModel.T2DExpression.Shouganai);
            return;
        }

        mPoseChangeTimer -= Time.deltaTime;
        CheckDefaultIdle();
        // The long and short tables differ only in the fourth argument, 8 versus 9. Within each
        // table the below -80 and below -20 bands issue the same call.
        if (isLongTouch)
        {
            if (mHappy < -80f)
                PlayAction(0, 0, 0, 8, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
            else if (mHappy < -20f)
                PlayAction(0, 0, 0, 8, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
            else if (mHappy < 20f)
                PlayAction(0, 0, 0, 8, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
            else if (mHappy < 60f)
                PlayAction(0, 0, 0, 8, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
            else
                PlayAction(0, 0, 0, 8, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
        }
        else
        {
            if (mHappy < -80f)
                PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
            else if (mHappy < -20f)
                PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
            else if (mHappy < 20f)
                PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
            else if (mHappy < 60f)
                PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
            else
                PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
        }
    }

    /// <summary>
    /// Faceエリアへのブラッシング
    /// </summary>
    /// <param name="id">タッチされたエリアのID</param>
	[System.Runtime.CompilerServices.MethodImpl(
		System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnBrushFace(int id)
    {
        // Unlike the mouth brush, the face brush keeps the value's sign, so with a positive base
        // value it raises mood, affection and satisfaction.
        float add = GetAddValue(id, L2DCharacterizedModel.TouchType.Brush);
        float theta = GetSensorGroupCooldownFactor(id, false);
        add *= theta;
        mLastAdd = add;
        SetHappyValue(GetHappyValue() + add);
        SetAffection(GetAffection() + add);
        SatisfyValue += add;
        AddTouchHistory(id, L2DCharacterizedModel.TouchType.Brush, add);

        if (mIsT2D)
        {
            PlayExpression(L2DCharacterizedModel.T2DExpression.Question);
            return;
        }

        mPoseChangeTimer -= Time.deltaTime;
        CheckDefaultIdle();
        // This uses the same mood-band action table as the short mouth touch.
        if (mHappy < -80f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
        else if (mHappy < -20f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
        else if (mHappy < 20f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
        else if (mHappy < 60f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
        else
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
    }

    /// <summary>
    /// Faceエリアへのタッチ
    /// </summary>
    /// <param name="_areaId">タッチされたエリアのID</param>
	[System.Runtime.CompilerServices.MethodImpl(
		System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnTouchFace(int _areaId)
    {
        // Apart from recording the Touch type in the value lookup and history, this matches
        // OnBrushFace step for step.
        float add = GetAddValue(_areaId, L2DCharacterizedModel.TouchType.Touch);
        float theta = GetSensorGroupCooldownFactor(_areaId, false);
        add *= theta;
        mLastAdd = add;
        SetHappyValue(GetHappyValue() + add);
        SetAffection(GetAffection() + add);
        SatisfyValue += add;
        AddTouchHistory(_areaId, L2DCharacterizedModel.TouchType.Touch, add);

        if (mIsT2D)
        {
            PlayExpression(L2DCharacterizedModel.T2DExpression.Question);
            return;
        }

        mPoseChangeTimer -= Time.deltaTime;
        CheckDefaultIdle();
        if (mHappy < -80f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
        else if (mHappy < -20f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
        else if (mHappy < 20f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
        else if (mHappy < 60f)
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
        else
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
    }

    /// <summary>
    /// 手へのブラッシング
    /// </summary>
    /// <param name="areaId">タッチされたエリアのID</param>
	[System.Runtime.CompilerServices.MethodImpl(
		System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnBrushHand(int areaId)
    {
        float add = GetAddValue(areaId, L2DCharacterizedModel.TouchType.Brush);
        // The mood-gating direction is sampled before this touch moves the mood, so a stroke
        // that carries the mood across -20 still uses the old side.
        bool direction = GetHappyValue() >= -20f;
        // The hand uses false for the cooldown flag in every case, unlike the mouth handlers.
        float theta = GetSensorGroupCooldownFactor(areaId, false);
        add *= theta;
        mLastAdd = add;
        SetHappyValue(GetHappyValue() + add);
        // Mood and satisfaction change on every call, but affection changes only when the mood was
        // at or above -20 before this stroke. For example, at a mood of -25 affection stays put
        // even though the mood rises.
        if (direction)
            SetAffection(GetAffection() + add);
        SatisfyValue += add;
        AddTouchHistory(areaId, L2DCharacterizedModel.TouchType.Brush, add);

        if (mIsT2D)
        {
            // Only one expression is played per call: Question below -20, Happy below 60 and Like
            // otherwise.
            if (mHappy < -20f)
                PlayExpression(L2DCharacterizedModel.T2DExpression.Question);
            else if (mHappy < 60f)
                PlayExpression(L2DCharacterizedModel.T2DExpression.Happy);
            else
                PlayExpression(L2DCharacterizedModel.T2DExpression.Like);
            return;
        }

        // Unlike the other handlers, the hand brush does not count down mPoseChangeTimer before
        // the idle check.
        CheckDefaultIdle();
        // Reads this area's history entry, which AddTouchHistory has just updated. The number of
        // entries in its typeList selects which reaction table runs.
        var effect = mSensorHistory[areaId];
        // When the history holds anything other than exactly one type entry, the mood-band
        // reaction plays. At 60 or above it calls mModel.PlayEmo(5) directly instead of
        // PlayAction.
        if (effect.typeList.Count != 1)
        {
            if (mHappy < -80f)
                PlayAction(0, 0, 0, TouchArea_LowerArm_L, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
            else if (mHappy < -20f)
                PlayAction(0, 0, 0, 1, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
            else if (mHappy < 20f)
                PlayAction(0, 0, 0, 2, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
            else if (mHappy < 60f)
                PlayAction(0, 0, 0, 5, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
            else
                mModel.PlayEmo(5);
        }
        else
        {
            // With exactly one type entry, every band plays the same first-part action (4, 8,
            // duration 1.0, flag false). Only the second expression id varies: 6, 1, 2 or 5 as the
            // mood rises.
            if (mHappy < -20f)
                PlayAction(4, 8, 0, 0, 1.0f, 0, 0, 0, 6, 1.5f, false, false);
            else if (mHappy < 20f)
                PlayAction(4, 8, 0, 0, 1.0f, 0, 0, 0, 1, 1.5f, false, false);
            else if (mHappy < 60f)
                PlayAction(4, 8, 0, 0, 1.0f, 0, 0, 0, 2, 1.5f, false, false);
            else
                PlayAction(4, 8, 0, 0, 1.0f, 0, 0, 0, 5, 1.5f, false, false);
        }
    }
    #endregion
}
