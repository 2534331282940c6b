/*
 * Shows a popup where the player either picks a connect-battle stage or only views one.
 * openForSelect and openForView set the stage ID and the view-only flag, then call Show, and
 * OnLoadComplete reads both. OnLoadComplete finds the child widgets, wires the events, fills the
 * stage list and shows the stage details. Picking another title maps it back to a stage ID of the
 * same difficulty kind and refreshes the details. The challenge button hands the ID to
 * UI_TeamFightSetting and destroys this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_TeamFightTarget : UISingleton<UI_TeamFightTarget>
{
	UIPopupList mStagePopupList;
	GameObject  mHeadObj;
	UILabel		mWinKindLabel;
	UILabel		mCostAPLabel;
	UILabel		mDetailLabel;
	GameObject  mSelectButtonObj;
	
	/// <summary>
	/// When true, the list holds only the current stage, its collider is disabled and the challenge
	/// button is hidden.
	/// </summary>
	bool		mIsOpenForFiew = false;
    
    ushort      mStageID = 0;
    
    //////////////////////////////////////////////////////////////////////////
    #region Operation
    byte stageKind
    {
        get
        {
            // The ten-thousands digit is the difficulty kind, e.g. 20015 / 10000 = 2, which picks
            // the normal list.
            return (byte)(mStageID / 10000);
        }
    }
    
    List<ushort> connectList
    {
        get
        {
            switch (stageKind)
            {
                case 1: return GData.mConnectBattleEasy;
                case 2: return GData.mConnectBattleNormal;
                case 3: return GData.mConnectBattleHard;
            }
            // A kind other than 1 to 3 gives an empty list, so select mode then shows no entries.
            return new List<ushort>();
        }
    }
    
    void setPopupList()
    {
		string stageTitle;
		int i;
		
		if (mIsOpenForFiew)
		{
			stageTitle = GFunction.GetConnectBattleTitleStr(mStageID);
			mStagePopupList.items = new List<string>();
			mStagePopupList.items.Add(stageTitle);
			mStagePopupList.value = stageTitle;
		}
		else
		{
			mStagePopupList.items = new List<string>();
			for (i = 0; i < connectList.Count; ++i)
			{
				mStagePopupList.items.Add(GFunction.GetConnectBattleTitleStr(connectList[i]));
			}
			// The value is set after the items are filled so that the current stage shows as
			// selected.
			mStagePopupList.value = GFunction.GetConnectBattleTitleStr(mStageID);
		}
    }
    
    void setStageInfo(ushort stageID)
    {
        TConnectBattle connectBattle;
		
		connectBattle = GFunction.GetConnectBattleData(stageID);
		
		if (mHeadObj != null)
		{
			GFunction.SetCharHead(mHeadObj, connectBattle.headPicID, true, false);
		}
		if (mWinKindLabel != null)
		{
			// The format text ID is offset by win kind, e.g. winKind 3 reads text 41003, filled
			// with winKindProp1.
			mWinKindLabel.text = string.Format(GFunction.GetCommStr((int)(41000 + connectBattle.winKind))
, connectBattle.winKindProp1);
		}
		if (mCostAPLabel != null)
		{
			mCostAPLabel.text = string.Format(GFunction.GetCommStr(110036), GFunction.ConnectApCostStr(connectBattle.costAP));
		}
		
		if (mDetailLabel != null)
		{
			mDetailLabel.text = GFunction.GetConnectBattleInfoStr(stageID);
		}
    }
    #endregion
    
    //////////////////////////////////////////////////////////////////////////
    #region Event
    void changeSelect()
    {
        // The title is resolved within the current kind, so a selection never moves to another
        // difficulty.
        mStageID = GFunction.GetConnectIdFromTitle(mStagePopupList.value, stageKind);
        setStageInfo(mStageID);
    }
    
    void clickSelectStage(GameObject obj)
    {
		MonoSingleton<UI_TeamFightSetting>.Inst.setStageID(mStageID);
		// The ID is handed over before the popup destroys itself.
		MonoSingleton<UI_TeamFightTarget>.DestroyInst();
    }

    void clickCloseBtn(GameObject obj)
    {
        MonoSingleton<UI_TeamFightTarget>.DestroyInst();
    }
    #endregion
    
    //////////////////////////////////////////////////////////////////////////
    #region UI
    protected override void OnLoadComplete()
    {
		mHeadObj       = GameObjectUtil.FindChildGameObjectByName(gameObject, "ITEM_Icon");
		mStagePopupList = ComponentUtil.GetChildComponentByName<UIPopupList>(gameObject, "PL_TeamFightTargetEpisodeBox");
		mWinKindLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_life");
        mCostAPLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_Power");
        mDetailLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_explain");
        mSelectButtonObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "BT_Challenge");
        
        EventDelegate.Add(mStagePopupList.onChange, changeSelect);
        
        UIEventListener.Get(mSelectButtonObj).onClick = clickSelectStage;
	
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(gameObject, "BTN_ColseBox")).onClick = clickCloseBtn;

        // View mode locks the list by turning off its collider, so it cannot be opened.
        if (mIsOpenForFiew)
        {
            BoxCollider bc = mStagePopupList.GetComponent<BoxCollider>();
            if (bc != null)
            {
                bc.enabled = false;
            }
            mSelectButtonObj.SetActive(false);
        }

        // The list is filled before the details so that both show the same stage.
        setPopupList();
        setStageInfo(mStageID);
    }
	#endregion

	//////////////////////////////////////////////////////////////////////////
	#region Operation
	public void openForSelect(ushort stageID)
	{
		mIsOpenForFiew = false;
		mStageID = stageID;
		Show(true);
	}
	
	public void openForView(ushort stageID)
	{
		mIsOpenForFiew = true;
		mStageID = stageID;
		Show(true);
	}
	#endregion
}
