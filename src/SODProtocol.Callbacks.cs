#if UNITY_WEBPLAYER ||UNITY_WEBGL ||UNITY_ANDROID ||UNITY_IOS
#define USE_NATIVE_SOCKET
#endif
using System.Collections.Generic;
using UnityEngine;

public struct TCommands
{
    public byte[] RecPacket;
    public TNetMsg[] Cmds;
    public int CmdHead;
    public int CmdTail;

    public TCommands(int PacketSize, int CommandSize)
    {
        RecPacket = new byte[PacketSize];
        Cmds = new TNetMsg[CommandSize];
        CmdHead = 0;
        CmdTail = 0;
    }
}


public partial class SODProtocol : MonoBehaviour {

    // Message box and page callbacks, built once by the handlers
    private static UI_MsgBox.MsgBoxEvt sShowHomepageMsg, sRecordInfirmaryTime, sRecordInfirmaryTimeOneReleased, sRecordInfirmaryTimeManyReleased, sResuzeEPSearchStart, sResuzeEPSearchCancel, sOnEmptyReportNoticeClose, sReceiveSpecialApproach, sUpdateExploreList, sChangeVoId;
    private static System.Action sInitFrontier, sDestroyFrontier;

    // The card of a 5/36 reply, for its message box
    private sealed class InfirmaryCardMsg
    {
        public int cardidx;
        public void OnInfirmaryFinished(params int[] param) { InfirmaryFinished(cardidx, param); }
    }

    // The requesting player of a 15/4 reply, for its message boxes
    private sealed class FriendRequestMsg
    {
        public uint playerid;
        public void OnFriendReceiveCombine(params int[] param) { FriendReceveCombine(playerid); }
        public void OnFriendCombineReceive(params int[] param) { FriendCombineReveive(playerid); }
    }

    private static void RefreshInvite(int[] p)
    {
        if (UISingleton<UI_Invite>.ExistAndVisible) MonoSingleton<UI_Invite>.Inst.UpdateInviteUI();
    }
    private static void RecordInfirmaryTime(int[] p)
    {
        UI_Infirmary.SetInfirmaryTime();
    }
    private static void ResuzeEP(int[] p)
    {
        UI_MainBottom.Inst.closeLvAPage(1);
    }

    // The empty explore report page's notice closes with nothing more, as the rank report's does (8/3)
    private static void OnEmptyReportNoticeClose(params int[] p)
    {
    }

    private static void ReceiveSpecialApproach(int[] p)
    {
        GData.mIsShowHint = false;
    }
    private static void RobOutterChest(int[] param)
    {
        UI_MainBottom.Inst.closeLvAPage(1);
    }
    private static void GetFightRobChest(int[] param)
    {
        UI_Fight.sendToGetRobItem();
    }
    private static void CloseLvPay(int[] param)
    {
        if (UI_LvPresent.ExistAndVisible) UI_LvPresent.Inst.ReveiveBuy();
    }
    private static void ShowTurnTable()
    {
        UI_RotaryTable.Inst.Show(true);
    }
    private static void DestroyTurnTable()
    {
        UI_RotaryTable.CloseAndDestroy();
    }
    private static void ShowCharInfo()
    {
        UI_CharacterInfomation.Inst.Show(true);
    }
    private static void DestroyCharInfo()
    {
        UI_CharacterInfomation.CloseAndDestroy();
    }
    private static void UpdateExploreList(int[] param)
    {
        if (UI_ExploreList.ExistAndVisible)
            UI_ExploreList.Inst.UpdateList();
    }
    private static void ChangeVoId(int[] param)
    {
        if (UI_ExploreList.ExistAndVisible)
            UI_ExploreList.Inst.UpdateList();
    }
    private static void InitFrontier()
    {
        UI_Frontier.Inst.OpenFrontierInfo();
    }
    private static void DestroyFrontier()
    {
        UI_Frontier.CloseAndDestroy();
    }
    private static void DestroyDefence()
    {
        UI_Defence.DestroyInst();
    }
    private static int Cmp(TDefenceBoard info1, TDefenceBoard info2)
    {
        if (info1.point < info2.point)
            return 1;
        else if (info1.point == info2.point)
            return 0;
        else
            return -1;
    }
    private static void ShowHomepage()
    {
        UI_Home.Inst.Show(true);
    }
    private static void InfirmaryFinished(int cardidx, int[] param)
    {
        if (UI_Infirmary.ExistAndVisible)
        {
            GData.mInfirmaryDataList.Remove(cardidx);
            UI_Infirmary.Inst.ReviceServerData();
        }
    }
    private static void GetTurnTableComein(byte kind, ushort pointid, ushort id)
    {
        MonoSingleton<UI_Map_M>.Inst.RecievePoint(kind, pointid, id);
    }
    private static void GetFleetMove(ushort pointid)
    {
        MonoSingleton<UI_Map_M>.Inst.RePositionCharacter(pointid);
    }
    private static void FriendReceveCombine(uint playerid)
    {
        MonoSingleton<UI_Friend>.Inst.AgreeOrRefuse(playerid);
    }
    private static void FriendCombineReveive(uint playerid)
    {
        MonoSingleton<UI_Friend>.Inst.AgreeOrRefuse(playerid);
    }
    private static void DefenceMainBeenElected(ushort defenceID, double resTime)
    {
        MonoSingleton<UI_Defence>.Inst.openDefenceMain(defenceID, resTime);
    }
}
