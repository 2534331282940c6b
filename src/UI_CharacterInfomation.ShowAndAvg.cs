/*
 * Runs the character info panel's show and hide lifecycle and replays a character's story scenes.
 * On show it resets timers and load flags, then loads only the assets the current page needs. On
 * hide it tears down models, textures and previews, then may call SendChangeEquipment and send a
 * lock change to the server. Story buttons are matched by their position in an array to an unlock
 * entry. That entry then queues scene ids in mAvgList, opens the map, or shows a message; OnAvgEnd
 * steps through the queue and restores the panels when it runs out.
 */
using UnityEngine;
using System;
using DG.Tweening;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // mCurrentIdx must index into mDataList; if it does not, nothing below is reset or
            // loaded.
            if (mDataList.Count > mCurrentIdx)
            {
                GameObjectUtil.SetGobjActive(mLeftBtn.gameObject, mIsMultiple);
                GameObjectUtil.SetGobjActive(mRightBtn.gameObject, mIsMultiple);
            }
            else
            {
                return;
            }

            // These are set to -1 on both show and hide, but mL2DForcePlayTime is reset only here,
            // on show.
            mVoice2Timer = -1f;
            mL2DBlushTimer = -1f;
            mL2DForcePlayTime = -1f;
            OppaiContinueTouchCount = 0;

            UpdateBagCache();

            // SetPage runs before CheckLoad because CheckLoad picks its assets from mLastPage.
            SetPage(mLastPage);

            SetCharInfo(mDataList[mCurrentIdx]);

            // Clearing every loaded flag makes CheckLoad load fresh assets for the current
            // character; the hide branch clears them too.
            mIsL2DLoaded = false;
            mIsCharLoaded = false;
            mIsCharNeedReload = false;
            mIsL2DneedReload = false;
            mIsBgLoaded = false;
            mIsBgNeedReload = false;

            CheckLoad();

            // Novice step 410 is checked first; step 419 is checked only when that call returns
            // false.
            if (GData.mIsNovice)
            {
                if (!UI_NoviceTeaching.CheckNovice(204, 410))
                {
                    UI_NoviceTeaching.CheckNovice(204, 419);
                }
            }
        }
        else
        {
            mVoice2Timer = -1f;
            mL2DBlushTimer = -1f;
            OppaiContinueTouchCount = 0;

            mIsL2DLoaded = false;
            mIsCharLoaded = false;
            mIsCharNeedReload = false;
            mIsL2DneedReload = false;
            mIsBgLoaded = false;
            mIsBgNeedReload = false;

            // Both models have their voice faded before release; the Live2D model unloads in a
            // coroutine, while the touch model is unloaded and destroyed at once.
            if (mLive2DModel)
            {
                mLive2DModel.FadeVoice(0f, 0.5f);
                CoroutineManager.StartCoroutineEx(mLive2DModel.SafeUnLoadAndDestroy());
            }

            if (mTouch2DModel)
            {
                mTouch2DModel.FadeVoice(0f, 0.5f);
                mTouch2DModel.UnLoad();
                Destroy(mTouch2DModel.gameObject);
            }

            if (mBackground.mainTexture)
            {
                mBackground.mainTexture = null;
            }

            if (mSkillPreviewChar != null)
            {
                Destroy(mSkillPreviewChar.gameObject);
            }

            if (mSkillPreviewTarget != null)
            {
                Destroy(mSkillPreviewTarget.gameObject);
            }

            GameObjectUtil.SetGobjActive(mItemHintRootObject, false);

            // The cleanup above runs even with an invalid index, but the server updates below need
            // a valid current character.
            if (mDataList.Count <= mCurrentIdx)
            {
                return;
            }

            // mIsToSkipSend suppresses exactly one equipment send and is consumed here either way.
            if (mIsEquipmentChanged && !mIsToSkipSend)
            {
                SendChangeEquipment();
            }

            if (mIsToSkipSend)
            {
                mIsToSkipSend = false;
            }

            TCharacterData tempData = mDataList[mCurrentIdx];
            // A lock packet is sent only when the panel's isLock differs from the stored Lock
            // value.
            if (tempData.Lock != isLock)
            {
                byte lockFlag = 0;
                PacketData packet = new PacketData();
                ushort cardId = (ushort)mDataList[mCurrentIdx].CardID;
                // Packet layout is ushort 1, byte 1, bag order, bag index, card id, then the lock
                // flag (1 locked, 0 unlocked), sent as message 2, 20.
                packet.Push<ushort>(1);
                packet.Push<byte>(1);
                if (isLock)
                {
                    lockFlag = 1;
                }
                packet.Push<byte>(GFunction.GetCardBagOrder((int)mDataList[mCurrentIdx].Index));
                packet.Push<byte>(GFunction.GetCardBagIndex((int)mDataList[mCurrentIdx].Index));
                packet.Push<ushort>(cardId);
                packet.Push<byte>(lockFlag);
                packet.SendMsg(2, 20, false);

                // The cached character is fetched by bag Index, given the new lock and written
                // back without waiting for a reply.
                TCharacterData lockData = GFunction.FindCharacterByIndex((int)mDataList[mCurrentIdx].Index);
                lockData.Lock = isLock;
                GFunction.SetCharacterData(lockData);
            }
        }
    }

    /// <summary>
    /// Story-type pages need the Live2D model and background, while Skill and Equip need the
    /// character preview; any other page loads nothing. Each flag is set before its load so
    /// repeated calls do not load twice.
    /// </summary>
    private void CheckLoad()
    {
        switch (mLastPage)
        {
            case EInfoPage.Intro:
            case EInfoPage.File:
            case EInfoPage.Resistance:
            case EInfoPage.Story:
                if (!mIsL2DLoaded)
                {
                    mIsL2DLoaded = true;
                    TCharacterData tempData = mDataList[mCurrentIdx];
                    SetCharL2D(tempData.CardID);
                }
                if (!mIsBgLoaded)
                {
                    mIsBgLoaded = true;
                    LoadBg();
                }
                break;
            case EInfoPage.Skill:
            case EInfoPage.Equip:
                if (!mIsCharLoaded)
                {
                    mIsCharLoaded = true;
                    SetCharPreview();
                }
                break;
        }
    }

    /// <summary>
    /// Replays the story scene bound to the clicked story button.
    /// </summary>
    private void OnClickReplayBtn(GameObject obj)
    {
        int stageIdx = -1;
        TCardCollectInfo card;
        if (mDataList.Count <= mCurrentIdx)
            return;
        // The clicked object's position in mStoryBtnAy becomes the story slot; an unknown object
        // exits.
        for (int storyIdx = 0; storyIdx < mStoryBtnAy.Length; storyIdx++)
        {
            if (obj == mStoryBtnAy[storyIdx].gameObject)
            {
                stageIdx = storyIdx;
                break;
            }
        }
        if (stageIdx == -1)
            return;

        TCharacterData charData = mDataList[mCurrentIdx];
        TBattleCharData cardMemory = charData.BattleData();
        card = GFunction.GetCardCollectInfo(cardMemory.npcID);
        // An npcId of 0 means no collection info exists for this character.
        if (card.npcId == 0)
            return;

        // With mIsMeet, slot 0 plays the meet scene and later slots shift down by one, so button 2
        // uses unlockInfo[1]; without it, button 2 uses unlockInfo[2].
        if (mIsMeet)
        {
            if (stageIdx == 0)
                PlayMeetAvg((ushort)card.meetAVG);
            else
                AnalyizeAvg(Convert.ToInt32(card.unlockInfo[stageIdx - 1].stageId));
        }
        else
        {
            AnalyizeAvg(Convert.ToInt32(card.unlockInfo[stageIdx].stageId));
        }
    }

    /// <summary>
    /// Collects, in step then event order, every nonzero praValAy[0] and praValAy[2] of the stage's
    /// main events. For example, events {5,_,0} and {0,_,7} queue 5 then 7.
    /// </summary>
    private void AnalyizeAvg(int stageId)
    {
        if (!GFunction.ChkStageID(stageId))
            return;
        TStageData stageDt = GFunction.GetStageData(stageId);
        mAvgList.Clear();
        for (int i = 0; i < stageDt.stageStepDataAy.Length; i++)
        {
            for (int j = 0; j < stageDt.stageStepDataAy[i].mainEvtCompAy.Length; j++)
            {
                if (stageDt.stageStepDataAy[i].mainEvtCompAy[j].praValAy[0] != 0)
                    mAvgList.Add(stageDt.stageStepDataAy[i].mainEvtCompAy[j].praValAy[0]);
                if (stageDt.stageStepDataAy[i].mainEvtCompAy[j].praValAy[2] != 0)
                    mAvgList.Add(stageDt.stageStepDataAy[i].mainEvtCompAy[j].praValAy[2]);
            }
        }
        mCurrentAvgListIdx = 0;
        // This panel and both bars are hidden for playback; OnAvgEnd shows them again after the
        // last scene.
        Show(false);
        MonoSingleton<UI_MainTop>.Inst.Show(false);
        MonoSingleton<UI_MainBottom>.Inst.Show(false);
        CoroutineManager.StartCoroutineEx(
            MonoSingleton<UI_AvgMode>.Inst.PlayAvg(
        mAvgList[mCurrentAvgListIdx], EAvgType.CollectReplay));
    }

    /// <summary>
    /// A one-entry queue means OnAvgEnd restores the panels after this single scene.
    /// </summary>
    private void PlayMeetAvg(ushort avgId)
    {
        mAvgList.Clear();
        mAvgList.Add(avgId);
        mCurrentAvgListIdx = 0;
        Show(false);
        MonoSingleton<UI_MainTop>.Inst.Show(false);
        MonoSingleton<UI_MainBottom>.Inst.Show(false);
        CoroutineManager.StartCoroutineEx(
                    MonoSingleton<UI_AvgMode>.Inst.PlayAvg(
                mAvgList[mCurrentAvgListIdx], EAvgType.CollectReplay));
    }

    public void OnAvgEnd()
    {
        // With two queued scenes, the first end moves to index 1 and plays it; the second end
        // reaches 2, equal to the count, and restores the panels.
        mCurrentAvgListIdx++;
        if (mCurrentAvgListIdx < mAvgList.Count)
        {
            CoroutineManager.StartCoroutineEx(
                MonoSingleton<UI_AvgMode>.Inst.PlayAvg(mAvgList[mCurrentAvgListIdx], EAvgType.CollectReplay));
        }
        else
        {
            Show(true);
            MonoSingleton<UI_MainTop>.Inst.Show(true);
            MonoSingleton<UI_MainBottom>.Inst.Show(true);
        }
    }

    /// <summary>
    /// Arrow buttons open the map at the stage tied to the matching story slot.
    /// </summary>
    private void OnClickArrowBtn(GameObject obj)
    {
        if (mDataList.Count <= mCurrentIdx)
            return;
        int idx = -1;
        for (int i = 0; i < mStoryBtnArrowAy.Length; i++)
        {
            if (obj == mStoryBtnArrowAy[i].gameObject)
            {
                idx = i;
                break;
            }
        }
        if (idx == -1)
            return;

        TCharacterData charData = mDataList[mCurrentIdx];
        TBattleCharData npcData = charData.BattleData();
        TCardCollectInfo npc = GFunction.GetCardCollectInfo(npcData.npcID);
        if (npc.npcId == 0)
            return;

        if (mIsMeet)
        {
            // In meet mode slot 0 is the meet scene and has no stage to open.
            if (idx == 0)
            {
                return;
            }
            byte mapId2 = GFunction.GetMapID(
                Convert.ToInt32(npc.unlockInfo[idx - 1].stageId));
            // The first callback tells the top bar this panel is the opener, then opens the map at
            // the stage; the second shows this panel again. The map name is passed as the page
            // title.
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Map, () => {
                UI_MainBottom.SEvtShow ev = new UI_MainBottom.SEvtShow();
                ev.objCurrent = null;
                ev.objOpen = gameObject;
                MonoSingleton<UI_MainTop>.Inst.OnEvtshow(ev);
                MonoSingleton<UI_Map_M>.Inst.OpenMap(Convert.ToInt32(npc.unlockInfo[idx - 1].stageId)); },
            () => Show(true),
                                    GFunction.GetMapName(mapId2), true, 1);
        }
        else
        {
            byte mapId = GFunction.GetMapID(
                Convert.ToInt32(npc.unlockInfo[idx].stageId));
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Map, () => {
                UI_MainBottom.SEvtShow ev = new UI_MainBottom.SEvtShow();
                ev.objCurrent = null;
                ev.objOpen = gameObject;
                MonoSingleton<UI_MainTop>.Inst.OnEvtshow(ev);
                MonoSingleton<UI_Map_M>.Inst.OpenMap(Convert.ToInt32(npc.unlockInfo[idx].stageId)); },
            () => Show(true),
                                    GFunction.GetMapName(mapId), true, 1);
        }
    }

    /// <summary>
    /// Story slots not yet reached show a message naming the city of the slot's stage, using the
    /// same meet-mode offset as the other handlers.
    /// </summary>
    private void OnClickPointNotArriveBtn(GameObject obj)
    {
        if (mDataList.Count <= mCurrentIdx)
            return;
        int j = -1;
        for (int i = 0; i < mStoryBtnAy.Length; i++)
        {
            if (obj == mStoryBtnAy[i].gameObject)
            {
                j = i;
                break;
            }
        }
        if (j == -1)
            return;

        TCharacterData charData = mDataList[mCurrentIdx];
        TBattleCharData npcData = charData.BattleData();
        TCardCollectInfo npc = GFunction.GetCardCollectInfo(npcData.npcID);
        if (npc.npcId == 0)
            return;

        if (mIsMeet)
        {
            if (j == 0)
                return;
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(String.Format(GFunction.GetCommStr(60043),
            GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(
            Convert.ToInt32(npc.unlockInfo[j - 1].stageId)))));
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(String.Format(GFunction.GetCommStr(60043),
            GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(
            Convert.ToInt32(npc.unlockInfo[j].stageId)))));
        }
    }
}
