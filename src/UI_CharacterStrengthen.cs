/*
 * Runs a screen where the player picks one main character and material characters, previews the
 * strengthened result, and sends the strengthen request to the server. The selection lives in
 * static fields, so it persists while the screen is hidden behind the bag page. Whoever reopens
 * the screen sets UIState_Back through ChangeState; OnShow reads it, resets it, and runs the
 * matching Do_ handler, which updates the selection before Open_MainPage redraws everything.
 * Confirming goes OK button, Info_OkFrame_Open, message box, CheckCoinEnough, then Send_Server.
 * Value_OpenAniUI later plays the animation from BeforMember, AfterMember and CostMemberId.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_CharacterStrengthen : UISingleton<UI_CharacterStrengthen>
{
	public enum CharStrengthenState
	{
		ChooseMember = 0
	};
	
	public enum CharStrengthenState_Back
	{
		BagBack_MainChar = 0,
		BagBack_SpendChar,
		CleanState,
		CleanSpend,
		None
	}
	
	/// <summary>
	/// Hand-off state set before this screen is shown again; OnShow reads it once and resets it to
	/// None, so each set state is acted on only once.
	/// </summary>
	public static CharStrengthenState_Back UIState_Back = CharStrengthenState_Back.None;
	
	/// <summary>
	/// Copy of the hand-off state taken for the current OnShow.
	/// </summary>
	CharStrengthenState_Back mUIState_Back;
	
	/// <summary>
	/// Bag index of the main character; -1 means none is chosen, which MainCharDataP, SetDollorS,
	/// Onclick_SpendCharButton and Open_MainPage each check.
	/// </summary>
	static int MainCharIndex = -1;
	/// <summary>
	/// Bag indices of the material characters; this order is both the box drawing order and the
	/// order they are pushed into the request packet.
	/// </summary>
	static List<int> SpendMemberIndex = new List<int>();
	static TCharacterData BeforMember;
	/// <summary>
	/// Before/after snapshots for the strengthen animation: BeforMember is taken in Send_Server
	/// before sending, AfterMember arrives through SetAfterMember.
	/// </summary>
	static TCharacterData AfterMember;
	/// <summary>
	/// Card IDs of the materials, built in Send_Server and handed to the animation.
	/// </summary>
	static List<ushort> CostMemberId;
	/// <summary>
	/// Static so a value set through Send_SuccessUpSet before this screen loads is still applied by
	/// OnLoadComplete.
	/// </summary>
	static bool SuccessUp = false;
	
	#region Obj
	GameObject MainPage;
	GameObject MainNullLabel;
	GameObject MainFrameButton;
	
	UILabel Main_Level;
	UILabel Main_Hp;
	UILabel Main_Atk;
	UILabel Main_Def;
	UILabel Main_Cure;
	
	GameObject Main_BaseAble;
	GameObject MainHeadBox;
	
	UISprite[] Main_RankUpSprite;
	
    /// <summary>
    /// 素材MEMBER
    /// </summary>
	List<GameObject> SpendMemberBoxObject;
	
	UILabel CostDollarS;
	UILabel HaveDollarS;
	
	GameObject OK_Button;
	
	GameObject IconS;
	
	UISprite ExpNowBar;
	UISprite ExpAddBar;
	
	// 成功強化
	UISprite SuccessUpSprite;
    /// <summary>
    /// 幫助按鈕
    /// </summary>
    BoxCollider mHelpBtn;

	// 訊息列
	GameObject Info_MsgBox;
	GameObject Info_MsgBox_Title;
	System.Action mMsgYesFunction;
	System.Action mMsgNoFunction;

	/// <summary>
	/// Finds the screen's parts and binds their buttons; the message boxes start hidden.
	/// </summary>
	protected override void OnLoadComplete()
	{
		MainPage = GameObjectUtil.FindChildGameObjectByName(gameObject, "MainPage");
		MainNullLabel = GameObjectUtil.FindChildGameObjectByName(MainPage, "MainNullLabel");
		MainFrameButton = GameObjectUtil.FindChildGameObjectByName(MainPage, "MainFrameButton");
		UIEventListener.Get(MainFrameButton).onClick = Onclick_MainCharButton;
		MainHeadBox = GameObjectUtil.FindChildGameObjectByName(MainFrameButton, "MainHeadBox");
		Main_BaseAble = GameObjectUtil.FindChildGameObjectByName(MainPage, "Main_BaseAble");
		Main_Level = ComponentUtil.GetChildComponentByName<UILabel>(MainPage, "Main_Level");
		Main_Hp = ComponentUtil.GetChildComponentByName<UILabel>(Main_BaseAble, "Main_Hp");
		Main_Atk = ComponentUtil.GetChildComponentByName<UILabel>(Main_BaseAble, "Main_Atk");
		Main_Def = ComponentUtil.GetChildComponentByName<UILabel>(Main_BaseAble, "Main_Def");
		Main_Cure = ComponentUtil.GetChildComponentByName<UILabel>(Main_BaseAble, "Main_Cure");
		// One sprite a rank, up to rank 5.
		Main_RankUpSprite = new UISprite[5];
		for (int i = 0; i < Main_RankUpSprite.Length; i++)
			Main_RankUpSprite[i] = ComponentUtil.GetChildComponentByName<UISprite>(MainPage, "Main_RankUpSprite" + i);
		// The material boxes, up to the bag's selection limit of eight.
		SpendMemberBoxObject = new List<GameObject>();
		for (int i = 0; i < 8; i++)
		{
			SpendMemberBoxObject.Add(GameObjectUtil.FindChildGameObjectByName(MainPage, "SpendMemberBox" + i));
			UIEventListener.Get(SpendMemberBoxObject[i]).onClick = Onclick_SpendCharButton;
		}
		CostDollarS = ComponentUtil.GetChildComponentByName<UILabel>(MainPage, "CostDollarS");
		HaveDollarS = ComponentUtil.GetChildComponentByName<UILabel>(MainPage, "HaveDollarS");
		OK_Button = GameObjectUtil.FindChildGameObjectByName(MainPage, "OK_Button");
		IconS = GameObjectUtil.FindChildGameObjectByName(MainPage, "IconS");
		ExpNowBar = ComponentUtil.GetChildComponentByName<UISprite>(MainPage, "ExpNowBar");
		ExpAddBar = ComponentUtil.GetChildComponentByName<UISprite>(MainPage, "ExpAddBar");
		SuccessUpSprite = ComponentUtil.GetChildComponentByName<UISprite>(MainPage, "SuccessUpSprite");
		GameObjectUtil.SetGobjActive(SuccessUpSprite.gameObject, SuccessUp);
		mHelpBtn = ComponentUtil.GetChildComponentByName<BoxCollider>(gameObject, "HelpBtn");
		UIEventListener.Get(mHelpBtn.gameObject).onClick = OnClickHelpBtn;

		Info_MsgBox = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_MsgBox");
		Info_MsgBox_Title = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_MsgBox_Title");
		GameObjectUtil.SetGobjActive(Info_MsgBox, false);
		GameObjectUtil.SetGobjActive(Info_MsgBox_Title, false);
	}
	#endregion
	
	#region 視窗開啟/submitOrder
	
	/// <summary>
	/// Redraws the whole page from the static selection; boxes past the material count get -1 and
	/// are drawn empty.
	/// </summary>
	void Open_MainPage()
	{
		MainCharDataP();
		
		for (int i = 0; i < SpendMemberBoxObject.Count; i++)
        {
			if (i < SpendMemberIndex.Count)
			{
                SpendMemberDataP(SpendMemberBoxObject[i], SpendMemberIndex[i]);
			}
			else
			{
                SpendMemberDataP(SpendMemberBoxObject[i], -1);
			}
		}
		
		SetDollorS();
		SetOkButton();
		
		// IconS is shown only while a main character is chosen.
		if (MainCharIndex == -1)
			GameObjectUtil.SetGobjActive(IconS, false);
		else
			GameObjectUtil.SetGobjActive(IconS, true);
	}
	
	/// <summary>
	/// MainChar基本設置
	/// </summary>
	void MainCharDataP()
	{
		// No main character: empty head box, the placeholder label, and both experience bars at
		// zero.
		if (MainCharIndex == -1)
		{
			GameObjectUtil.SetGobjActive(Main_BaseAble, false);
			GameObjectUtil.SetGobjActive(MainNullLabel, true);
			SetCharBoxDataP(MainHeadBox, 0);
			
			Main_Level.text = GFunction.GetCommStr(5138);
			ExpAddBar.fillAmount = 0;
			ExpNowBar.fillAmount = 0;
			return;
		}
		
		GameObjectUtil.SetGobjActive(Main_BaseAble, true);
		GameObjectUtil.SetGobjActive(MainNullLabel, false);
		
		TCharacterData mainCharData = GFunction.FindCharacterByIndex(MainCharIndex);
		
        SetCharBoxDataP(MainHeadBox, (ushort)mainCharData.CardID);
		
		TBattleCharData charBattleData = mainCharData.BattleData();
		
		// Kinds 0 to 3 fill the HP, attack, defence and cure labels in that order, from the
		// current level and rank.
		int HpBefor = GetCharData(0, charBattleData, (ushort)mainCharData.Level, (byte)mainCharData.Rank);
		int AtkBefor = GetCharData(1, charBattleData, (ushort)mainCharData.Level, (byte)mainCharData.Rank);
		int DefBefor = GetCharData(2, charBattleData, (ushort)mainCharData.Level, (byte)mainCharData.Rank);
		int CureBefor = GetCharData(3, charBattleData, (ushort)mainCharData.Level, (byte)mainCharData.Rank);
		
		Main_Hp.text = HpBefor.ToString();
		Main_Atk.text = AtkBefor.ToString();
		Main_Def.text = DefBefor.ToString();
		Main_Cure.text = CureBefor.ToString();
		
		int AddExp = 0;
		int upCount = 0;
		
		// Sums the experience each material gives through ExpCom and counts materials that
		// IsSameChar matches with the main; each match raises the rank by one.
		for (int i = 0; i < SpendMemberIndex.Count; i++)
		{
			AddExp += ExpCom(MainCharIndex, SpendMemberIndex[i]);
			
			TCharacterData spendData = GFunction.FindCharacterByIndex(SpendMemberIndex[i]);
			if (GFunction.IsSameChar(MainCharIndex, spendData.BattleData()))
				upCount++;
		}
		
		// Caps the preview at rank 5; for example rank 4 with two matching materials gives upCount
		// 1.
		if ((byte)mainCharData.Rank + upCount > 5)
			upCount = 5 - (byte)mainCharData.Rank;
		
		// The max level is taken for the rank after the upgrade, so the preview can level past the
		// current cap.
		int MaxLevel = GFunction.GetCharLevelMax((byte)charBattleData.rareVal, (byte)mainCharData.Rank + upCount);
		
		// Works on a fresh lookup of the main character; the displayed stats above still come from
		// mainCharData.
		TCharacterData CharDataAfter = GetAddExpFinish(GFunction.FindCharacterByIndex(MainCharIndex), AddExp, MaxLevel);
		
		// Same level: the now bar shows the current fraction and the add bar the fraction after
		// feeding. Level up: the now bar is emptied and the add bar shows the leftover fraction
		// within the new level.
		if ((ushort)mainCharData.Level == (ushort)CharDataAfter.Level)
		{
			ExpNowBar.fillAmount = (float)mainCharData.Exp / GData.mCharLvDic[(ushort)mainCharData.Level].exp;
			ExpAddBar.fillAmount = (float)CharDataAfter.Exp / GData.mCharLvDic[(ushort)CharDataAfter.Level].exp;
		}
		else
		{
			ExpNowBar.fillAmount = 0;
			ExpAddBar.fillAmount = (float)CharDataAfter.Exp / GData.mCharLvDic[(ushort)CharDataAfter.Level].exp;
		}
		
		string LvColor = "";
		string MaxColor = "";
		
		// The level turns yellow when the preview gains a level; the max value gets a yellow
		// prefix when the rank rises.
		if ((ushort)mainCharData.Level == (ushort)CharDataAfter.Level)
			LvColor = "";
		else
			LvColor = "[ffff00]";
		
		if (upCount > 0)
			MaxColor = "[ffff00]";
		else if ((byte)mainCharData.Rank > 0)
			MaxColor = "";
		else
			MaxColor = "";
		
		// Label reads "level after / max level after", e.g. 12 / 40.
		Main_Level.text = LvColor + CharDataAfter.Level + "[FFFFFF] / [ffff00]" + MaxColor + MaxLevel;
		
		RankCountSet((byte)mainCharData.Rank, (byte)mainCharData.Rank + upCount);
	}
	
	/// <summary>
	/// SpendMember基本設置
	/// </summary>
	void SpendMemberDataP(GameObject boxObject, int index)
	{
		// -1 draws an empty frame and the "--" level text.
		if (index == -1)
		{
            SetCharBoxDataP(boxObject, 0);
			SetCharLevel(boxObject, 0);
			return;
		}
		
		TCharacterData charData = GFunction.FindCharacterByIndex(index);
		
        SetCharBoxDataP(boxObject, (ushort)charData.CardID);
		SetCharLevel(boxObject, (ushort)charData.Level);
	}
	
	/// <summary>
	/// 設置強化金額
	/// </summary>
	void SetDollorS()
	{
		// With no main character the cost shows 0.
		if (MainCharIndex == -1)
		{
			CostDollarS.text = GFunction.GetCommStr(5139) + 0;
			HaveDollarS.text = GFunction.GetCommStr(5139) + GData.mRoleData.gameCoin;
			
			return;
		}
		
		// The cost depends on the main character and the material count; it is drawn in red when
		// the player's coins fall short.
		if (GData.mRoleData.gameCoin >= GFunction.GetCharStrengthenCost(MainCharIndex, (byte)SpendMemberIndex.Count))
		{
			CostDollarS.text = GFunction.GetCommStr(5139) + GFunction.GetCharStrengthenCost(MainCharIndex, (byte)SpendMemberIndex.Count);
		}
		else
		{
			CostDollarS.text = "[FF0000]" + GFunction.GetCommStr(5139) + GFunction.GetCharStrengthenCost(MainCharIndex, (byte)SpendMemberIndex.Count);
		}
		
		HaveDollarS.text = GFunction.GetCommStr(5139) + GData.mRoleData.gameCoin.ToString();
	}
	
	void SetOkButton()
	{
		// The OK button is clickable only with at least one material chosen.
		if (SpendMemberIndex.Count > 0)
		{
			GFunction.UI_SetButtonMask(OK_Button, true);
			OK_Button.GetComponent<Collider>().enabled = true;
			UIEventListener.Get(OK_Button).onClick = Info_OkFrame_Open;
		}
		else
		{
			GFunction.UI_SetButtonMask(OK_Button, false);
			OK_Button.GetComponent<Collider>().enabled = false;
		}
	}
	
	/// <summary>
	/// 主角色頭像
	/// </summary>
	void Onclick_MainCharButton(GameObject AA)
    {
        // Opens the bag page with two callbacks: one puts UI_Bag2 into main-character selection
        // with the current index, the other destroys the UI_Bag2 instance.
        var uiMainBottom = MonoSingleton<UI_MainBottom>.Inst;
        uiMainBottom.openLvAPage(EPage.Bag, () =>
        {
            MonoSingleton<UI_Bag2>.Inst.Value_Strengthen_Character1(MainCharIndex);
        }, () =>
        {
            MonoSingleton<UI_Bag2>.DestroyInst();
        });
    }
	
	/// <summary>
	/// 材料角色頭像
	/// </summary>
	void Onclick_SpendCharButton(GameObject AA)
	{
		// Materials cannot be picked before a main character.
		if (MainCharIndex == -1)
			return;

        var uiMainBottom = MonoSingleton<UI_MainBottom>.Inst;
        uiMainBottom.openLvAPage(EPage.Bag, () =>
            {
                MonoSingleton<UI_Bag2>.Inst.Value_Strengthen_Character2(MainCharIndex, SpendMemberIndex);
            }, () =>
            {
                MonoSingleton<UI_Bag2>.DestroyInst();
            });
	}
	#endregion
	
	#region 主區函數
	void Send_Server()
	{
        // The before snapshot and cost IDs are recorded before the connecting check, so they are
        // set even when the send is skipped.
        TCharacterData chardata = GFunction.FindCharacterByIndex(MainCharIndex);
        BeforMember = chardata.Copy();
        
        CostMemberId = new List<ushort>();
        
        foreach (int index in SpendMemberIndex)
        {
            TCharacterData charcCostdata = GFunction.FindCharacterByIndex(index);
            CostMemberId.Add((ushort)charcCostdata.CardID);
        }
        
        // Nothing is sent while the socket reports a request still in progress.
        if (GData.mSODSocket.NowIsConnecting)
            return;
        
        // Packet layout: main bag order, bag index and card ID, then a count byte, then the same
        // three values for each material in SpendMemberIndex order.
        PacketData data = new PacketData();
        data.Push(GFunction.GetCardBagOrder(MainCharIndex));
        data.Push(GFunction.GetCardBagIndex(MainCharIndex));
        TCharacterData CharMainIndexData = GFunction.FindCharacterByIndex(MainCharIndex);
        data.Push((ushort)CharMainIndexData.CardID);
        
        byte countByte = (byte)SpendMemberIndex.Count;
        data.Push(countByte);
        
        for (int i = 0; i < SpendMemberIndex.Count; i++)
        {
            data.Push(GFunction.GetCardBagOrder(SpendMemberIndex[i]));
            data.Push(GFunction.GetCardBagIndex(SpendMemberIndex[i]));
            TCharacterData CharSpendData = GFunction.FindCharacterByIndex(SpendMemberIndex[i]);
            data.Push((ushort)CharSpendData.CardID);
        }
        
        // Sends message 5/20 and tells the socket to wait for its reply.
        data.SendMsg(5, 20);
        GData.mSODSocket.StartWaitServer(5, 20);
	}
	
	/// <summary>
	/// Sends message 5/19 with an empty body; OnShow calls it only for the CleanState return.
	/// </summary>
	void Send_ServerSuccessUp()
	{
		PacketData data = new PacketData();
		data.SendMsg(5, 19);
	}
	
	/// <summary>
	/// Hides this screen while the animation plays. Its finish callback sets BagBack_MainChar
	/// before Show(true), so OnShow clears the materials and reloads the main index from
	/// UI_Bag2.Get_SelectIndex, then the animation UI is destroyed.
	/// </summary>
	void PlayStrengthenAni(byte successKind = 0)
	{
        UI_Character_Animation.Inst.Value_StrengthenAni_Open(BeforMember, AfterMember, CostMemberId, successKind, () =>
        {
            ChangeState(CharStrengthenState_Back.BagBack_MainChar);
            Show(true);
            UISingleton<UI_Character_Animation>.CloseAndDestroy();
            MonoSingleton<RMS>.Inst.DoClearUnusedObj();
        });
        Show(false);
	}

	/// <summary>
	/// Slots are numbered from 1. Slots up to origCount show the owned mark, slots up to addCount
	/// show the gained mark, the rest are empty; for example origCount 2 and addCount 3 give two
	/// owned, one gained and two empty.
	/// </summary>
	void RankCountSet(int origCount, int addCount)
	{
		for (int i = 0; i < Main_RankUpSprite.Length; i++)
		{
			if ((i + 1) <= origCount)
				Main_RankUpSprite[i].spriteName = "Bitmap-B_small";
			else
			if ((i + 1) <= addCount)
			   Main_RankUpSprite[i].spriteName = "Bitmap-1_small";
			else
				Main_RankUpSprite[i].spriteName = "Bitmap-B3_small";
		}
	}
	#endregion
	
	#region 確認訊息
	/// <summary>
	/// Runs only from the OK button, which SetOkButton enables just with materials chosen.
	/// </summary>
	void Info_OkFrame_Open(GameObject AA)
	{
		bool useCase_1 = false;
		string info = "";
		
		TCharacterData mainData = GFunction.FindCharacterByIndex(MainCharIndex);
		TBattleCharData charBattleData = mainData.BattleData();

        // At the level cap for the current rank, strengthening is refused at rank 5. Below rank 5
        // it is also refused unless at least one material matches the main character, since only a
        // rank-up raises the cap.
        if ((ushort)mainData.Level >= (ushort)GFunction.GetCharLevelMax((byte)charBattleData.rareVal, (byte)mainData.Rank))
        {
            if ((byte)mainData.Rank >= 5)
            {
                InfoMsgPrint(GFunction.GetCommStr(5139) + GFunction.GetCommStr(55005), title: GFunction.GetCommStr(5140));
                return;
            }

            for (int i = 0; i < SpendMemberIndex.Count; i++)
            {
                if (GFunction.IsSameChar(SpendMemberIndex[i], GFunction.FindCharacterByIndex(MainCharIndex).BattleData()))
                {
                    useCase_1 = true;
                    break;
                }
            }

            if (!useCase_1)
            {
                InfoMsgPrint(GFunction.GetCommStr(5139) + GFunction.GetCommStr(55005), title: GFunction.GetCommStr(5140));
                return;
            }
        }

        // The confirmation text holds the cost and a red warning line.
        info = GFunction.GetCommStr(5139) + string.Format(GFunction.GetCommStr(55000), GFunction.GetCommStr(55004) + GFunction.GetCharStrengthenCost(MainCharIndex, (byte)SpendMemberIndex.Count) + "[-]") + "\n[ff0000]" + GFunction.GetCommStr(55001);

        // One extra warning is appended if any material has rarity 3 or higher.
        for (int i = 0; i < SpendMemberIndex.Count; i++)
        {
            if ((byte)GFunction.FindCharacterByIndex(SpendMemberIndex[i]).BattleData().rareVal < 3)
                continue;
            else
            {
                info = info + "。\n" + GFunction.GetCommStr(55002);

                break;
            }
        }

        // If info differs from this composed string, the titled box is used with a No action;
        // otherwise the untitled box is used. Both Yes actions go to CheckCoinEnough with the
        // current cost.
        if (info != "[-]" + string.Format(GFunction.GetCommStr(55000), GFunction.GetCommStr(55004) + GFunction.GetCharStrengthenCost(MainCharIndex, (byte)SpendMemberIndex.Count) + "[-]") + "\n[ff0000]" + GFunction.GetCommStr(55001))
        {
            InfoMsgPrint(info, () =>
            {
                CheckCoinEnough(GFunction.GetCharStrengthenCost(MainCharIndex, (byte)SpendMemberIndex.Count));
            }, () =>
            {
                GameObjectUtil.SetGobjActive(Info_MsgBox_Title, false);
            }, title: GFunction.GetCommStr(5140));
        }
        else
        {
            InfoMsgPrint(info, () =>
            {
                CheckCoinEnough(GFunction.GetCharStrengthenCost(MainCharIndex, (byte)SpendMemberIndex.Count));
            }, () =>
            {
                GameObjectUtil.SetGobjActive(Info_MsgBox, false);
            });
        }
	}
	
	/// <summary>
	/// A non-null title picks the titled box. A non-null noFunction shows ButtonMask as the No
	/// control. Each callback gets a hide of the box appended.
	/// </summary>
	void InfoMsgPrint(string content, System.Action yesFunction = null, System.Action noFunction = null, string title = null)
    {
        GameObject infoobject;
		
		if (title != null)
		{
			infoobject = Info_MsgBox_Title;
			GameObjectUtil.FindChildGameObjectByName(infoobject, "TitleLabel").GetComponent<UILabel>().text = title;
		}
		else
		{
			infoobject = Info_MsgBox;
		}
		
		GameObjectUtil.SetGobjActive(infoobject, true);

		if (noFunction != null)
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoobject, "ButtonMask"), true);
			UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(infoobject, "ButtonMask")).onClick = Info_MsgFunction;
			mMsgNoFunction = noFunction;
			mMsgNoFunction += () =>
			{
				GameObjectUtil.SetGobjActive(infoobject, false);
			};
		}
		else
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoobject, "ButtonMask"), false);
		}
		
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(infoobject, "YESButton")).onClick = Info_MsgFunction;
		
        // The Yes handler is replaced on every call, so callbacks from an earlier message do not
        // fire again.
        if (yesFunction != null)
		{
		    mMsgYesFunction = yesFunction;
			mMsgYesFunction += () =>
			{
				GameObjectUtil.SetGobjActive(infoobject, false);
			};
		}
		else
			mMsgYesFunction = () =>
			{
				GameObjectUtil.SetGobjActive(infoobject, false);
			};
		
		GameObjectUtil.FindChildGameObjectByName(infoobject, "ContentLabel").GetComponent<UILabel>().text = content;
	}
	
	/// <summary>
	/// Both buttons share this handler; the clicked object's name picks the No or Yes action.
	/// </summary>
	void Info_MsgFunction(GameObject AA)
	{
		if (AA.name == "ButtonMask")
			mMsgNoFunction();
		else
			mMsgYesFunction();
	}
	#endregion
	
	#region 公用Function
	/// <summary>
	/// A null box is ignored. Card ID 0 draws an empty frame with no profession icon and hides the
	/// head texture.
	/// </summary>
	void SetCharBoxDataP(GameObject boxObject, ushort charID)
	{
        if (boxObject == null)
        {
            return;
        }

        if (charID == 0)
        {
            GameObjectUtil.FindChildGameObjectByName(boxObject, "ProImageSprite").GetComponent<UISprite>().spriteName = "";
            GameObjectUtil.FindChildGameObjectByName(boxObject, "CharImageSprite").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame(0, false);
            
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, "CharImageTexture"), false);

            return;
        }
        
        TBattleCharData tBattleCharData = GFunction.GetBattleCharData(charID);
        GameObjectUtil.FindChildGameObjectByName(boxObject, "ProImageSprite").GetComponent<UISprite>().spriteName = GFunction.GetProfessionPic((byte)tBattleCharData.occuType);
        GameObjectUtil.FindChildGameObjectByName(boxObject, "CharImageSprite").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame((byte)tBattleCharData.rareVal, true);

        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, "CharImageTexture"), true);
        GTextureSys.SetCharHeadTexEX(GameObjectUtil.FindChildGameObjectByName(boxObject, "CharImageTexture").GetComponent<UITexture>(), charID);
	}
	
	/// <summary>
	/// 設定 Character 的等級樣式
	/// </summary>
	/// <param name='boxObject'>
	/// 指定的 Character 方塊物件
	/// </param>
	/// <param name='levelA'>
	/// 等級
	/// </param>
	void SetCharLevel(GameObject boxObject, int levelA)
	{
		// A level of 0 or less shows a yellow "--".
		if (levelA > 0)
		{
            GameObjectUtil.FindChildGameObjectByName(boxObject, "CharLevelLabel").GetComponent<UILabel>().text = levelA.ToString();
		}
		else
		{
            GameObjectUtil.FindChildGameObjectByName(boxObject, "CharLevelLabel").GetComponent<UILabel>().text = "[ffff00]--";
		}
	}
	
	/// <summary>
	/// Forwards to GFunction.GetCharData unchanged.
	/// </summary>
	int GetCharData(byte GetKind, TBattleCharData CharData, int Level, byte breakCount)
	{
		return GFunction.GetCharData(GetKind, CharData, Level, breakCount);
	}
	
	/// <summary>
	/// mCharLvDic[level].exp is the experience needed to leave that level. Example with no cap:
	/// level 3, exp 50, add 200, needs 100 at 3 and 150 at 4: 250 becomes 150 at level 4, then 0 at
	/// level 5. A maxLevel of 0 means no cap. Already at the cap, the input object itself is
	/// returned, not a copy.
	/// </summary>
	TCharacterData GetAddExpFinish(TCharacterData mainData, int exp, int maxLevel = 0)
	{
		if ((ushort)mainData.Level == maxLevel)
			return mainData;
		
		TCharacterData CharDataClone = mainData.Copy();
		
		int newLevel = (ushort)mainData.Level;
		long exp2 = mainData.Exp + exp;
		
		while (exp2 >= GData.mCharLvDic[(ushort)newLevel].exp)
		{
			// 假如這次升等會超過上限
			if (maxLevel != 0 && maxLevel == newLevel + 1)
			{
				// Reaching the cap discards any leftover experience.
				exp2 = 0;
				newLevel = maxLevel;
				break;
			}
			
			exp2 = exp2 - GData.mCharLvDic[(ushort)newLevel].exp;
			newLevel++;
		}
		
		CharDataClone.Level = (ObscuredUShort)(ushort)newLevel;
		CharDataClone.Exp = (uint)exp2;
		
		return CharDataClone;
	}
	
	/// <summary>
	/// 計算吃標準
	/// </summary>
	/// <returns>
	/// 回傳該卡牌可得的經驗值
	/// </returns>
	int ExpCom(int mainCardIndex, int eatCardIndex)
	{
		// Gain = table giveExp + 10% of (the material's current exp + all exp for its earlier
		// levels), then ×1.2 for the same occupation. Example: giveExp 100, material at level 3
		// with 20 exp, levels 1 and 2 needing 30 and 50: 100 + 10 = 110, or 132 with matching
		// occupation. An unknown giveExpID gives 0.
		int AddExp = default(int);
		
		TCharacterData mainCData = GFunction.FindCharacterByIndex(mainCardIndex);
		
		bool totalOccu = false;
		int TBCExp = 0;
		
		TCharacterData eatData = GFunction.FindCharacterByIndex(eatCardIndex);

		TBattleCharData eatCharBattleCharData = eatData.BattleData();
		TBattleCharData mainBattleCharData = mainCData.BattleData();
		
		totalOccu = (byte)eatCharBattleCharData.occuType == (byte)mainBattleCharData.occuType;
		
		if (!GData.mCharExpDic.ContainsKey(eatCharBattleCharData.giveExpID))
			return 0;
		
		TCharExpData charExpdata = GData.mCharExpDic[eatCharBattleCharData.giveExpID];
        AddExp += (int)charExpdata.giveExp;

		// 計算目前spend member獲得的exp
		TBCExp += (int)eatData.Exp;

		// 計算spend member本身的等級經驗x10%之後再加上

		TBCExp += GetLevelExp((ushort)eatData.Level);
		
		AddExp += (int)(TBCExp * 0.1f);

		if (totalOccu)
		{
			AddExp = (int)(AddExp * 1.2f);
		}

		return AddExp;
	}
	
	/// <summary>
	/// Sums the requirements of levels 1 to level-1, skipping missing entries; level 0 or 1 gives
	/// 0.
	/// </summary>
	int GetLevelExp(ushort level)
	{
		int exp = 0;
		
		for (int i=1; i<level; i++)
		{
			if (GData.mCharLvDic.ContainsKey((ushort)i))
			{
				exp += (int)GData.mCharLvDic[(ushort)i].exp;
			}
		}
		
		return exp;
	}
	#endregion
	
	#region 金額檢查並送出
	/// <summary>
	/// The request is sent only when IsCoinEnough passes for this cost.
	/// </summary>
	void CheckCoinEnough(uint coin)
	{
        if (GFunction.IsCoinEnough(coin))
            Send_Server();
	}
	#endregion
	
	#region UI返回到此的狀態函數
	void Do_None()
	{
		Open_MainPage();
	}
	
	/// <summary>
	/// The materials are cleared because they were chosen for the previous main character.
	/// </summary>
	void Do_BagBack_MainChar()
	{
		SpendMemberIndex.Clear();
		MainCharIndex = UI_Bag2.Get_SelectIndex;
		Open_MainPage();
	}
	
	/// <summary>
	/// Replaces the materials with the bag's selected list.
	/// </summary>
	void Do_BagBack_SpendChar()
	{
		SpendMemberIndex.Clear();
		
		foreach(int i in UI_Bag2.Get_SelectIndexS)
		{
			SpendMemberIndex.Add(i);
		}
		
		Open_MainPage();
	}
	
	/// <summary>
	/// Resets the whole selection, then passes 207 to
	/// UI_NoviceTeaching.CheckFirstTimeTeachCompletion.
	/// </summary>
	void Do_CleanState()
	{
		MainCharIndex = -1;
		SpendMemberIndex.Clear();
		Open_MainPage();

        UI_NoviceTeaching.CheckFirstTimeTeachCompletion(207);
	}
	
	void Do_CleanSpend()
	{
		SpendMemberIndex.Clear();
		Open_MainPage();
	}
	#endregion
	
	#region 開啟UI時執行時機
	/// <summary>
	/// Takes effect at the next OnShow, which consumes the state.
	/// </summary>
	public static void ChangeState(CharStrengthenState_Back backState)
	{
		UIState_Back = backState;
	}

	/// <summary>
	/// The bag hands the chosen main character over here; closing the bag page shows this screen
	/// again, which then takes it through Do_BagBack_MainChar.
	/// </summary>
	public static void SetEquip(TCharacterData charData)
	{
		UI_Bag2.Get_SelectIndex = charData.Index;
		ChangeState(CharStrengthenState_Back.BagBack_MainChar);
		MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
	}
	
	//延伸之後可用於他處的設定
	public static void SetAfterMember(TCharacterData memberData)
	{
		// Stores memberData.Copy() for the next strengthen animation.
		AfterMember = memberData.Copy();
	}
	#endregion
	
	#region 區域值調整
	public static void Send_SuccessUpSet(bool swi)
	{
		// The sprite is touched only when the screen exists and is visible; otherwise only the
		// flag is stored.
		SuccessUp = swi;
		if (UISingleton<UI_CharacterStrengthen>.ExistAndVisible)
		{
			if (MonoSingleton<UI_CharacterStrengthen>.Inst.SuccessUpSprite != null)
				GameObjectUtil.SetGobjActive(MonoSingleton<UI_CharacterStrengthen>.Inst.SuccessUpSprite.gameObject, SuccessUp);
		}
	}
	#endregion
	
	/// <summary>
	/// Public entry for starting the strengthen animation with the given success kind.
	/// </summary>
	public void Value_OpenAniUI(byte successKind = 0)
	{
		PlayStrengthenAni(successKind);
	}
	
	protected override void OnShow(bool isShow)
	{
		if (isShow)
        {
			// The state is copied and reset before dispatch, so a later show without a new
			// ChangeState falls to Do_None.
			mUIState_Back = UIState_Back;
			
			UIState_Back = CharStrengthenState_Back.None;
			
			CharStrengthenState_Back StateC = mUIState_Back;
			
			switch (StateC)
			{
			  case CharStrengthenState_Back.BagBack_MainChar:
			    Do_BagBack_MainChar();
			    break;
			  case CharStrengthenState_Back.BagBack_SpendChar:
			    Do_BagBack_SpendChar();
			    break;
			  case CharStrengthenState_Back.CleanState:
			    // CleanState sends 5/19 before resetting the selection.
			    Send_ServerSuccessUp();
			    Do_CleanState();
			    break;
			  case CharStrengthenState_Back.CleanSpend:
			    Do_CleanSpend();
			    break;
			  case CharStrengthenState_Back.None:
			    Do_None();
			    break;
			  default:
			    Do_None();
			    break;
			}
		}
	}

    private void OnClickHelpBtn(GameObject obj)
    {
        // Opens the help page with the arguments 6 and 601.
        MonoSingleton<UI_Help>.Inst.OpenAvgHelp(6, 601);
    }

}
