/*
 * Entry points the battle system calls to push battle state into the battle screen. Most ports
 * write values into BattleSys team data or fields of this class, then ask the matching member box,
 * HP bar or panel to redraw. The boss state panel follows one character through
 * mBossState_NowMemberIndex. Info_BossState_DataSet_forciblyChange selects the character and shows
 * the panel. Info_BossState_BaseData and Info_BossState_StateSet only refresh while their index
 * matches that selection, and BossStateClose clears it. Other ports cover the fire power counter,
 * the battle timer, the finish view, item use and the connected mode.
 */
using System;

using DG.Tweening;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// 戰鬥UI，用來提供給戰鬥機制呼叫，的功能集合
public partial class UI_Battle : UISingleton<UI_Battle>
{
	#region 指針使用

    /// <summary>
    /// Skips slots for which isCharExist fails. A zero time sets the current value to 0 and the
    /// maximum to 1, so the stored maximum never becomes 0. Any other time sets both values to it:
    /// 3.5 gives current 3.5 and maximum 3.5, a cooldown that has just started. The mask kind is
    /// applied before UpdateBoxData, so the redraw already sees the new mask.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_SetMemberCdTime( int MemberIndex, float CDTime, byte cdMaskKind )
    {
        if( BattleSys.isCharExist( ( byte ) MemberIndex ) == false ) return;

        if( CDTime == 0 )
        {
            BattleSys.BattleTeam[ MemberIndex ].Attack_Cd_Now = CDTime;
            BattleSys.BattleTeam[ MemberIndex ].Attack_Cd_Max = 1f;
        }
        else
        {
            BattleSys.BattleTeam[ MemberIndex ].Attack_Cd_Now = CDTime;
            BattleSys.BattleTeam[ MemberIndex ].Attack_Cd_Max = CDTime;
        }

        BattleCharacterBox_cs[ MemberIndex ].CDMaskKindControl( cdMaskKind );
        BattleCharacterBox_cs[ MemberIndex ].UpdateBoxData();
    }
    

    /// <summary>
    /// Changes only the current cooldown value and keeps the maximum from the last
    /// UIport_SetMemberCdTime call. There is no existence check here, so the index must be valid
    /// for both BattleTeam and BattleCharacterBox_cs.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_SetMemberTimeLeft( int MemberIndex, float TimeLeft )
    {
        BattleSys.BattleTeam[ MemberIndex ].Attack_Cd_Now = TimeLeft;
        BattleCharacterBox_cs[ MemberIndex ].UpdateBoxData();
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_UpdateBoxData_One( int MemberIndex )
    {
        BattleCharacterBox_cs[ MemberIndex ].UpdateBoxData();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_UpdateBoxData_All()
    {
        // Walks every created box, however many there are, rather than MAX_PEOPLE_NUM slots.
        for( int i = 0; i < BattleCharacterBox_cs.Count; i++ )
        {
            BattleCharacterBox_cs[i].UpdateBoxData();
        }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_UpdateBuffState( int MemberIndex )
    {
        BattleCharacterBox_cs[MemberIndex].BuffStateControl();
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Uiport_UpdateBuffStateAll()
    {
        int i = 0;
        // Rebuilds the buff icons of each box in list order.
        while( i < BattleCharacterBox_cs.Count )
        {

            BattleCharacterBox_cs[i].BuffStateControl();
            i++;

        }
    }
    /// <summary>
    /// All three values are stored, but only the current value reaches the label, and it is
    /// floored: 4.7 shows "4".
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_SetFirePower( float Power_Now, float Power_Next, float Power_Max )
    {
        mActCount_Now = Power_Now;
        mActCount_Next = Power_Next;
        mActCount_Max = Power_Max;
        mActText.text = Mathf.FloorToInt( Power_Now ).ToString();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_SetMemberComboCount( int MemberIndex, int ComboCount, int PowerCost )
    {
        BattleCharacterBox_cs[MemberIndex].ComboPrintControl( ComboCount, PowerCost );
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_CharacterBoxStateSet( int Index, int StateIndex )
    {
        BattleCharacterBox_cs[Index].CharacterBoxStateSet( StateIndex );
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_CharacterBoxMaxSkill( int indexA, bool activeA )
    {
        BattleCharacterBox_cs[indexA].SkillMaxFrameActive( activeA );
    }
    /// <summary>
    /// Calls SkillMaxFrameReShow on every box, whatever state each box is in.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UI_port_CharacterBoxMaxSkillReStart()
    {
        foreach( var box in BattleCharacterBox_cs )
        {
            box.SkillMaxFrameReShow();
        }
    }
    
    /// <summary>
    /// Runs UIport_SetMemberCdTime for each slot from 0 to MAX_PEOPLE_NUM - 1 with time 0 and mask
    /// kind 0. That leaves every existing member at current 0 and maximum 1. Slots that fail
    /// isCharExist are skipped inside the call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_AllMemberCDReset()
    {
        for( int i = 0; i < ( byte ) BattleConst.MAX_PEOPLE_NUM; i++ )
        {
            UIport_SetMemberCdTime( i, 0, ( byte ) 0 );
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_ComboRunChange( bool Swi )
    {
        mComboCdRunSwi = Swi;
    }
    /// <summary>
    /// The checks run in order and any of them can drop the press. First the defend lock, then in
    /// novice mode a CheckStep result of 1. Then, while CheckNovice returns false, a fixed set of
    /// tutorial steps. Only if every check passes does Defend run.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_Def( int MemberIndex )
    {
        // 檢查判斷 : 額外功能
        if( BattleSys.isOnLockDefend( (byte) MemberIndex, false ) == true ) return;

        if( GData.mIsNovice )
        {
            if( UI_NoviceTeaching.CheckStep( 201, 7 ) == 1 ) return;

            if( UI_NoviceTeaching.CheckNovice( 201, 7 ) == false )
            {
                if( UI_NoviceTeaching.mCurrentStep == 205031 ) return;
                if( UI_NoviceTeaching.mCurrentStep == 205034 ) return;
                if( UI_NoviceTeaching.mCurrentStep == 205036 ) return;
                if( UI_NoviceTeaching.mCurrentStep == 205045 ) return;
                if( UI_NoviceTeaching.mCurrentStep == 205047 ) return;
            }
        }

        //
        BattleSys.Defend( (byte)MemberIndex );
    }
    /// <summary>
    /// autoClick is passed to both the lock check and FatalSkill, so an automatic trigger and a tap
    /// can be judged differently. The last argument to FatalSkill is always 0 from here.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_BigAttack( int MemberIndex, bool autoClick )
    {
        // 檢查判斷 : 額外功能
        if( BattleSys.isOnLockFatalSkill( (byte) MemberIndex, autoClick ) == true ) return;

        //
        BattleSys.FatalSkill( (byte)MemberIndex, autoClick, 0 );
    }
    // 設定戰鬥倒數時間顯示
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_SetBattleTimeBar( double NowTime, double MaxTime )
    {
        // In the two connect modes the end of the timer is also stored as an absolute real time.
        // With a clock of 1000 s and MaxTime 30, the finish is 1030 s, and the connect timer flag
        // is raised. Other modes only store the two values.
        mPrepareTime_Now = NowTime;
        mPrepareTime_Max = MaxTime;

        if( BattleSys.battleMode == EBattle.Connect || BattleSys.battleMode == EBattle.ConnectOut )
        {
            mConnect_PrepareTime_Finish = GFunction.GetRealTimeTotalSecs() + MaxTime;
            mPrepareTimeRun_Connect = true;
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_TimeStopControl( bool timeSwi )
    {
        // mRunCd is set before the tween check, so the flag changes even when there is no combo
        // colour tween.
        mRunCd = timeSwi;

        if( Info_Combo.TweenColor == null ) return;

        if( timeSwi )
        {
            Info_Combo.TweenColor.Play();
        }
        else
        {
            Info_Combo.TweenColor.Pause();
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_GameFinishView( byte FinishKind )
    {
        // Kind 1 shows the win panel, 2 the lose panel and 3 the defence panel. Any other kind
        // shows no panel but still enables the touch area and the timer. While the 1.5 s timer
        // flag is on, BattleEnd returns true.
        switch( FinishKind )
        {
            case 1:
                GameObjectUtil.SetGobjActive( mBattleGameFinish_Win, true );
                break;
            case 2:
                GameObjectUtil.SetGobjActive( mBattleGameFinish_Lose, true );
                break;
            case 3:
                GameObjectUtil.SetGobjActive( mBattleGameFinish_Defence, true );
                break;
        }

        GameObjectUtil.SetGobjActive( mBattleGameFinish_FinishTouch, true );
        UIEventListener.Get( mBattleGameFinish_FinishTouch ).onClick = Onclick_GameBattleFinish;

        mBattleGameFinish_Time = 1.5f;
        mBattleGameFinish_TimeRun = true;
    }
    // 使用道具按鈕進入畫面
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_TipUseItemMsg_Open( byte kind, uint itemCount, Action yesFunction, Action noFunction = null, Action connectCloseFunction = null )
    {
        // A plain forward. noFunction and connectCloseFunction keep their null defaults when the
        // caller omits them.
        TipUseItemMsg_Open( kind, itemCount, yesFunction, noFunction, connectCloseFunction );
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_ConnectAttackSup( int colorKind, ushort cardId, string name, string content )
    {
        // Looks up the card's rarity from its battle data so the support cut-in can be drawn with
        // it.
        TBattleCharData cData = GFunction.GetBattleCharData( cardId );
        byte rareVal = ( byte ) cData.rareVal;
        SetConnectAttackSup_Character( colorKind, cardId, rareVal, name, content );
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Info_BossState_BaseData( byte Index )
    {
        // Only refreshes. It returns unless this index is already the selected one, and it never
        // activates the panel.
        if( Index != mBossState_NowMemberIndex ) return;

        TCharacter_BattleData btData;
        // An index below MAX_PEOPLE_NUM is read from the player's team. Any higher index is mapped
        // through modelToTeamIdx into EnemyTeam.
        if( Index < ( byte ) BattleConst.MAX_PEOPLE_NUM )
        {
            btData = BattleSys.BattleTeam[Index];
        }
        else
        {
            btData = BattleSys.EnemyTeam[BattleSys.modelToTeamIdx( Index )];
        }

        // A card id of 0 leaves the panel as it was.
        if( ( ushort ) btData.CardId == 0 ) return;

        // Hp_Now is cast to int and then divided as a float by the maximum, so 250 of 1000 fills
        // 0.25 of the bar.
        mBossState_HpBar.fillAmount = ( float )( int )btData.Hp_Now / ( float )BattleSys.getCharMaxHp( Index );
        mBossState_Name.text = GFunction.GetCharName( ( ushort )btData.CardId, false );
        mBossState_Occupation.spriteName = GFunction.GetCharacterProfessionPic( ( ushort ) btData.CardId );
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Info_BossState_DataSet_forciblyChange( byte Index, bool forciblyChange = false )
    {
        // Selecting the index already shown does nothing unless forciblyChange is true.
        if( Index == mBossState_NowMemberIndex && forciblyChange == false ) return;

        TCharacter_BattleData btData;
        if( Index < ( byte ) BattleConst.MAX_PEOPLE_NUM )
        {
            btData = BattleSys.BattleTeam[Index];
        }
        else
        {
            btData = BattleSys.EnemyTeam[BattleSys.modelToTeamIdx( Index )];
        }

        if( ( ushort ) btData.CardId == 0 ) return;

        GameObjectUtil.SetGobjActive( mInfo_BossStateBox, true );
        // The selection is stored only after the card id check, so a failed call keeps the
        // previous character.
        mBossState_NowMemberIndex = Index;

        mBossState_HpBar.fillAmount = ( float )( int )btData.Hp_Now / ( float )BattleSys.getCharMaxHp( Index );
        mBossState_Name.text = GFunction.GetCharName( ( ushort )btData.CardId, false );

        mBossState_Occupation.spriteName = GFunction.GetCharacterProfessionPic( ( ushort ) btData.CardId );

        // Runs after mBossState_NowMemberIndex is set, so the index gate in
        // Info_BossState_StateSet passes and the buff list is filled for the new character.
        Info_BossState_StateSet( Index, true );
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void BossStateClose()
    {
        if( mInfo_BossStateBox.activeSelf )
        {
            GameObjectUtil.SetGobjActive( mInfo_BossStateBox, false );
        }

        // After this reset, Info_BossState_BaseData and Info_BossState_StateSet return early until
        // a new selection is made.
        mBossState_NowMemberIndex = ( byte ) BattleConst.STAND_IDX_NULL;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Info_BossState_StateSet( byte Index, bool forciblyChange = false )
    {
        // Like Info_BossState_BaseData, this only acts on the selected index. It also reactivates
        // the panel if it was hidden.
        if( Index != mBossState_NowMemberIndex ) return;

        TCharacter_BattleData btData;
        if( Index < ( byte ) BattleConst.MAX_PEOPLE_NUM )
        {
            btData = BattleSys.BattleTeam[Index];
        }
        else
        {
            btData = BattleSys.EnemyTeam[BattleSys.modelToTeamIdx( Index )];
        }

        if( ( ushort ) btData.CardId == 0 ) return;

        if( mInfo_BossStateBox.activeSelf == false )
        {
            GameObjectUtil.SetGobjActive( mInfo_BossStateBox, true );
        }

        // The buff list is copied in reverse, so [A, B, C] becomes [C, B, A]. BossStateControl
        // then draws the copy.
        mBossState_StateData.Clear();
        for( int i = 0; i < btData.BuffState.Count; i++ )
        {
            mBossState_StateData.Add( btData.BuffState[btData.BuffState.Count - i - 1] );
        }

        BossStateControl();
    }

    #endregion

    #region UseItemObject

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_UseItemDataUpdate()
    {
        // 道具資料更新
        UseItemObject_ItemDataUpdate();
        // The item content and character data are refreshed after the item data. The use icon then
        // follows the target of the item currently selected.
        UseItemObject_ItemDataContentUpdate();
        UseItemObject_CharacterDataUpdate();

        // mUseItemObject_NowSelectIndex is cast to byte before the target lookup.
        TItemTarget targetA = UseItemObject_GetUseTarget( ( byte ) mUseItemObject_NowSelectIndex );
        UseItemObject_ControlUseIconA( targetA.targetIdx );
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_UseItemEffectPlay( byte memberIndex, string efId, Vector3 offsetA )
    {
        // The effect is attached under page 3 in the path BTTeamMember, then the child named after
        // the member index, then Char. Member 2 resolves to the child "2".
        EffectManager.PlayEft( efId, GameObjectUtil.FindChildGameObjectByName(   GameObjectUtil.FindChildGameObjectByName(  GameObjectUtil.FindChildGameObjectByName( this.mUseItemObject_Page3 , "BTTeamMember" ) , memberIndex.ToString() ) ,"Char"  ).transform, offsetA, false, 1000 );
    }
    #endregion

    // 動態網路各種port
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_ConnectLock( int colorKind, byte standIdx )
    {
        // The lock marker aims at the character's collider centre: the model's local position plus
        // the BoxCollider's centre offset, in the parent's space. The stand index is wrapped as
        // ObscuredByte to match the dictionary key.
        Vector3 lookSetA = BattleSys.mMecaCtrlDic[(ObscuredByte)standIdx].transform.localPosition
            + BattleSys.mMecaCtrlDic[(ObscuredByte)standIdx].GetComponent<BoxCollider>().center;
        LockTarget( colorKind, lookSetA );
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_SystemWaitTime( bool swi )
    {
        if( swi )
        {
            // Turning the wait on starts the countdown at WAIT_TIME_MAX and writes its floored
            // seconds into the common string 111009. Turning it off only zeroes the seconds. The
            // panel's visibility follows swi either way.
            mWaitTimeSec = ( float ) BattleConst.WAIT_TIME_MAX;
            mWaitTimeText_Connect.text = string.Format( GFunction.GetCommStr( 111009 ), Mathf.FloorToInt( mWaitTimeSec ) );
        }
        else
        {
            mWaitTimeSec = 0;
        }

        GameObjectUtil.SetGobjActive( mInfo_WaitTime, swi );
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_SystemLabel( string contentLabel, float DisappearanceTime )
    {
        // Messages that arrive before mSetReady is true are dropped, not queued.
        if( mSetReady == false ) return;

        UI_Battle.SystemMsgData itData = new UI_Battle.SystemMsgData();
        itData.content = contentLabel;
        itData.DisappearanceTime = DisappearanceTime;
        SystemTextAddData( itData );
    }

    /// <summary>
    /// The battle end is still being shown: a big attack cut-in or the finish view's timer runs.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool BattleEnd()
    {
        return BigAttack_Object_Active || mBattleGameFinish_TimeRun;
    }

    /// <summary>
    /// The result shows the models alone: the member boxes and the enemy HP bars are hidden.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_ResultRoleHide()
    {
        GameObjectUtil.SetGobjActive( mPlayerHpBar_P, false );
        EnemyHpBarActivityAll( false );
    }

    /// <summary>
    /// Names the attack of a character in the system label; an empty text shows nothing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_AttackCharacterShow( byte Index, string text )
    {
        if ( string.IsNullOrEmpty( text ) )
            return;
        UIport_SystemLabel( text, BattleConst.WORD_SHOW_TIME );
    }

    /// <summary>
    /// Marks whether a skill effect is playing; the end of a turn waits while it is.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_Switch_SkillEffectCheck( bool isPlaying )
    {
        MonoSingleton<BasicInfo>.Inst.isSkillEffecting = isPlaying;
    }

    /// <summary>
    /// Redraws the state of one character: the member box for the player's side, the HP bar for
    /// an enemy.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UIport_SetCharState( byte Index )
    {
        // Indices below MAX_PEOPLE_NUM are player slots. Anything higher is treated as an enemy
        // model index.
        if ( Index < BattleConst.MAX_PEOPLE_NUM )
            UIport_UpdateBoxData_One( Index );
        else
            UIport_EnemyHpBarControl_One( Index );
    }

    /// <summary>
    /// Shows or hides the skill animation backdrop.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void skillAni_Control( bool isOn )
    {
        GameObjectUtil.SetGobjActive( mBigAttackParent, isOn );
    }

    /// <summary>
    /// Plays the round banner for the player's side.
    /// </summary>
    public void myTurnEffect()
    {
        UIport_Print_Round( WhoRound_We );
    }

    /// <summary>
    /// Plays the round banner for the enemy's side.
    /// </summary>
    public void enemyTurnEffect()
    {
        UIport_Print_Round( WhoRound_Enemy );
    }

    /// <summary>
    /// The round banner now shown (the enemy's while it is up, else the player's).
    /// </summary>
    public GameObject eff_TurnStart
    {
        get { return mRoundObject_Enemy.activeSelf ? mRoundObject_Enemy : mRoundObject_We; }
    }

    /// <summary>
    /// The stage as the battle screen shows it: battleBgType is the background set last
    /// (UIport_BackGroundControl).
    /// </summary>
    public struct TBattleStageData
    {
        public ushort battleBgType;
    }

    /// <summary>
    /// Holds the stage values the battle screen shows.
    /// </summary>
    public TBattleStageData BattleStageData;
}
