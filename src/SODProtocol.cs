/*
 * Handles the server's replies for sign-in and entering the game. Each NetMsg method reads fields
 * from a PacketData in the order the server wrote them, then updates GData and GPlayerPrefs or
 * drives the login, message-box and character-creation screens. Reads are sequential, so skipping
 * or reordering a Get shifts every later value. The login reply stores the player ID before the
 * MFC socket connects, and a redirect reply reconnects the SOD socket to another server.
 */
using UnityEngine;

public partial class SODProtocol : MonoBehaviour
{
    void NetMsg_001_000(PacketData aMsg)
    {
        // The first byte selects the reply kind; any other value does nothing and leaves the rest
        // of the packet unread.
        switch (aMsg.Get<byte>())
        {
            case 0:
                if (aMsg.Get<byte>() == 1)
                    MonoSingleton<UI_Login>.Inst.wrongPassword();
                break;
            case 1:
                GData.mSODSocket.NowIsLogin = true;
                GData.mPlayerLoginInfo.playerID = aMsg.Get<uint>();
                GData.mPlayerLoginInfo.serverDataVer = aMsg.Get<ushort>();
                GData.mPlayerLoginInfo.serverGroupID = aMsg.Get<ushort>();
                GData.mPlayerLoginInfo.serverGSID = aMsg.Get<ushort>();
                GPlayerPrefs.AccountName = aMsg.Get<string>();
                GPlayerPrefs.Password = aMsg.Get<string>();
                //是否開啟NetMsg_008_002寶箱回收效果
                GData.mPlayerLoginInfo.treasureOpen = aMsg.Get<byte>() != 1;
                // Stores the IP of the socket that accepted this login in the saved preferences.
                GPlayerPrefs.GSIp = GData.mSODSocket.ConnectIp;
                // A sign-in through the SDK on the login screen: the account is joined to it (2/9), and its answer enters the game.
                if (GPlayerPrefs.HasLoginBRIVEDEX && MonoSingleton<UI_Login>.IsExist)
                    UI_Login.IngeritAccount();
                // The MFC login (MFCProtocol 1/1) sends the player ID received here
                if (GData.mMFCSocket.Connected == false)
                    GData.mMFCSocket.SocketConnect(GDefine.MFC_SERVER_IP, GDefine.MFC_SERVER_PORT);
                break;
            case 2:
                // This uint is read only to step past it, so the server ID after it is read
                // correctly.
                aMsg.Get<uint>();
                ushort serverID = aMsg.Get<ushort>();
                GPlayerPrefs.AccountName = aMsg.Get<string>();
                GPlayerPrefs.Password = aMsg.Get<string>();
                if (UISingleton<UI_Login>.ExistAndVisible)
                {
                    UISingleton<UI_Login>.CloseAndDestroy();
                    QuickLoadingEff.LoadingStart();
                }
                // Closes the login screen first if it is showing, then reconnects the same socket
                // to the IP looked up for serverID on port 5172.
                string serverIP = GData.mSODSocket.GetServerIP(serverID);
                GData.mSODSocket.SocketConnect(serverIP, 5172);
                break;
            case 3:
                // Case 3 acts only when GDefine._Debug is false and the login screen exists: SDK
                // sign-ins show message 151 and exit on its button, and the rest call LoginServer
                // again.
                if (GDefine._Debug)
                    break;

                if (!MonoSingleton<UI_Login>.IsExist)
                    break;

                if (GPlayerPrefs.HasLoginBRIVEDEX)
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(151, para =>
                    {
                        GFunction.ExitGame();
                    });
                    break;
                }
                MonoSingleton<UI_Login>.Inst.LoginServer();
                break;
        }
    }

    void NetMsg_001_001(PacketData aMsg)//Connect Complete!
    {
        // While the login screen is visible it handles the new connection; otherwise AutoLogin
        // signs in without it.
        if (MonoSingleton<UI_Login>.IsExist && MonoSingleton<UI_Login>.Inst.Visible)
        {
            MonoSingleton<UI_Login>.Inst.ConnectComplete();
            return;
        }
        GFunction.AutoLogin();
    }

    void NetMsg_001_009(PacketData aMsg)
    {
        uint value = aMsg.Get<uint>();
        // Sends the received uint back unchanged as message 1/9.
        PacketData SetPassMsg = new PacketData();
        SetPassMsg.Push<uint>(value);
        SetPassMsg.SendMsg(1, 9, true);
    }

    void NetMsg_001_010(PacketData aMsg)
    {
        GData.mSODSocket.StopWaitServer(true);

        byte msgType = aMsg.Get<byte>();
        // Example: msgType 3 looks up string 103; if that is empty, string 100 is formatted with
        // "3", so an unknown code still shows its number.
        string msgStr = GFunction.GetCommStr(100 + msgType);
        if (msgStr == string.Empty)
            msgStr = string.Format(GFunction.GetCommStr(100), msgType.ToString());
        else
            msgStr = string.Format(GFunction.GetCommStr(100), msgStr);

        // Type 9 leads to the app store; every other type offers a reconnect.
        if (msgType == 9)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(msgStr, GFunction.GoToAppStore);
            return;
        }
        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(msgStr, GData.mSODSocket.SocketReConnect);
    }

    void NetMsg_001_011(PacketData aMsg)
    {
        GData.CrossDay();
    }

    void NetMsg_001_020(PacketData aMsg)
    {
        byte result;
        result = aMsg.Get<byte>();
        // Only results 0 and 1 reach the login screen; other values are ignored.
        switch (result)
        {
            case 0:
                MonoSingleton<UI_Login>.Inst.checkAccountUseReturn(false);
                break;
            case 1:
                MonoSingleton<UI_Login>.Inst.checkAccountUseReturn(true);
                break;
        }
    }

    void NetMsg_002_001(PacketData aMsg)//進入遊戲
    {
        QuickLoadingEff.LoadingEnd();
        GData.mIsLoginServer = true;

        // During character creation, or once the tutorial flag is set, entering only closes the
        // login screen, and calls ReSendMsg first on a relogin.
        if (UISingleton<UI_CharacterCreate>.ExistAndVisible || GData.mIsNovice)
        {
            if (GData.IsSODReLogin)
                GData.mSODSocket.ReSendMsg();
            MonoSingleton<UI_Login>.DestroyInst();
            return;
        }

        // Otherwise the tutorial flag is set and its step reset to 0 before ChkEnterGame(0) runs.
        GData.mIsNovice = true;
        GData.mNoviceStep = 0;
        Main.mInst.ChkEnterGame(0);
    }

    void NetMsg_002_002(PacketData aMsg)
    {//創角報名幣檢查
        byte result;
        result = aMsg.Get<byte>();
        // Only result 1 acts: it reports the creation event and resumes the tutorial.
        switch (result)
        {
            case 0:
                break;
            case 1:
                AppsFlyerUtil.SentCharacterCreateSuccessEvent();
                // The character is created: the tutorial goes on from step 101.
                UI_NoviceTeaching.CheckNovice(-1, 101);
                break;
            default:
                break;
        }
    }
}
