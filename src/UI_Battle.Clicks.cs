/*
 * Turns taps, long presses and button presses on the battle screen into battle actions or panels.
 * Each handler first checks tutorial gates (novice steps and first-time teaching steps), the
 * current BattleState, and flags such as BattleSys.isClickAI, BattleSys.mIsLose or
 * ConnectBattle.mIsSendAtkBuff. If the input is allowed, it goes to BattleSys or opens a panel;
 * several buttons instead play sound 4 when refused. Character-box taps pass through
 * OnClick_CharacterBox to OnClick_CharacterBox_Attack, which only attacks during Rire_Time. Most
 * panel-opening handlers call CloseInfoOnChangeTime before opening their own panel.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public partial class UI_Battle : UISingleton<UI_Battle> {

    //- Battle input Function --------------
    private void OnClick_CharacterBox(GameObject ChooseBox) {
        // While step 201 is active, only the listed steps attack at once and step 20 falls through
        // to normal handling; any other step drops the tap. Outside step 201, steps 205045 and
        // 205047 drop it.
        if (GData.mIsNovice) {
            if (UI_NoviceTeaching.CheckStep(201, -1) > 0) {
                if (UI_NoviceTeaching.mCurrentStep == 4
                    || UI_NoviceTeaching.mCurrentStep == 201006
                    || UI_NoviceTeaching.mCurrentStep == 201008
                    || UI_NoviceTeaching.mCurrentStep == 201011
                    || UI_NoviceTeaching.mCurrentStep == 161) {
                    // The tap is the step's awaited attack: the step goes on (it lifts the hint's
                    // pause and blocks input while the attack plays). Tutorial attacks skip the
                    // long-click check so a scripted tap always goes through.
                    UI_NoviceTeaching.CheckNovice(201, UI_NoviceTeaching.mCurrentStep);
                    OnClick_CharacterBox_Attack((byte)ChooseBox.GetComponent<Com_Battle_CharacterBox>().BoxIndex, false);
                    return;
                }
                else if (UI_NoviceTeaching.mCurrentStep != 20) return;
            }
            else if (UI_NoviceTeaching.mCurrentStep == 205045 || UI_NoviceTeaching.mCurrentStep == 205047) return;
        }

        // A release that ends a successful long click is ignored, so a long press is not also read
        // as an attack tap.
        Com_LongClick ComLongClick = ChooseBox.GetComponent<Com_LongClick>();
        if (ComLongClick) {
            if (ComLongClick.mCheckSuccess)
                return;
        }

        OnClick_CharacterBox_Attack((byte)ChooseBox.GetComponent<Com_Battle_CharacterBox>().BoxIndex, false);
    }
    /// <summary>
    /// Only Rire_Time can attack, and only when the attack button is unlocked and isOnLockAtk
    /// rejects neither this box nor the autoClick case. Every other state ignores the call.
    /// </summary>
    public void OnClick_CharacterBox_Attack(byte boxIndex, bool autoClick) {
        switch (BattleState) {
            case BattleControlState.StartPrepare:
                {break;}
            case BattleControlState.Rire_Time:
                if (BattleSys.isAtkBtnLock) break;
                else {
                    if (!BattleSys.isOnLockAtk(boxIndex, autoClick)) {
                        BattleSys.Attack(boxIndex);
                    }
                }
                break;
            case BattleControlState.Choose_State:
                break;
            case BattleControlState.Enemy_Round:
                break;
        }
    }
    /// <summary>
    /// Check true starts a drag and shows the dotted line. Check false ends it: the line is hidden
    /// and the object under the pointer is tested as an enemy target for this attacker.
    /// </summary>
    private void SingleLocking(GameObject Object, bool Check) {
        if (BattleSys.isClickAI)
            return;
        if (BattleState != BattleControlState.Rire_Time)
            return;

        if (Check) {
            Vector3 targetLocked = Object.transform.localPosition +
                    Object.GetComponent<BoxCollider>().center;
            Vector3 BoxCenter = Object.GetComponent<BoxCollider>().center;
            // The start point works out to localPosition plus the collider centre with x negated.
            // For example, position (2,0,0) and centre (0.5,1,0) give a target of (2.5,1,0) and a
            // start of (1.5,1,0).
            Vector3 StartLocalPos = targetLocked - new Vector3(BoxCenter.x*2, 0, 0);
            mDottedline_Object.GetComponent<Com_Dottedline>().SetStartLocalPos(StartLocalPos);
            GameObjectUtil.SetGobjActive(mDottedline_Object, true);
            return;
        }

        GameObjectUtil.SetGobjActive(mDottedline_Object, false);
        RaycastHit RayHit;
        // The raycast's return value is unused. A null collider below means nothing was hit.
        Physics.Raycast(mMainCamera.ScreenPointToRay(Input.mousePosition), out RayHit);
        if (RayHit.collider != null) {
            for (int I = 0; I < mStand.Length; I++) {
                // Object names hold slot indices, and an index of MAX_PEOPLE_NUM or more is an
                // enemy slot. The hit must also be the child of a stand that shares that stand's
                // name; the first match locks and returns.
                if (StringUtil.ToInt(RayHit.collider.gameObject.name) >= (byte)BattleConst.MAX_PEOPLE_NUM
                    && GameObjectUtil.FindChildGameObjectByName(mStand[I], mStand[I].name) == RayHit.collider.gameObject)
                {
                    LockTarget(0, RayHit.collider.gameObject.transform.localPosition +
                        RayHit.collider.GetComponent<BoxCollider>().center);
                    // Both indices come from parsed object names: the enemy first, then the
                    // dragged member.
                    BattleSys.lockEnemy((byte)StringUtil.ToInt(RayHit.collider.gameObject.name), (byte)StringUtil.ToInt(Object.name));
                    return;
                }
            }
        }
    }
    /// <summary>
    /// In Choose_State, tapping an enemy picks it as the item target and tapping anything else
    /// closes the item bag. In Rire_Time, tapping an enemy locks it with no attacker index, unless
    /// AI control is on.
    /// </summary>
    private void AllLocking(GameObject Object) {
        Com_LongClick ComLongClick = Object.GetComponent<Com_LongClick>();
        if (ComLongClick)
        {
            if (ComLongClick.mCheckSuccess)
                return;
        }

        if (BattleState == BattleControlState.Choose_State)
        {
            if (StringUtil.ToInt(Object.name) >= (byte)BattleConst.MAX_PEOPLE_NUM)
            {
                UseItemObject_TouchTargetMemberEnemy(StringUtil.ToInt(Object.name));
            }
            else
            {   
                UseItemObject_CloseItemBag(null);
            }
        }
        else if (BattleState == BattleControlState.Rire_Time)
        {
            if (BattleSys.isClickAI)
                return;
            if (StringUtil.ToInt(Object.name) >= (byte)BattleConst.MAX_PEOPLE_NUM)
            {
                LockTarget(0, Object.transform.localPosition + Object.GetComponent<BoxCollider>().center);
                BattleSys.lockEnemy((byte)StringUtil.ToInt(Object.name));
            }
        }
    }
    /// <summary>
    /// Member details open only in Rire_Time, for the slot index parsed from the object's name.
    /// </summary>
    private  void LongClick_MemberDetail(GameObject AA) {
        switch (BattleState) {
            case BattleControlState.StartPrepare:
                break;
            case BattleControlState.Rire_Time:
                Info_BossState_DataSet_forciblyChange((byte)StringUtil.ToInt(AA.name), true);
                break;
            case BattleControlState.Enemy_Round:
                break;
            case BattleControlState.Choose_State:
                break;
        }
    }

    #region ButtonFunction
    #region AstrologyGameEnd
    /// <summary>
    /// CloseInfoOnChangeTime runs only on the first tap. The flag then stays true, so later taps do
    /// nothing.
    /// </summary>
    private void Onclick_GameBattleFinish(GameObject AA) {
        if (!mCheckFinish) {
            CloseInfoOnChangeTime();
        }
        mCheckFinish = true;
    }
    #endregion
    /// <summary>
    /// In novice mode this returns unless step 206 is active. It also returns while first-time step
    /// 214 is active, and plays the refusal sound in Choose_State.
    /// </summary>
    private void OnClick_Auto(GameObject AA) {
        byte Temp;
        if (!mCanAuto_Start)
            return;
        if (GData.mIsNovice) {
            if (UI_NoviceTeaching.CheckStep(206, -1) < 1) return;
        }
        if (GData.mIsInFirstTime) {
            if (UI_NoviceTeaching.CheckFirstTimeTeachStep(214, -1) > 0)
                return;
        }
        if (BattleState == BattleControlState.Choose_State) {
            MonoSingleton<AudioSys>.Inst.PlaySound(4);
            return;
        }
        CloseInfoOnChangeTime();
        // Connect modes toggle aiKind between 0 and 1, and other modes cycle 0→1→2→0. For example,
        // aiKind 2 outside Connect gives (2+1)%3 = 0.
        if (BattleSys.battleMode == EBattle.Connect || BattleSys.battleMode == EBattle.ConnectOut) {
            Temp = (byte)((BattleSys.aiKind + 1) % 2);
        }
        else {
            Temp = (byte)((BattleSys.aiKind + 1) % 3);
        }
        BattleSys.clickAIBtn(Temp);
    }
    private void OnClick_Change(GameObject AA) {
        if (GData.mIsNovice) {
            // In novice mode this returns unless step 205 or step 206 is active.
            if (UI_NoviceTeaching.CheckStep(205, -1) <= 0 && UI_NoviceTeaching.CheckStep(206, -1) < 1) return;
        }
        if (BattleSys.mIsLose) {
            MonoSingleton<AudioSys>.Inst.PlaySound(4);
            return;
        }
        if (BattleSys.battleMode == EBattle.Connect) {
            if (ConnectBattle.mIsSendAtkBuff) {
                MonoSingleton<AudioSys>.Inst.PlaySound(4);
                return;
            }
        }
        // The change-member panel opens only in Rire_Time, with AI off, change allowed, and no
        // attack yet this round. Every other path ends with the refusal sound.
        if (!BattleSys.isClickAI && mCanChange_Start) {
            if (BattleState == BattleControlState.Rire_Time && !mRireTimeHaveAttack) {
                CloseInfoOnChangeTime();
                Change_OpenChangeMember(null);
                return;
            }
        }
        // Tip 3 appears only when changing is disabled outright, not when the refusal comes from
        // state or AI.
        if (!mCanChange_Start) {
            UIport_TipLable_Ptrint(3, (float)BattleConst.WORD_SHOW_TIME);
        }
        MonoSingleton<AudioSys>.Inst.PlaySound(4);
    }
    private void OnClick_Item(GameObject AA) {
        if (BattleSys.mIsLose) {
            MonoSingleton<AudioSys>.Inst.PlaySound(4);
            return;
        }
        else if(BattleSys.battleMode == EBattle.Connect) {
            if (ConnectBattle.mIsSendAtkBuff) {
                MonoSingleton<AudioSys>.Inst.PlaySound(4);
                return;
            }
        }
        if (!BattleSys.isClickAI && BattleState == BattleControlState.Rire_Time) {
            // The item bag follows the same rule as changing members: Rire_Time, AI off, items
            // allowed, no attack yet this round.
            if (mCanUseItem_Start && !mRireTimeHaveAttack) {
                CloseInfoOnChangeTime();
                UseItemObject_OpenItemBag();
                return;
            }
        }
        if (!mCanUseItem_Start) {
            UIport_TipLable_Ptrint(3, (float)BattleConst.WORD_SHOW_TIME);
        }
        MonoSingleton<AudioSys>.Inst.PlaySound(4);
    }
    private void OnClick_Over(GameObject AA) {
        if (BattleSys.mIsLose) {
            MonoSingleton<AudioSys>.Inst.PlaySound(4);
            return;
        }
        if (BattleSys.battleMode == EBattle.Connect) {
            if (ConnectBattle.mIsSendAtkBuff) {
                MonoSingleton<AudioSys>.Inst.PlaySound(4);
                return;
            }
        }
        // The end-round panel needs over allowed, AI off and Rire_Time; there is no no-attack
        // condition here.
        if (mCanOver_Start && !BattleSys.isClickAI && BattleState == BattleControlState.Rire_Time) {
            CloseInfoOnChangeTime();
            Info_OpenOverRound();
            return;
        }
        MonoSingleton<AudioSys>.Inst.PlaySound(4);
    }
    private void OnClick_Menu(GameObject AA) {
        // The menu stays locked while any of tutorial steps 201, 205 or 206 reports exactly 1.
        if (GData.mIsNovice) {
            if (UI_NoviceTeaching.CheckStep(201, -1) == 1)
                return;
            if (UI_NoviceTeaching.CheckStep(205, -1) == 1)
                return;
            if (UI_NoviceTeaching.CheckStep(206, -1) == 1)
                return;
        }
        if (GData.mIsInFirstTime) {
            if (UI_NoviceTeaching.CheckFirstTimeTeachStep(214, -1) > 0)
                return;
        }
        if (BattleSys.isClickAI)
            return;
        if (BattleState != BattleControlState.Rire_Time)
            return;
        // The open flag is read before CloseInfoOnChangeTime runs, so the toggle uses the state at
        // the moment of the tap.
        bool Swi = mMenuOpenSwi;
        CloseInfoOnChangeTime();
        Info_Menu_OpenClose(!Swi);
    }
    /// <summary>
    /// Unlike the other buttons, this one opens the settings menu with no tutorial, state or AI
    /// checks.
    /// </summary>
    private void OnClick_MenuSetting (GameObject AA) {
        CloseInfoOnChangeTime();
        Info_OpenMenu1();
    }
    #endregion
}
