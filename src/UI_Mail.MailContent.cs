/*
 * Rebuilds the window's package and mail lists from the global mailboxes, and opens the mail
 * content page, first asking the server for a mail's content when it has not been received yet. A
 * server answer to deleting mails rebuilds the lists, then resets both scrolls, the shared info
 * and the selection.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;

public partial class UI_Mail : UISingleton<UI_Mail>
{



    #region [RecvProtocol]



    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSendDeleteSelectedMailProtocolResult()
    {
        UpdateTempData();

        ResetMailScroll();
        ResetPackageScroll();

        UpdateSharedInfo();

        ResetMailSelection();
    }

    #endregion




    #region [SendProtocol]





    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SendGetOneMailContentProtocol(int index)
    {
        // An index past the global mailbox means the displayed list is stale, so the data is
        // refreshed and nothing is requested.
        if (GData.PlayerMailBox.Count <= index)
        {
            RefreshData();
            return;
        }

        TTextMail curMail = GData.PlayerMailBox[index];


        // The serial check catches a global mailbox whose order changed since mMailList was built,
        // even when the index is still in range.
        if (curMail.serialNum != mMailList[index].serialNum)
        {
            RefreshData();
            return;
        }


        // Content already received opens the page directly, with no request; the first callback
        // shows the content, the second refreshes the data.
        if (curMail.isReceivedContent == true)
        {
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(
                EPage.MAIL_CONTENT,
                delegate
                {
                    _ = new PacketData();

                    OnClickShowMailContent();
                },
                delegate
                {
                    RefreshData();
                },
                string.Empty,
                true,
                1);
            return;
        }


        {
            PacketData data = new PacketData();

            // Convert.ToByte throws OverflowException for an index outside 0 to 255, and
            // Convert.ToUInt32 throws for a negative serial number.
            data.Push(Convert.ToByte(mMailList[index].idx));
            data.Push(Convert.ToUInt32(mMailList[index].serialNum));


            // The same code pair is used to send and to register the wait; the coroutine then
            // calls the result handler.
            data.SendMsg(12, 12);
            GData.mSODSocket.StartWaitServer(12, 12, data);

            CoroutineManager.StartCoroutineEx(WaitForServerResponse(OnSendGetOneMailContentProtocolResult));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnSendGetOneMailContentProtocolResult()
    {
        UpdateTempData();

        {
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(
                EPage.MAIL_CONTENT,
                delegate
                {
                    _ = new PacketData();

                    OnClickShowMailContent();
                },
                delegate
                {
                    RefreshData();
                },
                string.Empty,
                true,
                1);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateTempData()
    {
        // Current time in server terms: UTC plus the stored server-client gap.
        DateTime curTime = DateTime.UtcNow + GData.mServerClientTimeGap;


        mPackageList.Clear();
        mMailList.Clear();

        for (int i = 0; i < GData.PlayerPackageBox.Count; i++)
        {
            PackageMail curPM = new PackageMail(true);

            curPM.commonData = GData.PlayerPackageBox[i].commonData.Clone();

            curPM.idx = GData.PlayerPackageBox[i].idx;
            curPM.serialNum = GData.PlayerPackageBox[i].serialNum;


            curPM.title = GData.PlayerPackageBox[i].titleText;
            curPM.contents = GData.PlayerPackageBox[i].descText;


            curPM.sendTime = GData.PlayerPackageBox[i].time;


            curPM.expireTime = GData.PlayerPackageBox[i].expireTime;
            // A zero or negative duration marks the package as never expiring. Otherwise
            // expireTime is overwritten with the time left: sent 10:00 with 2 hours gives 30
            // minutes left at 11:30, while at 12:30 the result is negative and the package is
            // skipped.
            if (curPM.expireTime.TotalSeconds <= 0)
            {
                curPM.isNoExpire = true;
            }
            else
            {
                DateTime getTime = GData.PlayerPackageBox[i].time;
                DateTime lastTime = getTime + GData.PlayerPackageBox[i].expireTime;
                curPM.expireTime = lastTime.Subtract(curTime);

                if (curPM.expireTime.TotalSeconds < 0)
                {
                    continue;
                }
            }

            mPackageList.Add(curPM);
        }

        for (int i = 0; i < GData.PlayerMailBox.Count; i++)
        {
            TextMail curPM = new TextMail(true);

            curPM.idx = GData.PlayerMailBox[i].idx;
            curPM.serialNum = GData.PlayerMailBox[i].serialNum;




            curPM.title = GData.PlayerMailBox[i].titleText;
            curPM.contents = GData.PlayerMailBox[i].contentText;


            // Mail sendTime stores elapsed age from the current time, while packages keep the raw
            // send time.
            curPM.sendTime = curTime.Subtract(GData.PlayerMailBox[i].time);
            curPM.sourceId = GData.PlayerMailBox[i].sourceId;
            curPM.sourceName = GData.PlayerMailBox[i].sourceName;
            curPM.sourceCharLv = GData.PlayerMailBox[i].sourceCharLv;
            curPM.sourceCharId = GData.PlayerMailBox[i].sourceCharId;
            curPM.isUnread = GData.PlayerMailBox[i].isUnread;


            mMailList.Add(curPM);
        }
    }



    #endregion



}
