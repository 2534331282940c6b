/*
 * Runs the mail screen's write page, its list tabs, its content page and the choosing of mails and
 * packages. A mail is addressed either by picking a friend or, in reply mode, from the mail being
 * read, and it is sent only once it has a receiver and a title. The server's result code then
 * closes the write page or shows an error. A click on a mail row opens that mail, or in delete
 * mode checks or unchecks it, up to 10 at a time. Package rows are checked the same way, up to
 * MAX_PACKAGE_SELECT. mState decides which root object is visible, and both tab clicks also store
 * it in mLastState.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
public partial class UI_Mail : UISingleton<UI_Mail>
{
    /// <summary>
    /// In reply mode the receiver button and the title's collider are turned off, so the receiver
    /// and title copied from the mail being read cannot be changed; a new mail turns both back on.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetReplyMode(bool isReply)
    {
        if (isReply)
        {
            this.mMailWriteReceiverBtn.enabled = false;
            this.mMailWriteTitleTextCollider.enabled = false;
        }
        else
        {
            this.mMailWriteReceiverBtn.enabled = true;
            this.mMailWriteTitleTextCollider.enabled = true;
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateMailWrite()
    {
        // A friendId of 0 is taken to mean that no receiver has been chosen yet, so the label is
        // blanked; SendSendMailProtocol uses the same test to refuse sending.
        if (this.mMailWriteReceiverData.friendId == 0u)
        {
            this.mMailWriteReceiverText.text = string.Empty;
        }
        else
        {
            this.mMailWriteReceiverText.text = this.mMailWriteReceiverData.friendName;
        }
        // Finds the leader of the team in use: BattleTeamUse picks the team and leaderIdx picks
        // the slot in its charIdx. For example, with leaderIdx 2 the character index is
        // charIdx[2]. That character's portrait, rarity frame and profession icon are shown on the
        // write page.
        int i_cardIdx = GData.BattleTeam[(int)GData.mRoleData.BattleTeamUse].charIdx[GData.BattleTeam[(int)GData.mRoleData.BattleTeamUse].leaderIdx];
        TCharacterData tCharacterData = GFunction.FindCharacterByIndex(i_cardIdx);
        string text = GFunction.GetCharHeadPicName(Convert.ToUInt16(tCharacterData.CardID));
        this.mMailWriteRaritySprite.spriteName = GFunction.GetRarityFrame((int)tCharacterData.BattleData().rareVal, true);
        this.mMailWriteProfessionSprite.spriteName = GFunction.GetProfessionPic((byte)tCharacterData.BattleData().occuType);
        // The portrait loads in a coroutine, so it may appear after this method has returned.
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(this.mMailWriteMainTexture, text), false);
        // The page title uses one string for a reply and another for a new mail.
        if (this.mIsReplyMode)
        {
            MonoSingleton<UI_MainBottom>.Inst.changePageTitleNoEff(GFunction.GetCommStr(60022));
        }
        else
        {
            MonoSingleton<UI_MainBottom>.Inst.changePageTitleNoEff(GFunction.GetCommStr(60021));
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnClickMailWriteReceiverBtn(GameObject obj)
    {
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.friend_select, new System.Action(this.OnClickIconSender), 
            new System.Action(UI_Mail.OnClickRecvClose), string.Empty, true, 1);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnSelectReceiverCallback(TFriendData fData)
    {
        // Keeps a clone of the chosen friend's data rather than the passed object, then redraws
        // the receiver label and portrait.
        this.mMailWriteReceiverData = fData.Clone();
        this.UpdateMailWrite();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnClickMailWriteSendBtn(GameObject obj)
    {
        this.SendSendMailProtocol();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SendSendMailProtocol()
    {
        // Checks run in order, receiver first and then title. The first one that fails shows its
        // message and returns without sending; the content may be empty.
        if (this.mMailWriteReceiverData.friendId == 0u)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60012), null, new int[0]);
            return;
        }
        if (this.mMailWriteTitleText.value == string.Empty)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60013), null, new int[0]);
            return;
        }
        // The packet carries the receiver id, then the title, then the content. It is sent as
        // message 12/14, the socket is told to wait for the reply to that same message, and a
        // coroutine waits for the server.
        PacketData packetData = new PacketData();
        packetData.Push<uint>(Convert.ToUInt32(this.mMailWriteReceiverData.friendId), false);
        packetData.Push<string>(this.mMailWriteTitleText.value, false);
        packetData.Push<string>(this.mMailWriteContentText.value, false);
        packetData.SendMsg(12, 14, false);
        GData.mSODSocket.StartWaitServer(12, 14, packetData, null);
        CoroutineManager.StartCoroutineEx(this.WaitForServerResponse(null), false);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSendSendMailProtocolResult(int res)
    {
        // Code 0 means success and closes the level-1 page that OnClickMailWrite and the reply
        // button open. Codes 1 to 4 each show their own message. Any other code does nothing, so
        // the write page stays open.
        switch (res)
        {
            case 0:
                MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
                break;
            case 1:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60008), null, new int[0]);
                break;
            case 2:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60009), null, new int[0]);
                break;
            case 3:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60010), null, new int[0]);
                break;
            case 4:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60011), null, new int[0]);
                break;
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClickMailIcon(GameObject obj)
    {
        // The parent object's name holds the mail's absolute index in mMailList, and index % 6
        // gives its slot among the six visible rows. For example, index 14 maps to slot 2, and
        // that slot is redrawn only if 14 falls inside [mMailCurrentStartIndex,
        // mMailCurrentStartIndex + 6), such as with a start of 12.
        int num = StringUtil.ToInt(obj.transform.parent.name);
        int num2 = num % 6;
        // Outside delete mode the click opens the mail: its index is saved for the content page
        // and its content is requested.
        if (!this.mIsDeletingMail)
        {
            int num3 = StringUtil.ToInt(obj.transform.parent.name);
            this.mCurrentViewIndex = num3;
            this.SendGetOneMailContentProtocol(num3);
            return;
        }
        // The entry is read, its isChecked flag is changed, and it is written back at the end. A
        // selected index that is not visible only updates the list; its row picks up the flag when
        // it is next drawn.
        UI_Mail.TextMail textMail = this.mMailList[num];
        if (this.mMailSelectionList.Contains(num))
        {
            textMail.isChecked = false;
            this.mMailSelectionList.Remove(num);
            if (num >= this.mMailCurrentStartIndex && num < this.mMailCurrentStartIndex + 6)
            {
                this.mMailObjectAy[num2].SetCheck(false);
            }
        }
        else
        {
            // At 10 selected mails, further clicks on unchecked rows are ignored without any
            // message.
            if (this.mMailSelectionList.Count >= 10)
            {
                return;
            }
            textMail.isChecked = true;
            this.mMailSelectionList.Add(num);
            if (num >= this.mMailCurrentStartIndex && num < this.mMailCurrentStartIndex + 6)
            {
                this.mMailObjectAy[num2].SetCheck(true);
            }
        }
        this.mMailList[num] = textMail;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClickMailContent(GameObject obj)
    {
        // Does the same as OnClickMailIcon, for a click on a row's text area instead of its icon.
        int num = StringUtil.ToInt(obj.transform.parent.name);
        int num2 = num % 6;
        if (!this.mIsDeletingMail)
        {
            int currentViewIndex = StringUtil.ToInt(obj.transform.parent.name);
            this.mCurrentViewIndex = currentViewIndex;
            this.SendGetOneMailContentProtocol(this.mCurrentViewIndex);
            return;
        }
        UI_Mail.TextMail textMail = this.mMailList[num];
        if (this.mMailSelectionList.Contains(num))
        {
            textMail.isChecked = false;
            this.mMailSelectionList.Remove(num);
            if (num >= this.mMailCurrentStartIndex && num < this.mMailCurrentStartIndex + 6)
            {
                this.mMailObjectAy[num2].SetCheck(false);
            }
        }
        else
        {
            if (this.mMailSelectionList.Count >= 10)
            {
                return;
            }
            textMail.isChecked = true;
            this.mMailSelectionList.Add(num);
            if (num >= this.mMailCurrentStartIndex && num < this.mMailCurrentStartIndex + 6)
            {
                this.mMailObjectAy[num2].SetCheck(true);
            }
        }
        this.mMailList[num] = textMail;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClickMailWrite(GameObject obj)
    {
        // A new mail starts with reply mode off and with an empty title, content and receiver, so
        // nothing carries over from an earlier draft or reply.
        this.SetReplyMode(false);
        this.ResetWriteContent();
        this.ResetWriteReceiver();
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.mail_write, new System.Action(UI_Mail.OnClickWriteOpen), 
            new System.Action(UI_Mail.OnClickWriteClose), string.Empty, true, 1);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClickMailDeleteMode(GameObject obj)
    {
        // Leaving delete mode clears every checked mail through ResetMailSelection before the
        // control panel is redrawn.
        this.mIsDeletingMail = !this.mIsDeletingMail;
        if (!this.mIsDeletingMail)
        {
            this.ResetMailSelection();
        }
        this.UpdateMailControlPanel();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClickMailDeleteComfirm(GameObject obj)
    {
        // The confirm box opens only in delete mode and only with at least one mail selected. Its
        // confirm button calls OnMailDeleteComfirm, which sends the delete for the selected
        // indices.
        if (!this.mIsDeletingMail)
        {
            return;
        }
        if (this.mMailSelectionList.Count == 0)
        {
            return;
        }
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(GFunction.GetCommStr(60020), new UI_MsgBox.MsgBoxEvt(this.OnMailDeleteComfirm), null, true, new int[0]);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnMailDeleteComfirm(params int[] praAy)
    {
        this.SendDeleteSeletedMailProtocol();
    }
    private void ResetWriteContent()
    {
        this.mMailWriteTitleText.value = string.Empty;
        this.mMailWriteContentText.value = string.Empty;
    }
    private void ResetWriteReceiver()
    {
        // A fresh TFriendData is used here, and the 0-friendId checks treat it as having no
        // receiver.
        this.mMailWriteReceiverData = new TFriendData();
        this.mMailWriteReceiverText.text = string.Empty;
    }
    private void OnClickTabPackage(GameObject obj)
    {
        // Setting mState comes first, because UpdateTabDisplay and UpdateSharedInfo both read it.
        this.mState = UIMailState.Package;
        mLastState = this.mState;
        this.UpdateTabDisplay();
        this.UpdateSharedInfo();
    }
    private void OnClickTabMail(GameObject obj)
    {
        this.mState = UIMailState.Mail;
        mLastState = this.mState;
        this.UpdateTabDisplay();
        this.UpdateSharedInfo();
    }
    /// <summary>
    /// Shows the page of the current state: the two list tabs (the chosen one in the active look),
    /// the content page or the write page; while loading none of them.
    /// </summary>
    private void UpdateTabDisplay()
    {
        // The tab buttons and their background show only in the two list states. Each root is
        // active only in its own state, and in the loading state none of them is.
        bool isList = this.mState == UIMailState.Package || this.mState == UIMailState.Mail;
        GameObjectUtil.SetGobjActive(this.mTabButtonPackage.gameObject, isList);
        GameObjectUtil.SetGobjActive(this.mTabButtonMail.gameObject, isList);
        GameObjectUtil.SetGobjActive(this.mTabBackground, isList);
        GameObjectUtil.SetGobjActive(this.mPackageRoot, this.mState == UIMailState.Package);
        GameObjectUtil.SetGobjActive(this.mMailRoot, this.mState == UIMailState.Mail);
        GameObjectUtil.SetGobjActive(this.mMailContentRoot, this.mState == UIMailState.MailContent);
        GameObjectUtil.SetGobjActive(this.mMailWriteRoot, this.mState == UIMailState.MailWrite);
        bool isPackage = this.mState == UIMailState.Package;
        this.mTabButtonPackageLabel.color = isPackage ? this.mActiveLabelColor : this.mInactiveLabelColor;
        this.mTabButtonPackageSprite.spriteName = isPackage ? this.mActiveTabSpriteName : this.mInactiveTabSpriteName;
        // The Mail tab gets the active look whenever the state is not Package, but outside the
        // list states both tabs are hidden anyway.
        this.mTabButtonMailLabel.color = isPackage ? this.mInactiveLabelColor : this.mActiveLabelColor;
        this.mTabButtonMailSprite.spriteName = isPackage ? this.mInactiveTabSpriteName : this.mActiveTabSpriteName;
    }
    /// <summary>
    /// Fills the content page with the mail being read (mCurrentViewIndex).
    /// </summary>
    private void UpdateMailContent()
    {
        // An index outside the list leaves the page as it was.
        if (this.mCurrentViewIndex < 0 || this.mCurrentViewIndex >= this.mMailList.Count)
        {
            return;
        }
        UI_Mail.TextMail textMail = this.mMailList[this.mCurrentViewIndex];
        this.mMailContentSourceNameLabel.text = textMail.sourceName;
        this.mMailContentTitleLabel.text = textMail.title;
        this.mMailContentTimeLabel.text = this.GetTimeString(textMail.sendTime);
        this.mMailContentContentLabel.text = textMail.contents;
        // The sender's character id decides the rarity frame, the profession icon and the portrait
        // that is loaded in a coroutine.
        TBattleCharData battleCharData = GFunction.GetBattleCharData(Convert.ToUInt16(textMail.sourceCharId));
        this.mMailContentRaritySprite.spriteName = GFunction.GetRarityFrame((byte)battleCharData.rareVal, true);
        this.mMailContentProfessionSprite.spriteName = GFunction.GetProfessionPic((byte)battleCharData.occuType);
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(this.mMailContentMainTexture, GFunction.GetCharHeadPicName(Convert.ToUInt16(textMail.sourceCharId))), false);
    }
    /// <summary>
    /// Replying writes to the sender of the mail being read, under its title.
    /// </summary>
    private void OnClickMailContentReplyBtn(GameObject obj)
    {
        UI_Mail.TextMail textMail = this.mMailList[this.mCurrentViewIndex];
        this.SetReplyMode(true);
        this.ResetWriteContent();
        // The receiver is built from the mail's sourceId and sourceName, and the title is copied.
        // With the controls disabled by SetReplyMode(true), these values are what gets sent.
        this.mMailWriteReceiverData = new TFriendData();
        this.mMailWriteReceiverData.friendId = (uint)textMail.sourceId;
        this.mMailWriteReceiverData.friendName = textMail.sourceName;
        this.mMailWriteTitleText.value = textMail.title;
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.mail_write, new System.Action(UI_Mail.OnClickWriteOpen), 
            new System.Action(UI_Mail.OnClickWriteClose), string.Empty, true, 1);
    }
    /// <summary>
    /// Deletes the mail being read, through the same confirm box as the list's delete mode.
    /// </summary>
    private void OnClickMailContentDeleteBtn(GameObject obj)
    {
        // The selection is cleared and then holds only this mail, so the shared confirm path
        // deletes exactly this one. This works without turning on delete mode or passing the
        // checks in OnClickMailDeleteComfirm.
        this.ResetMailSelection();
        this.mMailSelectionList.Add(this.mCurrentViewIndex);
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(GFunction.GetCommStr(60020), new UI_MsgBox.MsgBoxEvt(this.OnMailDeleteComfirm), null, true, new int[0]);
    }
    /// <summary>
    /// Selects or unselects a package to receive, at most MAX_PACKAGE_SELECT at a time.
    /// </summary>
    private void OnClickPackageIcon(GameObject obj)
    {
        // Uses the same index and slot mapping as the mail rows. Package rows toggle on any click,
        // since there is no delete-mode test here.
        int num = StringUtil.ToInt(obj.transform.parent.name);
        int num2 = num % 6;
        UI_Mail.PackageMail packageMail = this.mPackageList[num];
        if (this.mPackageSelectionList.Contains(num))
        {
            packageMail.isChecked = false;
            this.mPackageSelectionList.Remove(num);
        }
        else
        {
            if (this.mPackageSelectionList.Count >= MAX_PACKAGE_SELECT)
            {
                return;
            }
            packageMail.isChecked = true;
            this.mPackageSelectionList.Add(num);
        }
        // The visible row is redrawn only when the package is on the current page, and the receive
        // panel is then refreshed with the new selection.
        if (num >= this.mPackageCurrentStartIndex && num < this.mPackageCurrentStartIndex + 6)
        {
            this.mPackageObjectAy[num2].SetCheck(packageMail.isChecked);
        }
        this.mPackageList[num] = packageMail;
        this.UpdatePackageReceivePanel();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnMailDragStart()
    {
        // The flag records that the mail list is being dragged, and OnMailDragEnd clears it.
        this.mIsMailDragging = true;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnMailDragEnd()
    {
        this.mIsMailDragging = false;
    }
}
