/*
 * Drives the battle screen each frame and on state changes: CdTime counts down attack cooldowns,
 * the turn timer outside connect modes, combo display and tip label, while CdTimeNoStop runs the
 * message, banner, chat, connect turn timer and action-bar timers, many against the real-time
 * clock from GFunction.GetRealTimeTotalSecs. When a round banner expires, BattleStateControl
 * switches the round timer's visibility, and ButtonMaskControl keeps three buttons from taking a
 * true mask request until their start flags allow it. Texture2D_CharSet and Texture2DSet share a
 * per-character portrait cache, and OnShow resets the button flags and enemy bars before starting
 * the battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

//-----戰鬥UI-----

/// <summary>
/// 戰鬥UI系統
/// </summary>
public partial class UI_Battle : UISingleton< UI_Battle >
{
	#region ===戰鬥UI計時修正===
    /// <summary>
    /// 戰鬥重計算,於Update使用
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
    private void CdTime()
	{
	    for ( int i = 0 ; i < BattleSys.BattleTeam.Length ; i++ )
	    {
	        // A zero cooldown is skipped, while a negative one falls to the else branch and is
	        // clamped to zero, after which it is skipped too.
	        if ( BattleSys.BattleTeam[ i ].Attack_Cd_Now == 0.0f )
	            continue;
	        // The element is copied to a local, changed and written back at the end so the change
	        // reaches the array even if TCharacter_BattleData is a value type.
	        TCharacter_BattleData tchar = BattleSys.BattleTeam[ i ];
	        if ( tchar.Attack_Cd_Now > 0.0f )
	            tchar.Attack_Cd_Now -= Time.deltaTime;
	        else
	            tchar.Attack_Cd_Now = 0.0f;
	        this.BattleCharacterBox_cs[ i ].CdMaskControl();
	        BattleSys.BattleTeam[ i ] = tchar;
	    }
	    for ( int i = 0 ; i < BattleSys.EnemyTeam.Length ; i++ )
	    {
	        if ( BattleSys.EnemyTeam[ i ].Attack_Cd_Now > 0.0f )
	            BattleSys.EnemyTeam[ i ].Attack_Cd_Now -= Time.deltaTime;
	        else
	            BattleSys.EnemyTeam[ i ].Attack_Cd_Now = 0.0f;
	    }
	    // Only non-connect modes count this timer down by frame time; connect modes derive it from
	    // a real-time deadline in CdTimeNoStop.
	    if ( BattleSys.battleMode != EBattle.Connect && BattleSys.battleMode != EBattle.ConnectOut && this.mPrepareTimeRun )
	    {
	        if ( mPrepareTime_Now > 0.0 )
	        {
	            mPrepareTime_Now -= ( ObscuredDouble ) Time.deltaTime;
	            // Example: 0.02 left with deltaTime 0.05 gives -0.03, so the turn ends here; next
	            // frame the else-if clamps it to exactly 0 and refreshes the display once, and
	            // after that neither branch runs.
	            if ( mPrepareTime_Now <= 0.0 )
	                BattleSys.uiEndTurn();
	            UIport_RoundTime_Control();
	        }
	        else if ( mPrepareTime_Now != 0.0 )
	        {
	            mPrepareTime_Now = ( ObscuredDouble ) 0.0;
	            UIport_RoundTime_Control();
	        }
	    }
	    // The combo timer only drains while mComboCdRunSwi is set; otherwise it is frozen and its
	    // color tween paused.
	    if ( this.mComboHitTime > 0.0f )
	    {
	        if ( this.mComboCdRunSwi )
	        {
	            this.Info_Combo.TweenColor.Play();
	            this.mComboHitTime -= Time.deltaTime;
	        }
	        else
	            this.Info_Combo.TweenColor.Pause();
	    }
	    else if ( this.Info_Combo.rootObject.activeSelf )
	    {
	        GameObjectUtil.SetGobjActive( this.Info_Combo.rootObject.gameObject, false );
	        TransformUtil.SetChildActive( this.Info_Combo.FB_Seat, false );
	    }
	    // The combo is closed once under a second remains, before the root hides at zero; clearing
	    // the flag and count makes this run once per combo.
	    if ( this.mComboHitTime < 1.0f && this.mComboContinueCheck )
	    {
	        if ( this.mComboCount >= ( byte ) BattleConst.COMBO_BURST )
	        {
	            // Fever is checked inside burst, so a count past both thresholds switches only the
	            // fever indicator off.
	            if ( this.mComboCount >= ( byte ) BattleConst.COMBO_FEVER )
	            {
	                GameObjectUtil.SetGobjActive( Info_Combo.FeverOn, false );
	                GameObjectUtil.SetGobjActive( this.Info_Combo.FeverOff, true );
	            }
	            else
	            {
	                GameObjectUtil.SetGobjActive( Info_Combo.BustOn, false );
	                GameObjectUtil.SetGobjActive( this.Info_Combo.BustOff, true );
	            }
	        }
	        GameObjectUtil.SetGobjActive( ( this.Info_Combo.HitPanel as Component ).gameObject, false );
	        this.mComboContinueCheck = false;
	        this.mComboCount         = 0;
	    }
	    if ( this.mTipLableTime > 0.0f )
	        this.mTipLableTime -= Time.deltaTime;
	    else if ( this.mInfo_TipLable.activeSelf )
	        GameObjectUtil.SetGobjActive( this.mInfo_TipLable, false );
	}

    /// <summary>
    /// UpDate用
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void CdTimeNoStop()
	{
		if ( mItemUseMsgTimeRunSwi )
		{
			// mItemUseMsgTime is an absolute real-time deadline; with it at 105.7 and the clock at
			// 100.2, 5.5 is floored and 5 is shown.
			if ( mItemUseMsgTime > GFunction.GetRealTimeTotalSecs( ) )
			{
				TipUseItemMsg_ChangeSec( Math.Floor( mItemUseMsgTime - GFunction.GetRealTimeTotalSecs( ) ) );
			}
			else
			{
				// Clearing the switch first makes the close callback and hiding run once.
				mItemUseMsgTimeRunSwi = false;
				if ( mCloseFunction_Connect != null )
					mCloseFunction_Connect();
				GameObjectUtil.SetGobjActive( mInfo_ItemBoxMsg.rootObject , false );
			}
		}

		if ( mConnectAttackSupTime > 0.0f )
		{
			mConnectAttackSupTime -= Time.deltaTime;
		}
		else if ( ConnectAttackSup.rootObject != null && ConnectAttackSup.rootObject.activeSelf )
			GameObjectUtil.SetGobjActive( ConnectAttackSup.rootObject , false );

        if (mBigAttackLockTime > 0.0f)
        {
            mBigAttackLockTime -= Time.deltaTime;
        }

        // Once the time is spent, PrintBigAttackFinish is called on each frame its parent is still
        // active.
        if (mBigAttackPrintTime > 0.0f)
        {
            mBigAttackPrintTime -= Time.deltaTime;
        }
        else if (mBigAttackParent.activeSelf)
        {
            PrintBigAttackFinish();
        }

		if ( mRoundTextTime > 0.0f )
		{
			mRoundTextTime -= Time.deltaTime;
		}
		else if ( mRoundObject_We.activeSelf || mRoundObject_Enemy.activeSelf )
		{
			GameObjectUtil.SetGobjActive( mRoundObject_Enemy , false );
			GameObjectUtil.SetGobjActive( mRoundObject_We , false );
			// Hiding both banners makes this hand-over run once: our first round shows the round
			// timer through Rire_Time, otherwise the enemy round hides it.
			if ( OneWhoFirstRound == UI_Battle.WhoRound_We )
			{
				BattleStateControl( BattleControlState.Rire_Time );
				UIport_Switch_AttackCheck( false );
			}
			else
			{
				BattleStateControl( BattleControlState.Enemy_Round );
				UIport_Switch_AttackCheck( true );
			}
		}

		if ( mSimpleAvgCloseTime > 0.0f )
		{
			mSimpleAvgCloseTime -= Time.deltaTime;
		}
		else
		{
			if ( mSimpleAvg_Object.activeSelf )
				PrintSimpleAvg_Close();
		}

		// mDottedline_Target is indexed by the timer array, so it must be at least as long.
		for ( int i = 0 ; i < mDottedLine_TargetTime.Length ; i++ )
		{
			if ( mDottedLine_TargetTime[i] > 0.0f )
				mDottedLine_TargetTime[i] -= Time.deltaTime;
			else 
			{
				if ( mDottedline_Target[i].activeSelf )
					GameObjectUtil.SetGobjActive( mDottedline_Target[i] , false );
			}
		}

		// 戰鬥結束
		if ( mBattleGameFinish_TimeRun )
		{
			// The zero check comes before the decrement, so the finish handler runs on a later
			// frame than the one that spends the time, and on each frame the flag stays set.
			if ( mBattleGameFinish_Time <= 0.0f )
				Onclick_GameBattleFinish( base.gameObject );
			else
				mBattleGameFinish_Time -= Time.deltaTime;
		}

		if ( mInfo_SystemLabel.disappearanceTime > 0.0f )
		{
			mInfo_SystemLabel.disappearanceTime -= Time.deltaTime;
			// Fires once, on the frame the label's time crosses zero.
			if ( mInfo_SystemLabel.disappearanceTime <= 0.0f )
				PlaySystemText();
		}

		if ( mWaitTimeSec > 0.0f )
		{
			mWaitTimeSec -= Time.deltaTime;
			// The countdown shows whole seconds rounded down.
			if ( mWaitTimeSec > 0.0f )
				mWaitTimeText_Connect.text = string.Format( GFunction.GetCommStr( 111009 ) , ( int )Mathf.FloorToInt( mWaitTimeSec ) );
			else
				UIport_SystemWaitTime( false );
		}

		for( int i = 0 ; i < mChatShowTime.Length ; i++ )
		{
			// Each slot holds a real-time start stamp; zero marks an idle slot, and a bubble ends
			// once WORD_SHOW_TIME has passed since its stamp.
			if ( mChatShowTime[i] > 0.0 )
			{
				double total_sec = GFunction.GetRealTimeTotalSecs( );
				if ( total_sec > mChatShowTime[i] + BattleConst.WORD_SHOW_TIME )
				{
					ShowChatEnd( i );
				}
			}
		}

		if ( ( BattleSys.battleMode == EBattle.Connect || BattleSys.battleMode == EBattle.ConnectOut ) && mPrepareTime_Now > 0.0 && mPrepareTimeRun_Connect && mConnect_PrepareTime_Finish != 0.0 )
		{
			// The remaining time is recomputed from the deadline, so frame hitches or pauses don't
			// change it; clearing the run flag below stops this after the turn ends.
			mPrepareTime_Now = ( ObscuredDouble )( mConnect_PrepareTime_Finish - GFunction.GetRealTimeTotalSecs( ) );
			if ( mPrepareTime_Now <= 0.0 )
			{
				BattleSys.uiEndTurn();
				GameObjectUtil.SetGobjActive( ( RoundTimeLabel as Component ).gameObject , false );
				mPrepareTimeRun_Connect = false;
			}
			UIport_RoundTime_Control();
		}

		#region ==血條==
		// Each bar eases 10% of the gap per frame until within 0.1 units; with max 10, target 8
		// and fill 0.5, the shown 5.0001 becomes 5.30009 and fill 0.530009. mActCount_Max must not
		// be zero.
		if ( mActBar.fillAmount * mActCount_Max + 0.0001f < mActCount_Now - 0.1f || mActBar.fillAmount * mActCount_Max + 0.0001f > mActCount_Now + 0.1f )
		{
			float Dis_FillAmount_Complete = mActBar.fillAmount * mActCount_Max + 0.0001f;
			Dis_FillAmount_Complete = Mathf.Lerp( Dis_FillAmount_Complete , mActCount_Now , 0.1f );
			mActBar.fillAmount = Dis_FillAmount_Complete / mActCount_Max;
		}
		if ( mActNextBar.fillAmount * mActCount_Max + 0.0001f < mActCount_Next - 0.1f || mActNextBar.fillAmount * mActCount_Max + 0.0001f > mActCount_Next + 0.1f )
		{
			float Dis_FillAmount_Complete = mActNextBar.fillAmount * mActCount_Max + 0.0001f;
			Dis_FillAmount_Complete = Mathf.Lerp( Dis_FillAmount_Complete , mActCount_Next , 0.1f );
			mActNextBar.fillAmount = Dis_FillAmount_Complete / mActCount_Max;
		}
		#endregion
    }
	#endregion

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
	private void BattleStateControl( BattleControlState ChangeBattleState )
	{
		// The state is stored first; only these three states change the round timer, and any other
		// leaves it as it was.
		BattleState = ChangeBattleState;
		switch ( BattleState )
		{
			case BattleControlState.StartPrepare:
			GameObjectUtil.SetGobjActive( mInfo_RoundTime , false );
			break;
			case BattleControlState.Enemy_Round:
			GameObjectUtil.SetGobjActive( mInfo_RoundTime , false );
			break;
			case BattleControlState.Rire_Time:
			GameObjectUtil.SetGobjActive( mInfo_RoundTime , true );
			break;
		}
	}

	#region ===按鍵遮罩狀態設定和返回值===
	/// <summary>
	/// 設定所有按按鍵的遮罩狀態
	/// </summary>
	/// <param name="swi">設定狀態</param>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
	private void ButtonMaskControl( GameObject buttonObject, bool swi )
	{
		// A true request for the change, item or turn-end button is dropped while its start flag
		// is false; false requests and other buttons always go through.
		if ( swi )
		{
			if ( buttonObject == mButton_Change )
			{
				if ( !mCanChange_Start )
					return;
			}
			else if ( buttonObject == mButton_Item )
			{
				if ( !mCanUseItem_Start )
					return;
			}
			else if ( buttonObject == mButton_Over )
			{
				if ( !mCanOver_Start )
					return;
			}
		}
		GFunction.UI_SetButtonMask( buttonObject , swi );
	}
	#endregion
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
	public void Texture2D_CharSet( ushort charId , UITexture uiTex )
	{
		string texname;
		if ( mDic_CharTexture2D_Save == null )
			mDic_CharTexture2D_Save = new Dictionary< ushort, Texture2D >();
		// A cached portrait is applied at once and no load starts; with a null texture the call
		// simply returns.
		if ( mDic_CharTexture2D_Save.ContainsKey( charId ) )
		{
			if ( uiTex != null )
				uiTex.mainTexture = mDic_CharTexture2D_Save[ charId ];
			return;
		}
		if ( uiTex != null && charId != 0 )
		{
			texname = GFunction.GetCharHeadPicName( charId );
			if ( !texname.Equals( string.Empty ) )
			{
                // Recording the latest name lets Texture2DSet skip caching when a later request
                // has replaced it; two requests for an uncached character each start a load.
                uiTex.mWhatINeed = texname;
				CoroutineManager.StartCoroutineEx( Texture2DSet( texname , charId , uiTex ) , true );
			}
		}
	}

	/// <summary>
	/// Loads a portrait for Texture2D_CharSet and caches it, unless the texture was meanwhile asked
	/// for another portrait.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
	private System.Collections.IEnumerator Texture2DSet( string texname , ushort charId , UITexture uiTex )
	{
		yield return GTextureSys.SetTexture( uiTex , texname );
		// The result is cached only if the texture still wants this name and holds a Texture2D.
		if ( uiTex != null && uiTex.mWhatINeed == texname && uiTex.mainTexture is Texture2D )
			mDic_CharTexture2D_Save[ charId ] = ( Texture2D )uiTex.mainTexture;
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
    protected override void OnShow( bool isShow )
	{
		// Hiding the screen does nothing here.
		if ( isShow )
		{
			// The battle starts once its screen is shown (BattleSys.PreLoadModelData2), its clock
			// running; the item, change, turn-end and auto buttons are open, except in the tutorial,
			// whose steps open them.
			mCanUseItem_Start = mCanChange_Start = mCanOver_Start = mCanAuto_Start = !GData.mIsNovice;
			UIport_TimeStopControl(true);
			mEnemyHpS.Clear();   // DeployModel adds each stand's bar anew; the last battle's end (BattleSys.battleEnd) cleared only its models
			// The flags and enemy bars are reset before BattleStart so its setup starts from that
			// state.
			BattleSys.BattleStart();
        }
	}
}
