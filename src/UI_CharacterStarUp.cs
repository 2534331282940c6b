using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_CharacterStarUp : UISingleton<UI_CharacterStarUp> 
{
	public enum UIStarUpState
	{
		Clear,
		Back_Main,
		None
	}

	enum NETWORK_CMD : byte
	{
		CHARACTER = 5
	}

	enum PROTOCOL_CHARACTER_CMD : byte
	{
		EXCEED = 21
	}

	enum EUI_CharacterSortingMode
	{
		HP
	}

	/// <summary>
	/// First-time teaching chapters of this screen.
	/// </summary>
	static class ETutorial
	{
		public const int _별업_208 = 208;
	}

	/// <summary>
	/// The state is static so it survives while this screen is hidden. Set it through ChangeUIState
	/// before Show so that OnShow picks the right refresh.
	/// </summary>
	static UI_CharacterStarUp.UIStarUpState UI_State;
	/// <summary>
	/// A value of -1 means no character is selected, and every screen path checks for it.
	/// </summary>
	public static int MainCharIndex = -1;
	TCharacterData mBeforMemberData; //빌드업 전 data
	//------
	//캐릭터 초상화 영역
	UILabel Main_Level;	//별 업 전 캐릭터 레벨
	UILabel Main_Level2;	//결과의 캐릭터 레벨
	GameObject MainHeadBox;	//별 올릴 캐릭터
	GameObject MainHeadBox2;	//1성 업했을 때의 별
	GameObject OK_Button;
	//------
	//재료 아이템 영역
	UILabel HaveDollarS;
	UILabel CostDollarS;
	List<GameObject> SpendObjectS;
	//------
	//info영역
	GameObject Info_MsgBox;
	GameObject Info_MsgBox_Title;
	GameObject Info_Detail;
	//------
	BoxCollider mHelpBtn;
	Action mMsgYesFunction;
	Action mMsgNoFunction;
	
	/// <summary>
	/// UI의 메인 화면을 오픈
	/// </summary>
	void Open_MainPage()
	{
		// This must run first because it can reset MainCharIndex to -1, and the material and cost
		// checks after it read that index.
		MainCharDataP();
		bool GetDollor = SpendItemDataP();
		bool _possibleBuild = SetDollorS();
		//캐릭터 레벨 셋팅이 끝난 시점부터 별 올릴 캐릭터가 있는지 확인 한다.
		if( MainCharIndex == -1 )
		{
			//캐릭터 못 올림
			SetOkButton(false);
		}
		else
		{
			//버튼 활성화 여부. 재료 아이템이 모두 켜지면 켜준다.
			SetOkButton(GetDollor);	
		}
	}

	/// <summary>
	/// 검사를 진행한 캐릭터의 데이터를 셋팅
	/// </summary>
	void MainCharDataP()
	{
		TCharacterData mainData;
		TCharExceed exceedData;
		TBattleCharData afterData;

		mainData = GFunction.FindCharacterByIndex(MainCharIndex);
		exceedData = GFunction.GetCharExceedData(mainData.CardID);
		
		// A card with no star-up target is treated as if no character were chosen, so everything
		// below takes the empty branch.
		if(exceedData.afterID == 0)
		{
			MainCharIndex = -1;
			mainData = GFunction.FindCharacterByIndex(MainCharIndex);
		}

		//main캐릭터 초상화 셋팅
		if(MainCharIndex != -1)
		{
			mainData = GFunction.FindCharacterByIndex(MainCharIndex);
			SetCharBoxDataP( MainHeadBox, mainData.CardID );
			SetCharBoxDataP( MainHeadBox2, GFunction.GetCharExceedData(mainData.CardID).afterID );
			
			//레벨 별 업 전
			Main_Level.text = "Lv."+mainData.Level+"/"+GFunction.GetCharLevelMax((byte)mainData.BattleData().rareVal, mainData.Rank).ToString();
			//레벨 별 업 후 
			exceedData = GFunction.GetCharExceedData(mainData.CardID);
			afterData = GFunction.GetBattleCharData(exceedData.afterID);
			Main_Level2.text = "Lv."+mainData.Level+"/"+GFunction.GetCharLevelMax((byte)afterData.rareVal, mainData.Rank).ToString();

			// A ranked character shows its level cap with a string-table separator in place of
			// "/".
			if((byte)mainData.Rank > 0)
			{
				Main_Level.text = "Lv."+mainData.Level+GData.mStrTable[24806]+GFunction.GetCharLevelMax((byte)mainData.BattleData().rareVal, mainData.Rank).ToString();
				Main_Level2.text = "Lv."+mainData.Level+GData.mStrTable[24806]+GFunction.GetCharLevelMax((byte)afterData.rareVal, mainData.Rank).ToString();
			}
		}
		else
		{
			SetCharBoxDataP( MainHeadBox, 0 );	
			SetCharBoxDataP( MainHeadBox2, 0 );	
			
			Main_Level.text = "";
			Main_Level2.text = "";
		}
	}
	
	/// <summary>
	///재료 아이템 slot에 아이템 정보 셋팅하고 성장개방하기에 필요한 재료체크.
	/// </summary>
	bool SpendItemDataP()
	{
		bool result;
		TCharacterData tempData;
		TCharExceed exceedData;
		int i;
		TItemData SpendItem;
		
		//let ' going!
		result = true;
		tempData = GFunction.FindCharacterByIndex(MainCharIndex);	//검사할 캐릭터
		exceedData = GFunction.GetCharExceedData(tempData.CardID);	//수정된 캐릭터의 데이터

		//캐릭터가 없으면 업을 할 수 없으니 false
		if( MainCharIndex == -1 )
			result = false;
		
		//재료 아이템 표기를 셋팅한다.
		for( i = 0; i < SpendObjectS.Count; ++i )
		{
			//해당 재료의 아이템 정보를 찾아서 셋팅한다.
			SpendItem = GFunction.SearchItemInBagByItemID( exceedData.material[i].itemID );
			// The loop does not stop when a material falls short, so every slot is still redrawn;
			// result just stays false.
			SetSpendCount( SpendObjectS[i], SpendItem.ItemCount, exceedData.material[i].itemNum );
			//충분하지 않으면 업을 할 수 없으니 false
			if( SpendItem.ItemCount < exceedData.material[i].itemNum )
				result = false;
			SetItemBoxDataP( SpendObjectS[i], exceedData.material[i].itemID );
		}
		
		return result;
	}

	/// <summary>
	///재료 아이템 슬롯의 하단 숫자 부분 셋팅
	/// </summary>
	void SetSpendCount(GameObject boxObject, int haveCount, int needCount)
	{
		UILabel countLabel;
		countLabel = GameObjectUtil.FindChildGameObjectByName(boxObject, "CountLabel").GetComponent<UILabel>();
		// A need of 0 marks an empty material slot, and its count label is hidden.
		if( needCount == 0 )
		{
			GameObjectUtil.SetGobjActive(countLabel.gameObject, false);	
			return;
		}
		GameObjectUtil.SetGobjActive(countLabel.gameObject, true);
		// The prefix changes with sufficiency so that owned and needed counts are shown
		// differently when materials are short.
		if(haveCount >= needCount)
			countLabel.text = GData.mStrTable[5138]+haveCount.ToString()+GData.mStrTable[24874]+needCount.ToString();
		else
		{
			countLabel.text = GData.mStrTable[24854]+haveCount.ToString()+GData.mStrTable[24874]+needCount.ToString();
		}
	}

	/// <summary>
	///필요한 금액 셋팅
	/// </summary>
	bool SetDollorS()
	{
		TCharacterData mainData;
		TCharExceed exceedData;

		mainData = GFunction.FindCharacterByIndex(MainCharIndex);
		exceedData = GFunction.GetCharExceedData(mainData.CardID);
		//나의 달러
		HaveDollarS.text = GData.mStrTable[5138]+GData.mRoleData.gameCoin.ToString();
		
		//캐릭터가 없을 때
		if(MainCharIndex == -1)
		{
			CostDollarS.text = GData.mStrTable[24900]+0;
			return false;
		}
		
		//캐릭터에 맞는 달러 출력.
		if( GData.mRoleData.gameCoin < exceedData.costMoney )
		{
			CostDollarS.text = GData.mStrTable[24926]+exceedData.costMoney;
			return false;
		}
		
		CostDollarS.text = GData.mStrTable[24900]+exceedData.costMoney;
		return true;
	}
	
	/// <summary>
	/// 별 올리기 버튼의 표기, 활성화 처리
	/// </summary>
	void SetOkButton(bool swi)
	{
		if(swi)
		{
			GFunction.UI_SetButtonMask(OK_Button,true);
		}
		else
		{
			// A disabled button also has its collider turned off so that it cannot receive clicks.
			GFunction.UI_SetButtonMask(OK_Button, false);
			OK_Button.GetComponent<Collider>().enabled = false;
			return;
		}
		// Assigning onClick here replaces any earlier handler, so reopening the page does not
		// stack star-up calls.
		UIEventListener.Get(OK_Button).onClick = Onclick_StarupOk;
		OK_Button.GetComponent<Collider>().enabled = true;
	}

	
	/// <summary>
	/// 슬롯을 클릭할 경우 캐릭터 선택창이 열리고, 캐릭터를 선택할 경우
	/// </summary>
	void Onclick_BaseCard(GameObject AA)
	{
		// The character picker opens with the current index, and its close callback destroys the
		// UI_Bag2 instance.
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Bag2, delegate
		{
			MonoSingleton<UI_Bag2>.Inst.Value_Evolution_Character(MainCharIndex);
		}, delegate
		{
			MonoSingleton<UI_Bag2>.DestroyInst();
		}, "", true, (byte)EUI_CharacterSortingMode.HP);
	}
	
	#region//별 올리기 진행부분
	/// <summary>
	/// 별올리기 진행
	/// </summary>
	void Onclick_StarupOk(GameObject AA)
	{
		string message;
		TCharacterData characterdata;
		TCharExceed exceeddata;
		characterdata = GFunction.FindCharacterByIndex( MainCharIndex );
		exceeddata = GFunction.GetCharExceedData(characterdata.CardID);

		message = GData.mStrTable[5138];
		message += string.Format(GFunction.GetCommStr(55006), GData.mStrTable[24952] + exceeddata.costMoney+GData.mStrTable[5138]);
		message += GData.mStrTable[24972];
		message += string.Format(GFunction.GetCommStr(55007), characterdata.BattleData().rareVal.ToString(), GFunction.GetBattleCharData(GFunction.GetCharExceedData(characterdata.CardID).afterID).rareVal.ToString());
		
		InfoMsgPrint(message, delegate 
		{
			// The coin check runs again when Yes is pressed, because the balance may have changed
			// since the button was enabled.
			CheckCoinEnough(exceeddata.costMoney);
		});
	}


	/// <summary>
	/// 서버에 해당 캐릭터의 별 올리기 진행 요청
	/// </summary>
	void Send_Server()
	{
		TCharacterData MainChar;
		TCharExceed exceeddata;
		List<TItemData> SpendItemID;
		int i;
		TItemData SendItem;
		TItemData SearchItem;
		PacketData StR;	//전송할 패킷

		MainChar = GFunction.FindCharacterByIndex(MainCharIndex);
		exceeddata = GFunction.GetCharExceedData(MainChar.CardID);

		//재료의 index값 수집
		SpendItemID = new List<TItemData>();
		// The pre-upgrade record is kept here so that PlayAni can show the before state once the
		// server has applied the change.
		mBeforMemberData = GFunction.FindCharacterByIndex( MainCharIndex );

		if(MainCharIndex == -1)
		{
			return;
		}
		
		// Slots whose material itemID is 0 are unused and are left out of the packet, so the count
		// pushed below can be smaller than SpendObjectS.Count.
		for( i = 0; i < SpendObjectS.Count; ++i )
		{
			if(exceeddata.material[i].itemID == 0)
			{
				continue;
			}
			//해당 슬롯의 정보 검색
			SearchItem = GFunction.SearchItemInBagByItemID( exceeddata.material[i].itemID );
			
			//재료 하나라도 없다면 서버로 보내지 않는다
			if( (int)SearchItem.Index == -1 )
			{
				return;
			}
			
			SpendItemID.Add(SearchItem);
		}
		
		//커넥팅 중이라면 보내지 않는다.
		if( GData.mSODSocket.NowIsConnecting )
		{
			return;
		}
		
		//서버에 전송.
		StR = new PacketData();
		
		//해당 캐릭터의 순서를 넣는다.
		StR.Push(GFunction.GetCardBagOrder(MainCharIndex));
		//해당 캐릭터의 큰 인덱스를 넣는다.
		StR.Push(GFunction.GetCardBagIndex(MainCharIndex));
		//해당 캐릭터의 아이디값을 넣는다.
		StR.Push((ushort)MainChar.CardID);
		//재료 아이템 편성
		StR.Push((byte)SpendItemID.Count);
		for( i = 0; i < SpendItemID.Count; ++i )
		{
			SendItem = SpendItemID[i];
			StR.Push(GFunction.GetCardBagOrder((int)SendItem.Index));
			StR.Push(GFunction.GetCardBagIndex((int)SendItem.Index));
			// Convert.ToUInt16 throws an OverflowException if an ItemId falls outside 0 to 65535.
			StR.Push(Convert.ToUInt16((int)SendItem.ItemId));
		}
		
		//전송.
		StR.SendMsg((byte)NETWORK_CMD.CHARACTER, (byte)PROTOCOL_CHARACTER_CMD.EXCEED, false);
		// The client starts waiting for the EXCEED reply only after the message has gone out.
		GData.mSODSocket.StartWaitServer((byte)NETWORK_CMD.CHARACTER, (byte)PROTOCOL_CHARACTER_CMD.EXCEED);
	}
	#endregion
	#region//Help, Detail 처리
	/// <summary>
	///메세지창 출력
	/// </summary>
	void InfoMsgPrint(string content, Action yesFunction = null, Action noFunction = null, string title = null)
	{
		GameObject infoobject = null;

		// When there is no title, the box without a title label is used.
		if(title == null)
		{
			infoobject = Info_MsgBox;
		}
		else
		{
			infoobject = Info_MsgBox_Title;
			GameObjectUtil.FindChildGameObjectByName(infoobject, "Title_Label").GetComponent<UILabel>().text = title;
		}
		
		GameObjectUtil.SetGobjActive(infoobject, true);	
		
		//No
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoobject, "No_Button"), true);
		// Yes and No both go to OnClick_MsgFunction, which tells them apart by the button's object
		// name.
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(infoobject, "No_Button")).onClick = OnClick_MsgFunction;
		if(noFunction != null)
		{
			// Both dialog variants share these two fields, so each call replaces the handlers from
			// the previous one. The hide step is added after the caller's action so the box closes
			// once that action has run.
			mMsgNoFunction = noFunction;
			mMsgNoFunction += () =>
			{
				GameObjectUtil.SetGobjActive(infoobject, false);
			};
		}
		else
		{
			mMsgNoFunction = () =>
			{
				GameObjectUtil.SetGobjActive(infoobject, false);
			};
		}
		
		//Yes
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(infoobject, "Yes_Button")).onClick = OnClick_MsgFunction;
		if(yesFunction != null)
		{
			mMsgYesFunction = yesFunction;
			mMsgYesFunction += () =>
			{
				GameObjectUtil.SetGobjActive(infoobject, false);
			};
		}
		else
		{
			//확인
			mMsgYesFunction = () =>
			{
				GameObjectUtil.SetGobjActive(infoobject, false);	
			};
		}
		
		//Label셋팅
		GameObjectUtil.FindChildGameObjectByName(infoobject, "Text_Label").GetComponent<UILabel>().text = content;
	}
	
	/// <summary>
	/// 정보보기
	/// </summary>
	void ShowCharData(TCharacterData mainData)
	{
		UI_CharacterInfomationMini.ResetPageState();
		UI_CharacterInfomationMini.SetData(mainData, null);
		MonoSingleton<UI_CharacterInfomationMini>.Inst.Show(true);
	}
	
	/// <summary>
	/// 정보보기
	/// </summary>
	void ShowStartUpData(int mainIndex)
	{
		TCharacterData mainData = GFunction.FindCharacterByIndex(mainIndex);
		TCharExceed mainExceed = GFunction.GetCharExceedData(mainData.CardID);
		
		// The card id of the fetched record is changed to the post-upgrade id so that the info
		// popup previews the character after the star-up.
		mainData.CardID = (ObscuredUShort)mainExceed.afterID;
		ShowCharData(mainData);
	}
	#endregion
	/// <summary>
	/// 재화 확인 후 서버에 전송
	/// </summary>
	void CheckCoinEnough(uint coin)
	{
		// Send_Server is called only when IsCoinEnough accepts the cost.
		if(GFunction.IsCoinEnough(coin))
		{
			Send_Server();
		}
	}
	
	/// <summary>
	///빌드업 및 도움말 보기용 초상화의 초기화 처리
	/// </summary>
	void SetCharBoxDataP( GameObject boxObject, ushort charID )
	{
		TBattleCharData characterData;
		if( boxObject == null )
		{
			return;
		}
		//캐릭터가 없을 경우 black박스
		if( charID == 0 )
		{
			GameObjectUtil.FindChildGameObjectByName(boxObject, "JobSprite").GetComponent<UISprite>().spriteName = "ShortcutIcon";
			GameObjectUtil.FindChildGameObjectByName(boxObject, "ParentSprite").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame(0, false);
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, "CharacterImage"), false);
			return;
		}

		characterData = GFunction.GetBattleCharData(charID);
		
		GameObjectUtil.FindChildGameObjectByName(boxObject, "JobSprite").GetComponent<UISprite>().spriteName = GFunction.GetProfessionPic((byte)characterData.occuType);
		GameObjectUtil.FindChildGameObjectByName(boxObject, "ParentSprite").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame((byte)characterData.rareVal, true);
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, "CharacterImage"), true);
		GTextureSys.SetCharHeadTexEX(GameObjectUtil.FindChildGameObjectByName(boxObject, "CharacterImage").GetComponent<UITexture>(), charID);
	}
	
	/// <summary>
	/// 재료 슬롯의 초기화 처리
	/// </summary>
	void SetItemBoxDataP( GameObject boxObject, ushort itemID )
	{
		TItemData itemData;
		if( boxObject == null)
		{
			return;
		}

		// 빈 슬롯
		if( itemID == 0 )
		{
			GameObjectUtil.FindChildGameObjectByName(boxObject, "ParentSprite").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame(0, false);
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, "CharacterImage"), false);
			return;
		}

		itemData = GFunction.GetItemDatabyCardID(itemID);
		GameObjectUtil.FindChildGameObjectByName(boxObject, "ParentSprite").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame((int)itemData.Rarity2, true);
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, "CharacterImage"), true);
		
		GTextureSys.SetItemHeadTexEX(GameObjectUtil.FindChildGameObjectByName(boxObject, "CharacterImage").GetComponent<UITexture>(), itemID);
	}
	#region//이벤트 함수
	/// <summary>
	/// 선택화면에서 갱신할 캐릭터를 가지고 왔을 경우의 실행 함수
	/// </summary>
	void Do_BackMain()
	{
		//선택된 인덱스 확인  
		MainCharIndex = UI_Bag2.Get_SelectIndex;
		
		Open_MainPage();
	}

	/// <summary>
	/// 선택화면에서 캐릭터를 갱신하지 않은 채 닫기 버튼을 눌렀을 경우 
	/// </summary>
	void Do_None()
	{
		Open_MainPage();
	}

	/// <summary>
	/// 귀환할 때 캐릭터의 상태 정리
	/// </summary>
	void Do_Clean()
	{
		// After a finished star-up the selection is cleared, so the page opens empty.
		MainCharIndex = -1;
		Open_MainPage();
	}
	/// <summary>
	/// 연출 펑션, 데이터 갱신 후 호출
	/// </summary>
	void PlayAni()
	{
		MonoSingleton<UI_Character_Animation>.Inst.Value_StarUpAni_Open(mBeforMemberData,
		delegate
		{
			ChangeUIState(UI_CharacterStarUp.UIStarUpState.Clear);
			MonoSingleton<UI_CharacterStarUp>.Inst.Show(true);
			UISingleton<UI_Character_Animation>.CloseAndDestroy();
			MonoSingleton<RMS>.Inst.DoClearUnusedObj();
		});

		// This screen is hidden while the animation plays. The callback sets the state to Clear
		// before showing it again, so OnShow resets the selection through Do_Clean.
		MonoSingleton<UI_CharacterStarUp>.Inst.Show(false);
	}

	public static void ChangeUIState(UI_CharacterStarUp.UIStarUpState stateA)
	{
		UI_State = stateA;
	}

	/// <summary>
	/// The bag hands the chosen character over here; closing the bag page shows this screen again,
	/// which then takes it through Do_BackMain.
	/// </summary>
	public static void SetEquip(TCharacterData charData)
	{
		UI_Bag2.Get_SelectIndex = charData.Index;
		ChangeUIState(UI_CharacterStarUp.UIStarUpState.Back_Main);
		MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
	}


	public void Value_PlayAni()
	{
		PlayAni();
	}
	#endregion
	#region Callback Function
	
	/// <summary>
	/// 메세지창의 함수 실행
	/// </summary>
	void OnClick_MsgFunction ( GameObject AA )
	{
		if( AA.name == "No_Button")
		{
			mMsgNoFunction();
		}
		else
		{
			mMsgYesFunction();
		}
	}

	/// <summary>
	/// 그 정보가 뭔지 알 수 있게 상세 정보 팝업 띄워줌
	/// </summary>
	void OnClick_OpenDetail(GameObject AA)
	{
		TCharacterData characterdata;
		TCharExceed exceeddata;

		if(MainCharIndex == -1)
		{
			return;
		}

		characterdata = GFunction.FindCharacterByIndex( MainCharIndex );
		exceeddata = GFunction.GetCharExceedData(characterdata.CardID);

		// The slot object's name is parsed as the material index, so slot objects must be named
		// with their numeric index into material.
		if(exceeddata.material[StringUtil.ToInt(AA.name)].itemID == 0)
		{
			return;
		}

		GFunction.UI_SetUpItemHint_Item_byID(Info_Detail, EItemHintKind.Item, exceeddata.material[StringUtil.ToInt(AA.name)].itemID);
		GameObjectUtil.SetGobjActive(Info_Detail, true);	
	}
	
	/// <summary>
	/// 캐릭터 초상화의 롱터치 (정보보기)
	/// </summary>
	void OnLongClick_CharacterDetail ( GameObject AA )
	{
		if(MainCharIndex != -1)
			ShowCharData(GFunction.FindCharacterByIndex(MainCharIndex));
	}

	/// <summary>
	/// 캐릭터 초상화의 롱터치 (정보보기)
	/// </summary>
	void OnLongClick_CharacterDetailStarUp ( GameObject AA )
	{
		if(MainCharIndex != -1)
			ShowStartUpData(MainCharIndex);
	}

	void OnClickHelpBtn(GameObject obj)
	{
		MonoSingleton<UI_Help>.Inst.OpenAvgHelp(6, 602);
	}
	#endregion
	#region Base Method

	protected override void OnLoadComplete()
	{
		MainHeadBox = GameObjectUtil.FindChildGameObjectByName(gameObject, "MainHeadBox");
		UIEventListener.Get(MainHeadBox).onClick = Onclick_BaseCard;
		G_EventLongClick.Get(MainHeadBox).onLongClick = OnLongClick_CharacterDetail;
		MainHeadBox2 = GameObjectUtil.FindChildGameObjectByName(gameObject, "MainHeadBox2");
		G_EventLongClick.Get(MainHeadBox2).onLongClick = OnLongClick_CharacterDetailStarUp;
		Main_Level = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Main_Level");
		Main_Level2 = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Main_Level2");
		// One box a material of the exceed table (TCharExceed.material), named by its index.
		SpendObjectS = new List<GameObject>();
		GameObject spendObject = GameObjectUtil.FindChildGameObjectByName(gameObject, "SpendObjectS");
		for (int i = 0; i < 6; i++)
		{
			SpendObjectS.Add(GameObjectUtil.FindChildGameObjectByName(spendObject, i.ToString()));
			UIEventListener.Get(SpendObjectS[i]).onClick = OnClick_OpenDetail;
		}
		HaveDollarS = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "HaveDollarS");
		CostDollarS = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "CostDollarS");
		OK_Button = GameObjectUtil.FindChildGameObjectByName(gameObject, "OK_Button");
		mHelpBtn = ComponentUtil.GetChildComponentByName<BoxCollider>(gameObject, "HelpBtn");
		UIEventListener.Get(mHelpBtn.gameObject).onClick = OnClickHelpBtn;

		Info_MsgBox = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_MsgBox");
		Info_MsgBox_Title = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_MsgBox_Title");
		Info_Detail = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_Detail");
		GameObjectUtil.SetGobjActive(Info_MsgBox, false);
		GameObjectUtil.SetGobjActive(Info_MsgBox_Title, false);
		GameObjectUtil.SetGobjActive(Info_Detail, false);
	}

	protected override void OnShow(bool isShow) 
	{
		switch(UI_State)
		{
		case UI_CharacterStarUp.UIStarUpState.Clear:
			Do_Clean();
			UI_NoviceTeaching.CheckFirstTimeTeachCompletion(ETutorial._별업_208);
			break;
			
		case UI_CharacterStarUp.UIStarUpState.Back_Main:
			Do_BackMain();
			break;
			
		case UI_CharacterStarUp.UIStarUpState.None:
			Do_None();
			break;

		// Any unknown state falls back to a plain refresh with the current selection.
		default:
			Do_None();
			break;
		}
	}
	#endregion
	
}
