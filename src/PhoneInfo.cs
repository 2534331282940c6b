/*
 * Static helpers report device details: a fixed type code of 2, a byte parsed from the string
 * GAndroidKit.GetRooted returns, and Unity's device unique identifier.
 */
using UnityEngine;
using System;

public class PhoneInfo : MonoBehaviour
{
    private static bool GetIsImitator()
    {
        return GAndroidKit.GetIsImitator();
    }

    public static byte GetPhoneType()
    {
        byte PhoneTypeID = 0;
        if (1==1) PhoneTypeID = 2;
        return PhoneTypeID;
    }

    public static byte GetPhoneState()
    {
        byte StateValue = 0;
        // If the string is not a number from 0 to 255, TryParse fails and the method returns 0.
        if (Byte.TryParse(GAndroidKit.GetRooted(), out StateValue)) return StateValue;
        return StateValue;
    }

    public static string GetPhoneUDID()
    {
        return SystemInfo.deviceUniqueIdentifier.ToString();
    }
}
