/*
 * Handles the skill panel and the touchable character on the character information screen. Each
 * skill button handler finds its slot by comparing the clicked GameObject with every
 * mSkillInfoBoxAy entry's mSkillTypeBtn. A preview click resets the preview character and plays
 * the attack or skill animation for the slot's mSkillIndex. A hint click looks up the skill's
 * stage, asks GFunction.ChkCharSkillLearn for a result code, and OnSkillHintMsg shows a matching
 * message or opens the map page. Touch sensors pick a random talk message that drives the Live2D
 * model, a blush timer and voice, while the left and right buttons pick a wrapped neighbour index
 * and start ChangeCharacterCoroutine.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
    /// <summary>
    /// Close function of the map page opened from a skill hint, filled once from DestroyMapInst.
    /// </summary>
    private static Action sDestroyMapInst;

    /// <summary>
    /// The stage of a skill hint; OpenMap opens the map page at that stage.
    /// </summary>
    private class SkillHintStage
    {
        public int stageId;

        /// <summary>
        /// Handed to openLvAPage as a callback in OnSkillHintMsg, so the map opens at the stageId
        /// captured when the hint was built.
        /// </summary>
        public void OpenMap()
        {
            MonoSingleton<UI_Map_M>.Inst.OpenMap(stageId);
        }
    }

    /// <summary>
    /// 押されたボタンに対応するスキルのプレビューを再生する
    /// </summary>
    /// <param name="iGO"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnClickSkillPreviewBtn(GameObject iGO)
    {
        // Without a preview character nothing happens, not even the pose reset below.
        if (mSkillPreviewChar == null)
            return;
        int aSlotNo = 0;    // スロットNo
        int aSlotSel;       // スロット選択結果
        // Tweens are stopped before the position, rotation and visibility are reset, so each
        // preview starts from the same pose.
        mSkillPreviewChar.StopAllTween();
        // 一旦、位置情報を戻す
        mSkillPreviewChar.PositionLocal = mSkillPreviewCharOriginalPos;
        mSkillPreviewChar.Rotation = new Vector3(0, 180, 0);
        mSkillPreviewChar.Visible = true;
        // The loop does not break on a match, so every slot whose button is iGO plays its
        // animation.
        for (; aSlotNo < mSkillInfoBoxAy.Length; aSlotNo++)
        {
            // プレビュー再生ボタン
            if (iGO != mSkillInfoBoxAy[aSlotNo].mSkillTypeBtn.gameObject)
                continue;
            // スキルの番号を取る
            aSlotSel = mSkillInfoBoxAy[aSlotNo].mSkillIndex;

            // 通常攻撃1～3
            switch (aSlotSel)
            {
                // Indexes 0 to 2 map to Attack_1 to Attack_3 and 10 to Skill_1; any other index
                // (for example 20 or 30) plays nothing, though the character has already been
                // reset and shown. OnSkillPreviewEnd is passed so the character returns to idle
                // afterwards.
                case 0: mSkillPreviewChar.PlayPreview(ESkillAnimation.Attack_1, mSkillPreviewTargetOriginalPos, mSkillPreviewTarget, OnSkillPreviewEnd); break;
                case 1: mSkillPreviewChar.PlayPreview(ESkillAnimation.Attack_2, mSkillPreviewTargetOriginalPos, mSkillPreviewTarget, OnSkillPreviewEnd); break;
                case 2: mSkillPreviewChar.PlayPreview(ESkillAnimation.Attack_3, mSkillPreviewTargetOriginalPos, mSkillPreviewTarget, OnSkillPreviewEnd); break;
                default:
                    if (aSlotSel == 10)
                        mSkillPreviewChar.PlayPreview(ESkillAnimation.Skill_1, mSkillPreviewTargetOriginalPos, mSkillPreviewTarget, OnSkillPreviewEnd);
                    break;
            }
        }
    }


    /// <summary>
    /// 押されたボタンに対応するスキルの習得状況を調べ、ヒントを出す
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnClickSkillHintBtn(GameObject iGO)
    {
        int aSlotNo = 0;    // スロットNo
        int aSkillId = 0;   // スキルのID
        int aSkillResult = 0;   // スキルの習得チェック結果
        ushort aNpcId = 0;  // キャラのNPC ID
        TBattleCharData aBaseData;
        TCharacterData aChara = default(TCharacterData);
        int aSlotSel;   // スロット選択結果

        for (; aSlotNo < mSkillInfoBoxAy.Length; aSlotNo++)
        {
            // ヒントボタン
            if (iGO != mSkillInfoBoxAy[aSlotNo].mSkillTypeBtn.gameObject)
                continue;
            // Reset per matching slot so a value from an earlier match is never carried over.
            aSkillId = 0;
            aNpcId = 0;
            // Reads the currently shown character, so mCurrentIdx must be a valid index into
            // mDataList.
            aChara = mDataList[mCurrentIdx];
            aBaseData = aChara.BattleData();
            aNpcId = (ushort)aBaseData.npcID;
            // スキルの番号を取る
            aSlotSel = mSkillInfoBoxAy[aSlotNo].mSkillIndex;
            // Indexes 30 to 33 read charSkill[0] to charSkill[3] and 20 reads the leader skill.
            // The value taken is a stageID, which OnSkillHintMsg receives as stageId. Any other
            // index leaves 0, which is still checked and passed on.
            switch (aSlotSel)
            {
                case 30:
                    aSkillId = System.Convert.ToInt32(aBaseData.charSkill[0].stageID);
                    break;

                case 31:
                    aSkillId = System.Convert.ToInt32(aBaseData.charSkill[1].stageID);
                    break;

                // リーダースキル習得状況
                case 20:
                    aSkillId = System.Convert.ToInt32(aBaseData.leaderSkill.stageID);
                    break;

                case 32:
                    aSkillId = System.Convert.ToInt32(aBaseData.charSkill[2].stageID);
                    break;

                case 33:
                    aSkillId = System.Convert.ToInt32(aBaseData.charSkill[3].stageID);
                    break;

                default: break;
            }
            // スキル習得チェック
            aSkillResult = GFunction.ChkCharSkillLearn(aSkillId, aNpcId);
            // The result code chooses the message branch in OnSkillHintMsg.
            OnSkillHintMsg(aSkillResult, aSkillId, aNpcId);
        }
    }


    /// <summary>
    /// スキル覚えて無い場合のメッセージ
    /// </summary>
    /// <param name="res"></param>
    /// <param name="stageId"></param>
    /// <param name="npcId"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnSkillHintMsg(int res, int stageId, ushort npcId)
    {
        TStageData stage;
        int i;
        TCardCollectInfo data;
        int j;
        byte mapId;
        // Wrapping stageId in an object lets case 5 pass its OpenMap method as a callback.
        SkillHintStage aParam = new SkillHintStage();
        aParam.stageId = stageId;

        switch (res)
        {
            // Result 1 formats message 60043 with the name of the city that contains the stage.
            case 1:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(
                    string.Format(GFunction.GetCommStr(60043), GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(aParam.stageId))),
                    null,
                    new int[0]);
                break;

            // ステージの開放条件
            case 2:
                // Result 2: stage data with stageID 0 is treated as not found. Only open
                // conditions with openCond 1 are checked, and the first whose required stage
                // (openPraAy[0]) is not fully cleared produces message 60042 with that stage's
                // name and city; if all are cleared, no message is shown.
                stage = GFunction.GetStageData(aParam.stageId);
                if (stage.stageID == 0)
                    break;
                for (i = 0; i < stage.openCondAy.Length; i++)
                {
                    if (stage.openCondAy[i].openCond != 1)
                        continue;
                    if (GFunction.ChkStageAllClear(stage.openCondAy[i].openPraAy[0]))
                        continue;
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(
                        string.Format(GFunction.GetCommStr(60042), GFunction.GetStageName(stage.openCondAy[i].openPraAy[0]),
                        GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(stage.openCondAy[i].openPraAy[0]))),
                        null,
                        new int[0]);
                    break;
                }
                break;

            // Result 3 shows fixed message 60060 with no arguments.
            case 3:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60060)
                    , null
                    , new int[0]);
                break;

            // カード収集の開放条件
            case 4:
                // Result 4: card-collection info with npcId 0 counts as not found. The first
                // unlockInfo entry for this stage yields message 60059 with its required level and
                // the kizuna name for kizunaNeed; without a matching entry nothing is shown.
                data = GFunction.GetCardCollectInfo(npcId);
                if (data.npcId == 0)
                    break;
                for (j = 0; j < data.unlockInfo.Length; j++)
                {
                    if (data.unlockInfo[j].stageId != aParam.stageId)
                        continue;
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(
                        string.Format(GFunction.GetCommStr(60059), data.unlockInfo[j].lvNeed,
                        GFunction.GetKizunaName(GFunction.GetKizunaLevel(data.unlockInfo[j].kizunaNeed))),
                        null,
                        new int[0]);
                    break;
                }
                break;

            // マップのページを開く
            case 5:
                // Result 5 opens the map page titled with the stage's map name, passing OpenMap
                // and the cached close action sDestroyMapInst.
                mapId = GFunction.GetMapID(aParam.stageId);
                // sDestroyMapInst is filled from dvj only when it is empty and is then reused on later calls.
                if (sDestroyMapInst == null)
                    sDestroyMapInst = DestroyMapInst;
                MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Map, aParam.OpenMap, sDestroyMapInst, GFunction.GetMapName(mapId), true, 1);
                break;

            default:
                // Any other result code only writes a log line, and the player sees nothing.
                Debug.Log("ERROR_GFunction.ChkCharSkillLearn");
                break;
        }
    }

    /// <summary>
    /// ヒントを隠す
    /// </summary>
    /// <param name="iGO"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnClickCloseHint(GameObject iGO)
    {
        GameObjectUtil.SetGobjActive(mItemHintRootObject, false);
    }


    /// <summary>
    /// スキル終了時に戻るヤツ
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnSkillPreviewEnd()
    {
        // Called when a preview animation ends; it returns the preview character to BattleIdle
        // unless the character has gone.
        if (mSkillPreviewChar == null)
            return;
        mSkillPreviewChar.Play(ESkillAnimation.BattleIdle);
    }


    /// <summary>
    /// Handles a touch on sensor iSensorIdx: it may redirect the touch to an easter-egg sensor,
    /// picks a talk message, then applies its motion, expression values, timers and voice.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnTouchEvent(int iSensorIdx)
    {
        TL2DActionSet actionSet;
        // Touches are ignored while mL2DForcePlayTime is positive; it is set from the chosen
        // message's forcePlayTime further down.
        if (mL2DForcePlayTime > 0f)
            return;
        // Sensor 0 only counts while mL2DBlushTimer is non-negative. Example: the third such touch
        // makes the count 3, which redirects the touch to sensor 17 if easter egg 1 exists; the
        // count then returns to 0 either way.
        if (iSensorIdx == 0 && mL2DBlushTimer >= 0f)
        {
            OppaiContinueTouchCount++;
        }
        if (OppaiContinueTouchCount >= 3)
        {
            if (IsHaveEasterEgg(1))
            {
                iSensorIdx = 17;
            }
            OppaiContinueTouchCount = 0;
        }
        // Sensors 18 and 19 respond only when the character has easter eggs 2 and 3 respectively.
        if (iSensorIdx == 18 && !IsHaveEasterEgg(2))
            return;
        if (iSensorIdx == 19 && !IsHaveEasterEgg(3))
            return;

        mCurrentTalkMessage = GetRandomTalkMessage(iSensorIdx);
        // A message with both sensorArea and sensorGreet at 0, such as the default returned when
        // nothing matches, means there is nothing to play.
        if (mCurrentTalkMessage.sensorArea == 0 && mCurrentTalkMessage.sensorGreet == 0)
            return;

        actionSet = GFunction.GetL2DActionSetById(mCurrentTalkMessage.actionSetId);

        // Model values are set only when a model exists, but the timers and voice below still run
        // without one.
        if (mLive2DModel != null)
        {
            mLive2DModel.PlayMotionQueue(actionSet);
            mLive2DModel.BlushVal = actionSet.blush;
            mLive2DModel.EyeLightVal = actionSet.eyeReflect;
            mLive2DModel.YandereVal = actionSet.yandere;
        }
        // Any of blush above 0, eyeReflect above -1 or yandere above 0 sets the timer to 10.5.
        // Example: all three at 0 still sets 10.5, because 0 > -1.
        if (actionSet.blush > 0f)
        {
            mL2DBlushTimer = 10.5f;
        }
        if (actionSet.eyeReflect > -1f)
        {
            mL2DBlushTimer = 10.5f;
        }
        if (actionSet.yandere > 0f)
        {
            mL2DBlushTimer = 10.5f;
        }
        mL2DForcePlayTime = mCurrentTalkMessage.forcePlayTime;

        // voiceId2 takes priority: it sets mVoice2Timer to 1 and raises a set blush timer to 11.5;
        // otherwise voiceId plays with mVoice2Timer at -1, and with both at 0 no voice plays.
        if (mCurrentTalkMessage.voiceId2 != 0)
        {
            mVoice2Timer = 1f;
            PlayCurrentLive2DVoice(System.Convert.ToInt32(mCurrentTalkMessage.voiceId2));
            if (actionSet.blush > 0f)
            {
                mL2DBlushTimer = 11.5f;
            }
            if (actionSet.eyeReflect > -1f)
            {
                mL2DBlushTimer = 11.5f;
            }
            if (actionSet.yandere > 0f)
            {
                mL2DBlushTimer = 11.5f;
            }
        }
        else
        {
            if (mCurrentTalkMessage.voiceId != 0)
            {
                mVoice2Timer = -1f;
                PlayCurrentLive2DVoice(System.Convert.ToInt32(mCurrentTalkMessage.voiceId));
            }
        }
    }

    /// <summary>
    /// Ignored unless several characters are listed and no protocol reply is pending. Example: at
    /// index 0 of 5 the target becomes -1 + 5 = 4. Only mToChangeIdx is set here; the coroutine
    /// performs the change.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnClickLeftBtn(GameObject iGO)
    {
        if (!mIsMultiple)
        {
            return;
        }
        if (mIsWaitProtocol)
        {
            return;
        }
        mToChangeIdx = mCurrentIdx - 1;
        if (mToChangeIdx < 0)
        {
            mToChangeIdx += mDataList.Count;
        }
        CoroutineManager.StartCoroutineEx(ChangeCharacterCoroutine(), false);
    }

    /// <summary>
    /// Same guards as the left button. Example: at index 4 of 5 the target becomes 5 - 5 = 0.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void OnClickRightBtn(GameObject iGO)
    {
        if (!mIsMultiple)
        {
            return;
        }
        if (mIsWaitProtocol)
        {
            return;
        }
        mToChangeIdx = mCurrentIdx + 1;
        if (mToChangeIdx >= mDataList.Count)
        {
            mToChangeIdx -= mDataList.Count;
        }
        CoroutineManager.StartCoroutineEx(ChangeCharacterCoroutine(), false);
    }

    /// <summary>
    /// Returns true when any talk message matches the sensor id GConst.WORD_CHECK[iIndex] through
    /// FindBySensor2, and false for an empty message list.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private bool IsHaveEasterEgg(int iIndex)
    {
        int num;
        ushort sensorAreaId;
        num = 0;
        while (num < mTalkData.messageList.Count)
        {
            sensorAreaId = GConst.WORD_CHECK[iIndex];
            if (THometownTalkData.FindBySensor2(mTalkData.messageList[num], sensorAreaId))
            {
                return true;
            }
            num++;
        }
        return false;
    }

    /// <summary>
    /// Returns a random talk message for a sensor, or the default value when talk data is
    /// incomplete or nothing matches. Indexes 256 to 271 use WORD_CHECK[iSensorIdx - 256] with
    /// FindBySensor2, for example 258 uses WORD_CHECK[2]. Indexes 0 to 255 are looked up in
    /// sensorAreaIdAy, and the position found selects a DWORD_CHECK id matched through
    /// FindBySensor.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private TTalkMessage GetRandomTalkMessage(int iSensorIdx)
    {
        int num;
        int num2;
        ushort msgId;
        uint sensorId;
        List<TTalkMessage> list;
        int num3;

        if (mTalkData.charId == 0 || mTalkData.groupId == 0 || mTalkData.messageList == null)
        {
            return default(TTalkMessage);
        }
        if (iSensorIdx >= 272)
        {
            return default(TTalkMessage);
        }
        if (iSensorIdx >= 256)
        {
            msgId = GConst.WORD_CHECK[iSensorIdx - 256];
            list = new List<TTalkMessage>();
            for (num2 = 0; num2 < mTalkData.messageList.Count; num2++)
            {
                if (THometownTalkData.FindBySensor2(mTalkData.messageList[num2], msgId))
                {
                    list.Add(mTalkData.messageList[num2]);
                }
            }
            if (list.Count == 0)
            {
                return default(TTalkMessage);
            }
            num3 = UnityEngine.Random.Range(0, list.Count);
            return list[num3];
        }
        if (iSensorIdx < 0)
        {
            return default(TTalkMessage);
        }

        // センサー番号からエリアのINDEXを探す
        num = -1;
        // The first matching position is used; a position past the end of DWORD_CHECK returns the
        // default.
        for (num2 = 0; num2 < mTalkData.sensorAreaIdAy.Length; num2++)
        {
            if (mTalkData.sensorAreaIdAy[num2] == iSensorIdx)
            {
                num = num2;
                break;
            }
        }
        if (num < 0)
        {
            return default(TTalkMessage);
        }
        if (num >= GConst.DWORD_CHECK.Length)
        {
            return default(TTalkMessage);
        }
        sensorId = GConst.DWORD_CHECK[num];
        list = new List<TTalkMessage>();
        for (num2 = 0; num2 < mTalkData.messageList.Count; num2++)
        {
            if (THometownTalkData.FindBySensor(mTalkData.messageList[num2], sensorId))
            {
                list.Add(mTalkData.messageList[num2]);
            }
        }
        if (list.Count == 0)
        {
            return default(TTalkMessage);
        }
        // The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
        // be chosen.
        num3 = UnityEngine.Random.Range(0, list.Count);
        return list[num3];
    }
}
