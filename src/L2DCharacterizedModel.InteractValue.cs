/*
 * Reports how much an area has been interacted with by reading SensorRecord entries from
 * mSensorHistory and returning their touch value, their brush value or both added, as the
 * TouchType selects. Ids at or above TouchArea_PositiveObject_Start, ids 0 to 5 and the skirt each
 * read their own record. Other listed ids are pooled, so any member of a group returns the sum
 * over every recorded member of that group.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class L2DCharacterizedModel : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private float GetSensorGroupInteractValue(int areaId, L2DCharacterizedModel.TouchType type = L2DCharacterizedModel.TouchType.Total)
    {
        // A missing object record gives 0, while a missing single body area below gives -1. A type
        // that matches none of the four cases falls through to the area switch.
        if (areaId >= TouchArea_PositiveObject_Start)
        {
            if (!mSensorHistory.ContainsKey(areaId))
            {
                return 0f;
            }
            L2DCharacterizedModel.SensorRecord objectHistory = mSensorHistory[areaId];
            switch (type)
            {
                case L2DCharacterizedModel.TouchType.Total:
                    // For example, touch 1.5 and brush 0.5 return 2.
                    return objectHistory.touchValue + objectHistory.brushValue;
                case L2DCharacterizedModel.TouchType.Brush:
                    return objectHistory.brushValue;
                case L2DCharacterizedModel.TouchType.Touch:
                    return objectHistory.touchValue;
                case L2DCharacterizedModel.TouchType.Tap:
                    // Tap is always 0, since the record holds only touch and brush values.
                    return 0f;
            }
        }

        switch (areaId)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            // These areas are read one record at a time, with no pooling.
            case TouchArea_Skirt:
                {
                    if (!mSensorHistory.ContainsKey(areaId))
                    {
                        // Here -1 tells a missing record apart from a recorded value of zero.
                        return -1f;
                    }
                    L2DCharacterizedModel.SensorRecord areaHistory = mSensorHistory[areaId];
                    switch (type)
                    {
                        case L2DCharacterizedModel.TouchType.Touch:
                            return areaHistory.touchValue;
                        case L2DCharacterizedModel.TouchType.Tap:
                            return 0f;
                        case L2DCharacterizedModel.TouchType.Brush:
                            return areaHistory.brushValue;
                        case L2DCharacterizedModel.TouchType.Total:
                            return areaHistory.touchValue + areaHistory.brushValue;
                        // A type outside the four listed also yields -1.
                        default:
                            return -1f;
                    }
                }
            // Asking for 6 or for 7 gives the same combined reading of both.
            case 6:
            case 7:
                {
                    float sum = 0f;
                    bool found = false;
                    int[] keys = { 6, 7 };
                    foreach (int key in keys)
                    {
                        if (!mSensorHistory.ContainsKey(key))
                        {
                            continue;
                        }
                        L2DCharacterizedModel.SensorRecord history = mSensorHistory[key];
                        // Tap matches no case, so it adds nothing while still setting found, and
                        // the result stays 0.
                        switch (type)
                        {
                            case L2DCharacterizedModel.TouchType.Total:
                                sum += history.brushValue + history.touchValue;
                                break;
                            case L2DCharacterizedModel.TouchType.Brush:
                                sum += history.brushValue;
                                break;
                            case L2DCharacterizedModel.TouchType.Touch:
                                sum += history.touchValue;
                                break;
                        }
                        found = true;
                    }
                    // For example, if only 7 is recorded, with touch 2 and brush 1, Total returns
                    // 3. With neither recorded, sum stays 0, so both branches agree.
                    return found ? sum : 0f;
                }
            // Ids 8, 9 and the left shoulder share one reading. The right shoulder is not part of
            // this group.
            case 8:
            case 9:
            case TouchArea_Shoulder_L:
                {
                    float sum = 0f;
                    bool found = false;
                    // Any id added to the case labels above must also be added here, or its own
                    // record is ignored when it is asked for.
                    int[] keys = { 8, 9, TouchArea_Shoulder_L };
                    foreach (int key in keys)
                    {
                        if (!mSensorHistory.ContainsKey(key))
                        {
                            continue;
                        }
                        L2DCharacterizedModel.SensorRecord history = mSensorHistory[key];
                        switch (type)
                        {
                            case L2DCharacterizedModel.TouchType.Total:
                                sum += history.brushValue + history.touchValue;
                                break;
                            case L2DCharacterizedModel.TouchType.Brush:
                                sum += history.brushValue;
                                break;
                            case L2DCharacterizedModel.TouchType.Touch:
                                sum += history.touchValue;
                                break;
                        }
                        found = true;
                    }
                    return found ? sum : 0f;
                }
            // Arms and hands of both sides form one group, so asking for the right hand also
            // counts the left upper arm.
            case TouchArea_UpperArm_R:
            case TouchArea_UpperArm_L:
            case TouchArea_LowerArm_R:
            case TouchArea_LowerArm_L:
            case TouchArea_Hand_R:
            case TouchArea_Hand_L:
                {
                    float sum = 0f;
                    bool found = false;
                    int[] keys =
                    {
                        TouchArea_Hand_L,
                        TouchArea_Hand_R,
                        TouchArea_LowerArm_L,
                        TouchArea_LowerArm_R,
                        TouchArea_UpperArm_L,
                        TouchArea_UpperArm_R
                    };
                    // Every recorded key adds its share. For example, two recorded hands with
                    // brush 0.5 each return 1 for Brush.
                    foreach (int key in keys)
                    {
                        if (!mSensorHistory.ContainsKey(key))
                        {
                            continue;
                        }
                        L2DCharacterizedModel.SensorRecord history = mSensorHistory[key];
                        switch (type)
                        {
                            case L2DCharacterizedModel.TouchType.Total:
                                sum += history.brushValue + history.touchValue;
                                break;
                            case L2DCharacterizedModel.TouchType.Brush:
                                sum += history.brushValue;
                                break;
                            case L2DCharacterizedModel.TouchType.Touch:
                                sum += history.touchValue;
                                break;
                        }
                        found = true;
                    }
                    // Returns 0 when none of the six areas has a record.
                    return found ? sum : 0f;
                }
            default:
                // Any id not listed above, including any not covered by the object range, returns
                // 0 without a lookup.
                return 0f;
        }
    }
}
