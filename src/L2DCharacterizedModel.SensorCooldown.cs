/*
 * Records each touch on the model and limits how much value any sensor group can take in at once.
 * AddTouchHistory updates the per-area counters in mSensorHistory when that area already has a
 * record, appends every touch to mTouchHistory, and then passes its value to
 * CheckSensorGroupInCooldown. Cooldown state lives in mTouchCooldownDic under keys from
 * GetCooldownKey. It is set when a group's running total reaches its limit, and the code here
 * clears it only when GetSensorGroupCooldownFactor is called after the cooldown time has passed.
 * GetSensorGroupInteractCount reads the per-area records back, summing some neighbouring areas,
 * and returns -1 when none of them has a record.
 */
using UnityEngine;
using DG.Tweening;
using System.Runtime.CompilerServices;

public partial class L2DCharacterizedModel : MonoBehaviour
{
    /// <summary>
    /// 添加监控参数
    /// </summary>
    /// <param name="areaId"></param>
    /// <param name="type"></param>
    private void AddTouchHistory(int areaId, TouchType type,float addValue)
    {
        // Records are never created here, so an area with no entry in mSensorHistory gets no
        // counts from this call, though the touch still goes into mTouchHistory and the cooldown
        // below.
        if (mSensorHistory.ContainsKey(areaId))
        {
            // The entry is read into a local, changed, and stored back at the end, so the change
            // holds even when SensorRecord is a value type.
            SensorRecord touchEventData = mSensorHistory[areaId];
            // Touch and Brush bump a count and accumulate addValue here; a Tap bumps only its
            // count.
            switch (type)
            {
                case TouchType.Tap:
                    touchEventData.tapCount++;
                    break;
                case TouchType.Touch:
                    touchEventData.touchCount++;
                    touchEventData.touchValue += addValue;
                    break;
                case TouchType.Brush:
                    touchEventData.brushCount++;
                    touchEventData.brushValue += addValue;
                    break;
            }
            // Every type is appended to typeList, so its length is the count
            // GetSensorGroupInteractCount returns for TouchType.Total.
            touchEventData.typeList.Add(type);

            mSensorHistory[areaId] = touchEventData;
        }

        // A new STouchConfig is appended on every call, whether or not the area has a record, so
        // mTouchHistory grows by one per touch in call order.
        STouchConfig touchData = new STouchConfig();
        touchData.areaId = areaId;
        touchData.type = type;
        touchData.addValue = addValue;

        mTouchHistory.Add(touchData);

        // The cooldown is fed after the touch is recorded, so the touch that pushes a group over
        // its limit is still kept in both histories, and addValue reaches the cooldown unscaled.
        CheckSensorGroupInCooldown(areaId,addValue);
    }

    /// <summary>
    /// Both hands and arms, both legs, and the neck with the shoulders each share one cooldown;
    /// other areas and held objects stand alone. Gains and losses cool down apart.
    /// </summary>
    private static int GetCooldownKey(int areaId, bool isNegative)
    {
        int groupId = areaId;
        // This range test relies on the ids from TouchArea_UpperArm_R to TouchArea_Hand_L being
        // consecutive, and any area id that falls between them joins this group.
        if (areaId >= TouchArea_UpperArm_R && areaId <= TouchArea_Hand_L)
            groupId = TouchArea_UpperArm_R;
        else if (areaId == TouchArea_Leg_L)
            groupId = TouchArea_Leg_R;
        else if (areaId == TouchArea_Shoulder_R || areaId == TouchArea_Shoulder_L)
            groupId = TouchArea_Neck;

        // Loss keys are shifted by one so a loss on group 0 maps to -1 and never collides with a
        // gain on group 0. For example, group 5 gives key 5 for gains and -6 for losses.
        return isNegative ? -groupId - 1 : groupId;
    }

    /// <summary>
    /// Adds a touch's value to its sensor group. A group that has taken SINGLE_GROUP_ADD_VALUE_MAX
    /// cools down: for VALUE_REACH_MAX_COOLDOWN seconds its touches count VALUE_REACH_MAX_FACTOR.
    /// </summary>
    private void CheckSensorGroupInCooldown(int areaId, float addValue)
    {
        // A value of exactly zero counts as a gain, since 0f < 0f is false.
        int key = GetCooldownKey(areaId, addValue < 0f);
        CacheValueInfo info;
        // On a miss TryGetValue leaves info at its default, with currentTotal and timeStart at
        // zero, so only factor must be set to mark the group as not cooling.
        if (!mTouchCooldownDic.TryGetValue(key, out info))
            info.factor = 1f;

        // Nothing adds up while the group is cooling down.
        if (info.factor < 1f)
            return;

        // Gains and losses both add their magnitude, so a loss of -3 adds 3 to the total under the
        // loss key.
        info.currentTotal += Mathf.Abs(addValue);
        // With a limit of 10 and touches of 4 each, the totals run 4, 8, 12. The third touch
        // starts the cooldown, and the 2 above the limit is dropped because the total is reset to
        // zero rather than reduced by the limit.
        if (info.currentTotal >= SINGLE_GROUP_ADD_VALUE_MAX)
        {
            info.currentTotal = 0f;
            // The start time comes from mInternalTimer, the same clock
            // GetSensorGroupCooldownFactor compares against.
            info.timeStart = mInternalTimer;
            info.factor = VALUE_REACH_MAX_FACTOR;
        }
        // The write-back stores the changed copy and also creates the entry on a group's first
        // touch.
        mTouchCooldownDic[key] = info;
    }

    private float GetSensorGroupCooldownFactor(int areaId, bool isNegative)
    {
        // Uses the same key as CheckSensorGroupInCooldown, so callers must pass the sign the touch
        // was recorded with to read the matching cooldown.
        int key = GetCooldownKey(areaId, isNegative);
        CacheValueInfo info;
        // A missing entry, or one that is not cooling, means the touch has full effect.
        if (!mTouchCooldownDic.TryGetValue(key, out info) || info.factor >= 1f)
            return 1f;

        // The cooldown ends lazily here. Nothing else in this code restores factor, so until this
        // method is called after the time has passed, CheckSensorGroupInCooldown keeps ignoring
        // the group's touches.
        if (mInternalTimer - info.timeStart >= VALUE_REACH_MAX_COOLDOWN)
        {
            // currentTotal was zeroed when the cooldown began, so the group counts afresh from its
            // next touch.
            info.factor = 1f;
            mTouchCooldownDic[key] = info;
            return 1f;
        }
        // While the group is cooling, the reduced factor is returned unchanged for the whole
        // period and does not ramp back up.
        return info.factor;
    }

    /// <summary>
    /// 获取部位交互总次数
    /// </summary>
    /// <param name="areaId">部位Id</param>
    /// <param name="type">交互类型</param>
    /// <returns></returns>
    private int GetSensorGroupInteractCount(int areaId,TouchType type = TouchType.Total)
    {
        // Object ids at or above TouchArea_PositiveObject_Start are counted alone. Here -1 means
        // the area has no record, unlike 0, which means a record with no interactions of that
        // type.
        if (areaId >= TouchArea_PositiveObject_Start)
        {
            if (!mSensorHistory.ContainsKey(areaId))
                return -1;

            SensorRecord objectHis = mSensorHistory[areaId];
            // A type outside these four returns nothing here and falls through to the area switch
            // below.
            switch (type)
            {
                case TouchType.Touch:
                    return objectHis.touchCount;
                case TouchType.Tap:
                    return objectHis.tapCount;
                case TouchType.Brush:
                    return objectHis.brushCount;
                case TouchType.Total:
                    return objectHis.typeList.Count;
            }
        }

        switch(areaId)
        {
            case TouchArea_Hand_L:
            case TouchArea_Hand_R:
            case TouchArea_UpperArm_L:
            case TouchArea_UpperArm_R:
            case TouchArea_LowerArm_L:
            case TouchArea_LowerArm_R:

                {
                    // hasHand separates the case where some arm or hand area has a record, even
                    // one with zero counts, from the case where none has, which ends in -1.
                    bool hasHand = false;
                    int sum = 0;

                    switch (type)
                    {
                        // Sums the typeList lengths of all six arm and hand areas, so a touch on
                        // any one of them raises the total returned for every one of them.
                        case TouchType.Total:

                            if (mSensorHistory.ContainsKey(TouchArea_Hand_L))
                            {
                                SensorRecord handHis = mSensorHistory[TouchArea_Hand_L];
                                sum += handHis.typeList.Count;
                                hasHand = true;
                            }

                            if (mSensorHistory.ContainsKey(TouchArea_Hand_R))
                            {
                                SensorRecord handHis = mSensorHistory[TouchArea_Hand_R];
                                sum += handHis.typeList.Count;
                                hasHand = true;
                            }

                            if (mSensorHistory.ContainsKey(TouchArea_UpperArm_R))
                            {
                                SensorRecord handHis = mSensorHistory[TouchArea_UpperArm_R];
                                sum += handHis.typeList.Count;
                                hasHand = true;
                            }

                            if (mSensorHistory.ContainsKey(TouchArea_UpperArm_L))
                            {
                                SensorRecord handHis = mSensorHistory[TouchArea_UpperArm_L];
                                sum += handHis.typeList.Count;
                                hasHand = true;
                            }

                            if (mSensorHistory.ContainsKey(TouchArea_LowerArm_L))
                            {
                                SensorRecord handHis = mSensorHistory[TouchArea_LowerArm_L];
                                sum += handHis.typeList.Count;
                                hasHand = true;
                            }

                            if (mSensorHistory.ContainsKey(TouchArea_LowerArm_R))
                            {
                                SensorRecord handHis = mSensorHistory[TouchArea_LowerArm_R];
                                sum += handHis.typeList.Count;
                                hasHand = true;
                            }

                            if (hasHand)
                                return sum;
                            break;
                        case TouchType.Brush:
                        case TouchType.Touch:
                        case TouchType.Tap:

                            {
                                sum = 0;

                                if (mSensorHistory.ContainsKey(TouchArea_Hand_L))
                                {
                                    SensorRecord handHis = mSensorHistory[TouchArea_Hand_L];
                                    // The nested conditional picks touchCount for Touch and
                                    // tapCount for Tap, and brushCount for Brush, the only type
                                    // left in this case.
                                    sum += type == TouchType.Touch ? handHis.touchCount : type == TouchType.Tap ? handHis.tapCount : handHis.brushCount;
                                    hasHand = true;
                                }

                                if (mSensorHistory.ContainsKey(TouchArea_Hand_R))
                                {
                                    SensorRecord handHis = mSensorHistory[TouchArea_Hand_R];
                                    sum += type == TouchType.Touch ? handHis.touchCount : type == TouchType.Tap ? handHis.tapCount : handHis.brushCount;
                                    hasHand = true;
                                }

                                if (mSensorHistory.ContainsKey(TouchArea_UpperArm_R))
                                {
                                    SensorRecord handHis = mSensorHistory[TouchArea_UpperArm_R];
                                    sum += type == TouchType.Touch ? handHis.touchCount : type == TouchType.Tap ? handHis.tapCount : handHis.brushCount;
                                    hasHand = true;
                                }

                                if (mSensorHistory.ContainsKey(TouchArea_UpperArm_L))
                                {
                                    SensorRecord handHis = mSensorHistory[TouchArea_UpperArm_L];
                                    sum += type == TouchType.Touch ? handHis.touchCount : type == TouchType.Tap ? handHis.tapCount : handHis.brushCount;
                                    hasHand = true;
                                }

                                if (mSensorHistory.ContainsKey(TouchArea_LowerArm_L))
                                {
                                    SensorRecord handHis = mSensorHistory[TouchArea_LowerArm_L];
                                    sum += type == TouchType.Touch ? handHis.touchCount : type == TouchType.Tap ? handHis.tapCount : handHis.brushCount;
                                    hasHand = true;
                                }

                                if (mSensorHistory.ContainsKey(TouchArea_LowerArm_R))
                                {
                                    SensorRecord handHis = mSensorHistory[TouchArea_LowerArm_R];
                                    sum += type == TouchType.Touch ? handHis.touchCount : type == TouchType.Tap ? handHis.tapCount : handHis.brushCount;
                                    hasHand = true;
                                }

                                if (hasHand)
                                    return sum;
                                break;
                            }
                    }
                }


                // Reached when no arm or hand area has a record, or when the type is none of the
                // four, and the method then returns -1 at its end.
                break;
            // Areas 6 and 7 share one count: asking for either returns the sum over both records,
            // or -1 if neither has one.
            case 6:
            case 7:
                {
                    bool hasPart = false;
                    int sum = 0;

                    // A record adds nothing for an unknown type but still sets hasPart, so such a
                    // call returns 0 rather than -1.
                    if (mSensorHistory.ContainsKey(6))
                    {
                        SensorRecord partHis = mSensorHistory[6];
                        switch (type)
                        {
                            case TouchType.Tap:
                                sum += partHis.tapCount;
                                break;
                            case TouchType.Touch:
                                sum += partHis.touchCount;
                                break;
                            case TouchType.Brush:
                                sum += partHis.brushCount;
                                break;
                            case TouchType.Total:
                                sum += partHis.typeList.Count;
                                break;
                        }
                        hasPart = true;
                    }

                    if (mSensorHistory.ContainsKey(7))
                    {
                        SensorRecord partHis = mSensorHistory[7];
                        switch (type)
                        {
                            case TouchType.Tap:
                                sum += partHis.tapCount;
                                break;
                            case TouchType.Touch:
                                sum += partHis.touchCount;
                                break;
                            case TouchType.Brush:
                                sum += partHis.brushCount;
                                break;
                            case TouchType.Total:
                                sum += partHis.typeList.Count;
                                break;
                        }
                        hasPart = true;
                    }

                    if (hasPart)
                        return sum;
                    return -1;
                }
            // Areas 8, 9 and TouchArea_Shoulder_L are summed the same way across all three of
            // their records.
            case 8:
            case 9:
            case TouchArea_Shoulder_L:
                {
                    bool hasPart = false;
                    int sum = 0;

                    if (mSensorHistory.ContainsKey(8))
                    {
                        SensorRecord partHis = mSensorHistory[8];
                        switch (type)
                        {
                            case TouchType.Tap:
                                sum += partHis.tapCount;
                                break;
                            case TouchType.Touch:
                                sum += partHis.touchCount;
                                break;
                            case TouchType.Brush:
                                sum += partHis.brushCount;
                                break;
                            case TouchType.Total:
                                sum += partHis.typeList.Count;
                                break;
                        }
                        hasPart = true;
                    }

                    if (mSensorHistory.ContainsKey(9))
                    {
                        SensorRecord partHis = mSensorHistory[9];
                        switch (type)
                        {
                            case TouchType.Tap:
                                sum += partHis.tapCount;
                                break;
                            case TouchType.Touch:
                                sum += partHis.touchCount;
                                break;
                            case TouchType.Brush:
                                sum += partHis.brushCount;
                                break;
                            case TouchType.Total:
                                sum += partHis.typeList.Count;
                                break;
                        }
                        hasPart = true;
                    }

                    if (mSensorHistory.ContainsKey(TouchArea_Shoulder_L))
                    {
                        SensorRecord partHis = mSensorHistory[TouchArea_Shoulder_L];
                        switch (type)
                        {
                            case TouchType.Tap:
                                sum += partHis.tapCount;
                                break;
                            case TouchType.Touch:
                                sum += partHis.touchCount;
                                break;
                            case TouchType.Brush:
                                sum += partHis.brushCount;
                                break;
                            case TouchType.Total:
                                sum += partHis.typeList.Count;
                                break;
                        }
                        hasPart = true;
                    }

                    if (hasPart)
                        return sum;
                    return -1;
                }
            // These areas and TouchArea_Skirt are counted alone, like held objects.
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case TouchArea_Skirt:
                {
                    if (!mSensorHistory.ContainsKey(areaId))
                        return -1;

                    SensorRecord areaHis = mSensorHistory[areaId];
                    switch (type)
                    {
                        case TouchType.Touch:
                            return areaHis.touchCount;
                        case TouchType.Tap:
                            return areaHis.tapCount;
                        case TouchType.Brush:
                            return areaHis.brushCount;
                        case TouchType.Total:
                            return areaHis.typeList.Count;
                    }
                    // Reached only when the type is none of the four.
                    return -1;
                }
        }

        // Any area id not matched above ends here, as does an object id asked for with an unknown
        // type.
        return -1;
    }
}
