/*
 * Starts store purchases through the E758 controller and reads the integer status field from a
 * JSON purchase reply.
 */
using System.Collections.Generic;
using Tiny;
using UnityEngine;

public class GStoreKitManager : MonoBehaviour
{
    public static string mBuyPid = string.Empty;

    public static void BuyProduct(string pId)
    {
        mBuyPid = pId;

        string strRoleID = GData.mPlayerLoginInfo.serverGroupID.ToString();

        // The server group id fills both role arguments.
        GData.mE758Controller.E758Purchase(pId, strRoleID, strRoleID);
    }

    public static void GetBuyInfo(string buyInfo)
    {
        int result = 0;

        Dictionary<string, string> jSong = Json.Decode<Dictionary<string, string>>(buyInfo);

        int.TryParse(jSong["status"], out result);
    }
}
