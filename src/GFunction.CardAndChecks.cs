/*
 * Fills NGUI card and reward widgets and opens reward detail panels, and also holds small index
 * and ID checks. Each display method finds its child widgets by fixed child names ("_tx_Icon",
 * "_sp_RarityFrame", "_sp_BtmIcon", "_lbl_CardName", "_lbl_Num") and fills them from lookups
 * chosen by item kind or bag type. SetRewardNameNum can wire a click on lucky-bag rewards to
 * OpenRewardDetail, which shows the matching detail panel. The stage checks sort stage IDs into
 * story, road, free and activity bands by numeric range.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions; // for regex check

using System.Security.Cryptography;

using System.Runtime.CompilerServices;



public partial class GFunction
{
	#region 在graphical的function

	/// <summary>
	/// Clears both labels first. It then builds the name from the reward kind and the count from
	/// rewardPra2, and writes them either to separate labels or joined into the name label. Kinds
	/// with no case, or sub-values that match no branch, leave the name empty, so only colorSymbol
	/// and the count remain.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetRewardNameNum(GameObject gObj, byte rewardKind, byte rarityVal, int rewardPra1, int rewardPra2 ,
										bool isSeprate, bool isOnClick, string colorSymbol)
	{
		UILabel uiLabelName = ComponentUtil.GetChildComponentByName<UILabel>(gObj,"_lbl_CardName");
		UILabel uiLabelCount = ComponentUtil.GetChildComponentByName<UILabel>(gObj,"_lbl_Num");

		if((bool)uiLabelName)
			uiLabelName.text = string.Empty;

		if((bool)uiLabelCount)
			uiLabelCount.text = string.Empty;

		string nameStr = string.Empty;
		// "n0" adds thousands separators under the current culture, e.g. rewardPra2 = 1500 gives "
		// (x1,500" under en-US.
		string countStr = " (x" + rewardPra2.ToString("n0");

		ECommItmKind kind = (ECommItmKind)rewardKind;
		switch(kind)
		{
		case ECommItmKind.Armor:
			
			nameStr = GetArmorName(rewardPra1);

			break;
		case ECommItmKind.GachaTicket:
			
			// The ticket name is the gacha text for rewardPra1 followed by common string 15004.
			nameStr = GetGachaStr(rewardPra1) + GetCommStr(15004);//ticket
			break;

		case ECommItmKind.Heraldic:
			
			nameStr = GetExchangeName(rewardPra1);
			break;
		case(ECommItmKind.Coin):
		case(ECommItmKind.Money):
		case(ECommItmKind.FriendPoint):
		case(ECommItmKind.SearchPoint):
		case(ECommItmKind.Resurrection):
			
			// For these kinds the kind value itself is the common string ID.
			nameStr = GetCommStr(rewardKind);
			break;

		case(ECommItmKind.EnergyCharge):

			// The sub-type offsets the string ID from the kind value: rewardPra1 = 1 uses the
			// kind's own ID and rewardPra1 = 2 uses the next one.
			nameStr = GetCommStr(rewardKind + rewardPra1 - 1);
			break;

		case(ECommItmKind.Item):
			
			nameStr = GetItemName(rewardPra1);
			break;

		case(ECommItmKind.GachaItem):
			
			nameStr = GetLuckyBagTitleStr((ushort)rewardPra1);

			#region check box
			//檢查box是否有打開detail的功能，有功能再將onclick init
			if(isOnClick)
			{
				var gObjBox = gObj.GetComponent<BoxCollider>();

				if(gObjBox)
				{
					// Runs only when isOnClick is set and the object has a BoxCollider. Plain
					// assignment replaces any earlier onClick handler, and the lambda captures
					// this reward's kind, parameters and rarity.
					UIEventListener.Get(gObj).onClick = go => OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal);
				}
			}
			#endregion
			break;
		case(ECommItmKind.Weapon):
			
			nameStr = GetWeaponName(rewardPra1);
			break;

		case(ECommItmKind.PrivateNormalOrder):
			
			nameStr = string.Format(GetCommStr(15011), GetGachaStr(rewardPra1));

			break;

		case(ECommItmKind.PublicOrder):

			// Only 1 and 2 are handled, using strings 15011 and 15012 with an empty format
			// argument.
			if(rewardPra1 == 1)
				nameStr = string.Format(GetCommStr(15011),string.Empty);

			else if(rewardPra1 == 2)
				nameStr = string.Format(GetCommStr(15012),string.Empty);

			break;

		case (ECommItmKind.PrivateRareOrder):

			nameStr = string.Format(GetCommStr(15012), GetGachaStr(rewardPra1));

			break;

		case(ECommItmKind.Character):
			
			nameStr = GetCharName((ushort)rewardPra1, false);
			break;
		case(ECommItmKind.BasicRes):
			
			// Sub-type 0 uses common string 4; any other value uses 5.
			if(rewardPra1 == 0)
				nameStr = GetCommStr(4);
			else
				nameStr = GetCommStr(5);

			break;
		default:

			break;
		}
		if(isSeprate)
		{
			if((bool)uiLabelName)
				uiLabelName.text = colorSymbol + nameStr;

			if((bool)uiLabelCount)
				uiLabelCount.text = colorSymbol + countStr;
		}
		else
		{
			uiLabelName.text = colorSymbol + nameStr + "  " + countStr;
		}
	}

	//顯示detail action
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void OpenRewardDetail(TCommItemData rewardData)
	{
		// Forwards the first two entries of itemPraAy, so the array needs at least two elements.
		OpenRewardDetail(rewardData.itemKind, rewardData.itemPraAy[0], rewardData.itemPraAy[1],rewardData.itemRarity);
	}

	//顯示detail action
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void OpenRewardDetail(byte rewardKind, int rewardPra1, int rewardPra2, byte rarityVal = 1)
	{		
		#region 
		TLuckyBagData luckyBagData;
		ECommItmKind itemKind = (ECommItmKind)rewardKind;

		// Kinds with no case here do nothing.
		switch(itemKind)
		{
		case(ECommItmKind.Weapon):

			MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Weapon, rewardPra1,null);
			break;

		case(ECommItmKind.Item):
		case(ECommItmKind.CollectItem):

			MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Item, rewardPra1, null);
			break;

		case(ECommItmKind.Character):

			// Page state is reset before the new data is set, so the mini panel opens with this
			// character's data.
			UI_CharacterInfomationMini.ResetPageState();

			// Builds a virtual character from the ID with fixed level and stat arguments, so no
			// owned instance is needed.
			UI_CharacterInfomationMini.SetData(GenerateVirtualCharacterData((ushort)rewardPra1, 1, 0u, 0), null);
			MonoSingleton<UI_CharacterInfomationMini>.Inst.Show(true);
			
			break;

		case(ECommItmKind.Armor):

			MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Armor, rewardPra1, null);
			break;

		case(ECommItmKind.GachaItem):

			// The lucky bag's type and content array are handed to the panel before it is shown.
			luckyBagData = GetLuckyBagData((ushort)rewardPra1);

			UI_LuckyBagContent.SetData(luckyBagData.luckyBagType, luckyBagData.luckyBagContentAy);

			MonoSingleton<UI_LuckyBagContent>.Inst.Show(true);

			break;
		}
		#endregion
	}

	//設定圖片方法與卡片
	#region 卡片設定
	//職業
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetCard(GameObject gObj,TEquipData roleEquip)
	{
		#region 宣告
		// An eqID of 0 blanks the card through SetCardEmpty and returns before the rarity frame is
		// set.
		UITexture textureImageFirm = ComponentUtil.GetChildComponentByName<UITexture>(gObj,"_tx_Icon");
		UISprite spriteEquip = null;
		UISprite spriteRare = null;

		var bagType = (EBagType)roleEquip.bagType;
		#endregion

		#region 如果是空
		if(roleEquip.eqID == 0)
		{
			#region 設定
			SetCardEmpty(gObj);
			return;
			#endregion
		}
		#endregion

		#region 設定武器卡片
		else
		{
			spriteEquip = ComponentUtil.GetChildComponentByName<UISprite>(gObj,"_sp_BtmIcon");

			// weapon
			if(bagType == EBagType.Weapon)
			{
				// The bag type picks which texture table holds the icon. Other bag types leave the
				// texture unchanged.
				GTextureSys.SetWeaponHeadTexEX(textureImageFirm, (ushort)roleEquip.eqID);
			}

			// item
			else if(bagType == EBagType.Other)
			{
				GTextureSys.SetItemHeadTexEX(textureImageFirm,(ushort)roleEquip.eqID);
			}

			// armor
			else if(bagType == EBagType.Armor)
			{
				GTextureSys.SetArmorHeadTexEX(textureImageFirm,(ushort)roleEquip.eqID);
			}

			if(spriteEquip != null)
			{
				// An empty level sprite name hides the enhance sprite with alpha 0; otherwise it
				// is made visible and given that sprite.
				if(GetEquipmentLevelSp((byte)roleEquip.enLevel) != string.Empty)
				{
					// sprite enhance Type
					spriteEquip.alpha = 1f;
					spriteEquip.spriteName = GetEquipmentLevelSp((byte)roleEquip.enLevel);
				}
				else
				{
					spriteEquip.alpha = 0f;
				}
			}
		}

		#endregion

		#region 設定框框
		// rare 
		spriteRare = ComponentUtil.GetChildComponentByName<UISprite>(gObj,"_sp_RarityFrame");
		// The frame comes from the equip record's own rarity.
		spriteRare.spriteName = GetRarityFrame(roleEquip.rareVal, true);
		#endregion
	}

	//武器
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetCard(GameObject gObj,TWeaponData wpData)
	{
		#region 宣告
		UITexture textureImageFirm = ComponentUtil.GetChildComponentByName<UITexture>(gObj,"_tx_Icon");
		UISprite spriteEquip = null;
		UISprite spriteRare = null;


		// The card is judged empty by the weaponID of the looked-up record, not by the ID passed
		// in.
		TWeapon wpWeaponData = GetWeaponData((ushort)wpData.EquipmentID);

		#endregion

		#region 如果是空
		if((ushort)wpWeaponData.weaponID == 0)
		{
			#region 設定
			SetCardEmpty(gObj);
			return;
			#endregion
		}
		#endregion

		#region 設定武器卡片
		else
		{
			spriteEquip = ComponentUtil.GetChildComponentByName<UISprite>(gObj,"_sp_BtmIcon");

			GTextureSys.SetWeaponHeadTexEX(textureImageFirm, (ushort)wpWeaponData.weaponID);
		}

		#endregion

		#region 設定框框
		spriteRare = ComponentUtil.GetChildComponentByName<UISprite>(gObj,"_sp_RarityFrame");

		// rare 
		spriteRare.spriteName = GetRarityFrame((int)wpWeaponData.rareVal, true);
		#endregion

		if(spriteEquip != null)
		{
			if(GetEquipmentLevelSp((byte)wpData.Level) != string.Empty)
			{
				// sprite enhance Type
				spriteEquip.alpha = 1f;
				spriteEquip.spriteName = GetEquipmentLevelSp((byte)wpData.Level);
			}
			else
			{
				spriteEquip.alpha = 0f;
			}
		}
	}

	//支付品
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetCard(GameObject gObj, int itemID, int itemNum)
	{
		#region 如果是空
		// Unlike the other overloads, ID 0 returns without calling SetCardEmpty, so the widgets
		// keep whatever they showed before.
		if(itemID == 0)
			return;
		#endregion

		#region 宣告

		// find 
		UITexture textureImageFirm = ComponentUtil.GetChildComponentByName<UITexture>(gObj,"_tx_Icon");
		UISprite spriteEquip = ComponentUtil.GetChildComponentByName<UISprite>(gObj,"_sp_RarityFrame");
		UILabel labelItemName = ComponentUtil.GetChildComponentByName<UILabel>(gObj,"_lbl_CardName");
		UILabel labelItemNum = ComponentUtil.GetChildComponentByName<UILabel>(gObj,"_lbl_Num");
		Com_TextMove textItemInfo = ComponentUtil.GetChildComponentByName<Com_TextMove>(gObj,"_lbl_Info");

		#endregion

		#region 設定卡片
		GTextureSys.SetItemHeadTexEX(textureImageFirm, (ushort)itemID);
		#endregion

		#region 設定框框
		spriteEquip.spriteName = GetItemRarityPic(itemID);
		#endregion

		#region 設定描述
		labelItemName.text = GetItemName(itemID);
		#endregion

		#region 設定數量
		// The count is shown with a colon prefix, e.g. itemNum 5 gives ":5".
		labelItemNum.text = ":" + itemNum.ToString();
		#endregion

		#region 設定訊息

		textItemInfo.SetText(GetItemInfo(itemID));

		#endregion
	}

	//設定空的卡片
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetCardEmpty(GameObject gObj)
	{
		#region 宣告

		// find 
		var textureImageFirm	= ComponentUtil.GetChildComponentByName<UITexture>(gObj,"_tx_Icon");
		var spriteEquip			= ComponentUtil.GetChildComponentByName<UISprite>(gObj,"_sp_BtmIcon");
		var spriteRare			= ComponentUtil.GetChildComponentByName<UISprite>(gObj,"_sp_RarityFrame");

		bool isEqup = spriteEquip != null;

		#endregion

		#region isFirm
		// Hides the icon through alpha rather than clearing its texture.
		textureImageFirm.alpha = 0f;
		#endregion

		#region isEqup
		// The bottom icon is optional on the prefab; the rarity frame is needed.
		if(isEqup)
			spriteEquip.alpha = 0f;
		#endregion

		#region RareList

		spriteRare.spriteName = GetRarityFrame(0, false);
		
		#endregion
	}

	#endregion 卡片設定

	#region view

	#region sound
	//抽獎音效用，目前設定為開箱子
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void PlayBoxOpenSound()
	{
		// Plays audio entry 8.
		MonoSingleton<AudioSys>.Inst.PlaySound(8);
	}
	#endregion
	#endregion

	#region check 

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkIdxInAyRange<T>(int aIdx, T[] chkAy)
	{
		// Null-safe bounds test, e.g. aIdx 3 with a length-3 array gives false.
		return chkAy != null && aIdx >= 0 && aIdx < chkAy.Length;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkIdxInBetterList<T>(int aIdx, BetterList<T> chkList)
	{
		return chkList != null && aIdx >= 0 && aIdx < chkList.Count;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkIdxInList<T>(int aIdx, List<T> chkList)
	{
		return chkList != null && aIdx >= 0 && aIdx < chkList.Count;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkAvgID(int avgID)
	{
		// Zero marks "no ID"; any other value, including negative, passes.
		return (avgID != 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkStageID(int stageID)
	{
		return (stageID != 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkCharacterLive2D(ushort charID)
	{
		// A character has Live2D when a resource named "L2d_" plus its model ID exists.
		string reqString = "L2d_" + GetCharModelID(charID);

		return MonoSingleton<RMS>.Inst.ChkResExists(reqString);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkCharacterID(int charID)
	{
		return (charID != 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CheckWeaponData(int wpID)
	{
		// Checks only that the weapon table has the key, not what the entry holds.
		return GData.mWeaponDic.ContainsKey(wpID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CheckFatalSkillId(int skillId)
	{
		return (skillId != 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkAlphaNumeric(string chkStr, ushort lenMin = 0, ushort lenMax = 0)
	{
		string strMinMax;

		// In debug builds only non-emptiness is required.
		if(GDefine._Debug)
			return chkStr != string.Empty;

		// Equal bounds, including the default 0,0, and a minimum above the maximum both fall back
		// to an unbounded quantifier.
		if(lenMin == lenMax)
			strMinMax = "{0,}";

		else if(lenMin <= lenMax)
			strMinMax = "{" + lenMin + "," + lenMax + "}";

		else 
			strMinMax = "{0,}";

		// E.g. lenMin 4 and lenMax 12 give the pattern "^[a-zA-Z0-9]{4,12}".
		string patternString = @"^[a-zA-Z0-9]" + strMinMax;

		if(chkStr != string.Empty && Regex.IsMatch(chkStr, patternString))
			return true;

		return false;
	}

	//check 是不頭有icon了
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkStageHasMap(int stageID)
	{
		if(!ChkStageID(stageID))
			return false;

		var stageData = GetStageData(stageID);
		var stepIdx = GetStageState(stageID);

		// A returned record with a different ID means the stage was not found.
		if(stageData.stageID != stageID)
			return false;

		// A stage that has never been cleared uses its first step. A cleared stage uses the step
		// index from GetStageState, which must fall inside the step array.
		if(stageData.clearTimes <= 0)
			return (stageData.stageStepDataAy[0].advMapID != 0);

		if(!ChkIdxInAyRange(stepIdx, stageData.stageStepDataAy))
			return false;

		return (stageData.stageStepDataAy[stepIdx].advMapID != 0);
	}

	//逐層區分stageID
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkStoryStage(int stageID)
	{
		// Story stages are 1 to 9999.
		return (stageID > 0 && stageID < 10000);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkActivityStage(int stageID)
	{
		// Activity stages are IDs above 1000000.
		return (stageID > 1000000);
	}

	// The open condition kind of an event stage: that of its first condition, 0 when it has none.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte GetActivityType(int stageID)
	{
		TStageData stageData = GetStageData(stageID);
		if (stageData.openCondAy.Length == 0)
			return 0;
		return stageData.openCondAy[0].openCond;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkFreeStage(int stageID)
	{
		// Free stages are 100000 to 999999.
		return (stageID >= 100000 && stageID < 1000000);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkRoadStage(int stageID)
	{
		// Road stages are 10000 to 99999.
		return (stageID >= 10000 && stageID < 100000);
	}


	#endregion

	#endregion


}
