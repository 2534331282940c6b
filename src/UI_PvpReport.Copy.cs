/*
 * Shows one of three kinds of PvP report (rank, explore, fight) as a list of rows cloned from a
 * sample object. OpenPvpReport stores the kind and shows the window, and OnShow then runs ShowUI.
 * ShowUI destroys the old rows, empties the lists and sends the request for that kind. A
 * GetServer...List method parses a packet into mReportDataList and calls GetReportDataList. That
 * method clones one row per entry, picks each row's template with GetReportStr, and lets
 * SetReportObjectData fill every row. Row i, its ReportObj and its data entry always share index
 * i.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_PvpReport : UISingleton<UI_PvpReport> {
	//초기 정보
	private const int REPORT_COUNT = 10;
	private const float BOX_SPACING = 180.0f; //세로 이격 (y좌표 간격)
	private const float BOX_TOP_POSY = 450.0f; //맨위 상자의 y좌표
	private const string DEFAULT_ICON_ID = "CS10000"; //기본 아이콘 id

	/// <summary>
	/// Values start at 1, so the int given to OpenPvpReport maps 1, 2 and 3 to these kinds. Any
	/// other value is cast unchecked, matches no case in ShowUI, and sends no request.
	/// </summary>
	private enum REPORT_TYPE
	{
		RANK_TYPE = 1,
		EXPLORE_TYPE,
		FIGHT_TYPE
	}
	
	/// <summary>
	/// ReportObj reads this through UI_PvpReport.Inst, so it must be set before rows are filled.
	/// </summary>
	private REPORT_TYPE mReportType;

	// Object
	private GameObject mReportSample;
	/// <summary>
	/// This panel is the parent of every cloned row. It and the sample are looked up in
	/// OnLoadComplete.
	/// </summary>
	private UIPanel mListPanel;
	
	/// <summary>
	/// These three lists are appended together in GetReportDataList and cleared together in ShowUI,
	/// which keeps their indices aligned.
	/// </summary>
	private List<ReportObj> mReportObjList = new List<ReportObj>();
	private List<TReportData> mReportDataList = new List<TReportData>();
	private List<GameObject> mReportRowList = new List<GameObject>();

	/// <summary>
	/// Holds the widgets of one cloned row and its format template. Because it is a struct, a copy
	/// read from mReportObjList still holds the same widget references, so setting text through the
	/// copy changes the row on screen.
	/// </summary>
	private struct ReportObj
	{
		private UISprite playerRarity; //캐릭터 등급 이미지
		private UISprite playerProfession; //캐릭터 종류 이미지
		private UITexture playerCharHeadPic; //캐릭터 아이콘 이미지
		private UILabel playerReportInfo; //캐릭터 리포트 정보
		/// <summary>
		/// Template chosen by GetReportStr; the Set...Data methods fill its placeholders.
		/// </summary>
		private string mReportSampleStr;
		
		public ReportObj(GameObject aObj, string reportStr)
		{	
			playerRarity = GameObjectUtil.FindChildGameObjectByName(aObj, "PlayerRare").GetComponent<UISprite>();
			playerProfession = GameObjectUtil.FindChildGameObjectByName(aObj, "PlayerProfession").GetComponent<UISprite>();	
			playerCharHeadPic = GameObjectUtil.FindChildGameObjectByName(aObj,"RankCharPic").GetComponent<UITexture>();
			playerReportInfo = GameObjectUtil.FindChildGameObjectByName(aObj,"ReportInfo").GetComponent<UILabel>();	
			mReportSampleStr = reportStr;
		}

		/// <summary>
		/// Acts only in rank mode, passing {0} month, {1} day, {2} name and {3} point. For kind 1,
		/// a state-0 point is negated, so -15 is shown as 15. For other kinds, a state-0 row passes
		/// no point, so that template may use only three placeholders.
		/// </summary>
		public void SetRankReportData(byte rDay, byte rMonth, byte rState, byte rKind, int rPoint, string playerName)
		{			
			if(UI_PvpReport.Inst.mReportType == REPORT_TYPE.RANK_TYPE)
			{
				if(rKind == 1)
				{
					if(rState == 0)
					{
						rPoint = rPoint * (-1);
					}
					playerReportInfo.text = string.Format(mReportSampleStr, rMonth, rDay, playerName, rPoint);
				}
				else
				{
					if(rState == 0)
					{
						playerReportInfo.text = string.Format(mReportSampleStr, rMonth, rDay, playerName);
					}
					else
					{
						playerReportInfo.text = string.Format(mReportSampleStr, rMonth, rDay, playerName, rPoint);
					}
				}
			}
		}
		
		/// <summary>
		/// Acts only in explore mode. State 255 passes just the point, states 2 and 4 pass just the
		/// name, and every other state passes the name and then the point. The template must not
		/// ask for more arguments than its branch passes, or string.Format throws.
		/// </summary>
		public void SetExploreReportData(byte rState, int rPoint, string playerName)
		{		
			switch(UI_PvpReport.Inst.mReportType)
			{
			case REPORT_TYPE.EXPLORE_TYPE:
				if(rState == 255)
				{
					playerReportInfo.text = string.Format(mReportSampleStr, rPoint);
				}
				else if(rState == 2 || rState == 4)
				{
					playerReportInfo.text = string.Format(mReportSampleStr, playerName);
				}
				else
				{
					playerReportInfo.text = string.Format(mReportSampleStr, playerName, rPoint);
				}
				break;
			}
		}
		
		/// <summary>
		/// Acts only in fight mode; the template receives {0} name and {1} item name.
		/// </summary>
		public void SetFightReportData(byte rState, int rKind, string rItemName, string playerName)
		{
			switch(UI_PvpReport.Inst.mReportType)
			{
			case REPORT_TYPE.FIGHT_TYPE:
				playerReportInfo.text = string.Format(mReportSampleStr, playerName, rItemName);
				break;
			}
		}
		
		/// <summary>
		/// Rarity and profession sprites always come from leaderId. The head picture also uses
		/// leaderId, except for state 255, where a coroutine loads the DEFAULT_ICON_ID texture
		/// instead. The default rState of 0 takes the leaderId path.
		/// </summary>
		public void SetLeaderPic(ushort leaderId, byte rState = 0)
		{	
			playerRarity.spriteName = GFunction.GetCharacterRarityPic(leaderId);
			playerProfession.spriteName = GFunction.GetCharacterProfessionPic(leaderId);

			if(rState != 255)
			{
				GTextureSys.SetCharHeadTexEX(playerCharHeadPic, leaderId);
			}
			else
			{
				CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(playerCharHeadPic, DEFAULT_ICON_ID), false);
			}
		}
	}
		
	//기능
	private GameObject CreateObject(GameObject mObj, GameObject parentObj, int idx)
	{
		// Each clone is named after its index.
		GameObject lObj = Instantiate(mObj) as GameObject;
		lObj.name = idx.ToString();
		
		TransformUtil.SetParent(lObj, parentObj);
		// Rows stack downward by y = 450 - 180 * idx, so idx 0 sits at 450 and idx 3 at -90.
		lObj.transform.localPosition = new Vector3(0.0f, BOX_TOP_POSY + (-BOX_SPACING * idx), 0.0f);
		
		return lObj;
	}
	
	private void SetReportObjectData()
	{
		string playerName;
		
		//초상화
		ReportObj lObj;
		
		// Assumes a ReportObj already exists for every data index, which GetReportDataList ensures
		// by building all rows first.
		for(int i = 0; i < mReportDataList.Count; i++)
		{
			//실데이터
			TReportData lReportData = mReportDataList[i];	

			// The text is set by kind, then the portrait is set for every row with reportState, so
			// state 255 shows the default icon.
			switch(mReportType)
			{
			case REPORT_TYPE.RANK_TYPE:
				lObj = mReportObjList[i];
				lObj.SetRankReportData(lReportData.reportTimeDay, lReportData.reportTimeMonth, lReportData.reportState, lReportData.rankReportKind, lReportData.reportPoint, lReportData.playerName);				
				break;
				
			case REPORT_TYPE.EXPLORE_TYPE:
				// The id is cast to byte before the team-name lookup, which keeps only its low 8
				// bits; for example, 300 becomes 44.
				playerName = lReportData.playerName;
				if(lReportData.isNpc != 0)
				{
					//npc일 때 팀 이름으로 재설정
					playerName = GFunction.GetNpcTeamStr((byte)lReportData.playerId);
				}
				
				lObj = mReportObjList[i];
				lObj.SetExploreReportData(lReportData.reportState, lReportData.reportPoint, playerName);
				break;
				
			case REPORT_TYPE.FIGHT_TYPE:
				playerName = lReportData.playerName;
				if(lReportData.isNpc != 0)
				{
					//npc일 때 팀 이름으로 재설정
					playerName = GFunction.GetNpcTeamStr((byte)lReportData.playerId);
				}

				lObj = mReportObjList[i];
				lObj.SetFightReportData(lReportData.reportState, lReportData.rankReportKind, GFunction.GetItemName(lReportData.itemId), playerName);
				break;
			}
			
			//초상화
			lObj = mReportObjList[i];
			//리더 이미지 셋팅
			lObj.SetLeaderPic(lReportData.playerLeaderId, lReportData.reportState);
		}
	}
	
	/// <summary>
	/// Creates rows in list order and fills them only after all exist; an empty list creates no
	/// rows.
	/// </summary>
	private void GetReportDataList()
	{
		// Rows are only added here. ShowUI clears the old rows and data before each request.
		for(int i = 0; i < mReportDataList.Count; i++)
		{
			GameObject lObj = CreateObject(mReportSample, mListPanel.gameObject, i);
			ReportObj reportObj;
			// The template is chosen before the row is wrapped, because ReportObj keeps it for the
			// later string.Format.
			string reportStr = GetReportStr(i);
				
			reportObj = new ReportObj(lObj, reportStr);
		
			mReportObjList.Add(reportObj);
			mReportRowList.Add(lObj);
		}

		SetReportObjectData();
	}
	
	//2. 리포트 데이터를 액션에 따른 문자열과 매칭 시키고
	private string GetReportStr(int rIdx)
	{
		// Stays empty when no case matches, such as an explore state of 0 or 8, and the row's text
		// then formats to empty.
		string rStr = string.Empty;
		
		// Rank and fight both branch first on rankReportKind == 1. For rank, reportState is 1 only
		// when the point was positive.
		if(mReportType == REPORT_TYPE.RANK_TYPE)
		{
			TReportData rData = mReportDataList[rIdx];
			
			if(rData.rankReportKind == 1)
			{
				if(rData.reportState != 0)
				{
					rStr = GFunction.GetCommStr(50029);
				}
				else
				{
					rStr = GFunction.GetCommStr(50030);
				}
			}
			else
			{
				if(rData.reportState != 0)
				{
					rStr = GFunction.GetCommStr(50031);
				}
				else
				{
					rStr = GFunction.GetCommStr(50032);
				}
			}										
		}
		else if(mReportType == REPORT_TYPE.EXPLORE_TYPE)
		{
			TReportData lTData = mReportDataList[rIdx];	
			
			// Each listed state picks its own string; any other state leaves the template empty.
			switch(lTData.reportState)
			{
			case 1:
				// 원정 승리
				rStr = GFunction.GetCommStr(50035);
				break;
				
			case 2:
				// 기지 공격 승리
				rStr = GFunction.GetCommStr(50040);
				break;
				
			case 3:
				// 원정 실패
				rStr = GFunction.GetCommStr(50036);
				break;
				
			case 4:
				// 원정 보급
				rStr = GFunction.GetCommStr(50037);
				break;
				
			case 5:
				// 원정 중 방어 실패
				rStr = GFunction.GetCommStr(50038);
				break;
				
			case 6:
				// 기지 방어 승리
				rStr = GFunction.GetCommStr(50039);
				break;
				
			case 7:
				// 기지 공격,방어 실패
				rStr = GFunction.GetCommStr(50041);
				break;
				
			case 255:
				// 코어 획득
				rStr = GFunction.GetCommStr(50034);
				break;
			}
		}
		else if(mReportType == REPORT_TYPE.FIGHT_TYPE)
		{
			TReportData lTFightData = mReportDataList[rIdx];
		
			// Kind 1 with a nonzero state splits again on isSucFight, while kind 1 with state 0
			// has a single string. Other kinds test state first and then isSucFight, giving three
			// outcomes.
			if(lTFightData.rankReportKind == 1)
			{
				if(lTFightData.reportState != 0)
				{
					if(lTFightData.isSucFight != 0)
					{
						//획득
						rStr = GFunction.GetCommStr(50070);
					}
					else
					{
						//타격성공
						rStr = GFunction.GetCommStr(50074);
					}
				}
				else
				{
					//도난
					rStr = GFunction.GetCommStr(50071);
				}
			}
			else
			{
				if(lTFightData.reportState != 0)
				{
					rStr = GFunction.GetCommStr(50072);
				}
				else if(lTFightData.isSucFight != 0)
				{
					//타격미스
					rStr = GFunction.GetCommStr(50073);
				}
				else
				{
					rStr = GFunction.GetCommStr(50215);
				}
			}
		}
		
		return rStr;
	}
	
	//3. SERVER전송
	private void SendGetRankReportListData()
	{
		// Each request sends a message pair and waits on the socket for the same pair, handing
		// over a delegate that calls closeLvAPage(1). Rank uses 8/3, explore 8/14 and fight 8/25.
		PacketData playerPacket = new PacketData();	

		playerPacket.SendMsg(8, 3, false);
		GData.mSODSocket.StartWaitServer(8, 3, playerPacket
		                                 , delegate() {
			MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
		});
	}
	
	private void SendGetExploreReportListData()
	{
		PacketData playerPacket = new PacketData();	

		playerPacket.SendMsg(8, 14, false);
		GData.mSODSocket.StartWaitServer(8, 14, playerPacket
		                                 , delegate() {
			MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
		});
	}
	
	private void SendGetFightReportListData()
	{
		PacketData playerPacket = new PacketData();	
		
		playerPacket.SendMsg(8, 25, false);
		GData.mSODSocket.StartWaitServer(8, 25, playerPacket
		                                 , delegate() {
			MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
		});
	}
	
	private void ShowUI()
	{
		// The parse methods only append, so clearing all three lists here before each request
		// keeps them aligned.
		foreach(GameObject lRow in mReportRowList)
		{
			Destroy(lRow);
		}
		mReportRowList.Clear();
		mReportObjList.Clear();
		mReportDataList.Clear();

		switch(mReportType)
		{
			case REPORT_TYPE.RANK_TYPE:
				SendGetRankReportListData();
				break;
			
			case REPORT_TYPE.EXPLORE_TYPE:
				SendGetExploreReportListData();
				break;
			
			case REPORT_TYPE.FIGHT_TYPE:
				SendGetFightReportListData();
				break;
		}

	}
	
	
	// Callback Functions----------------------------->
	protected override void OnLoadComplete() {
		// Both lookups run once on load; CreateObject and GetReportDataList depend on them.
		mReportSample = GameObjectUtil.FindChildGameObjectByName(gameObject, "ReportSample");	
		mListPanel = GameObjectUtil.FindChildGameObjectByName(gameObject, "ListPanel").GetComponent<UIPanel>();
	}
	
	protected override void OnShow(bool isShow) {
		// Hiding does nothing; each show reloads from the server.
		if (isShow) {
			ShowUI();
		}
	}
	
	// <-----------------------------Callback Functions
	
	
	public void OpenPvpReport(int openType) {
		// The kind must be stored before Show, because OnShow runs ShowUI, which chooses the
		// request from mReportType.
		mReportType = (REPORT_TYPE) openType;
		Show(true);
	}
		
	
	public void GetServerRankReportList(int rCount, PacketData rMsg)
	{
		int reportCount = 0;
		TReportData tData;
	
		while(reportCount < rCount)
		{
			tData = new TReportData(true);
			
			// Fields are read in a fixed order: leader id, name, player id, kind, point, month,
			// day. Each Get consumes the next value, so this order must match the packet.
			tData.playerLeaderId = rMsg.Get<ushort>();
			tData.playerName = rMsg.Get<string>();
			tData.playerId = rMsg.Get<uint>(); //npc판별을 위해서 필요		
			
			tData.rankReportKind = rMsg.Get<byte>();
			
			tData.reportPoint = rMsg.Get<short>();
			tData.reportTimeMonth = rMsg.Get<byte>();
			tData.reportTimeDay = rMsg.Get<byte>();
			
			// The state is derived rather than read: 1 for a positive point, otherwise 0, so a
			// point of 0 is grouped with the negatives.
			if(tData.reportPoint > 0)
			{
				tData.reportState = 1;
			}
			else
			{
				tData.reportState = 0;
			}
			
			mReportDataList.Add(tData);		
			reportCount++;
		}
		
		GetReportDataList();
	}
	
	public void GetServerExploreReportList(int dataIdx, int rCount, PacketData rMsg)
	{	
		List<TReportData> filterData = new List<TReportData>(); 
		List<int> filterIdx = new List<int>();
		int rIdx = 0;
		
		while(rIdx < rCount)
		{
			TReportData tData = new TReportData(true);
			
			tData.playerLeaderId = rMsg.Get<ushort>();
			tData.playerName = rMsg.Get<string>();
			tData.playerId = rMsg.Get<uint>();
			tData.reportState = rMsg.Get<byte>();
			tData.reportPoint = rMsg.Get<short>();
			
			//filtering시 데이터 정렬을 위해
			if(rIdx <= dataIdx - 1)
			{
				// The first dataIdx entries get REPORT_COUNT - dataIdx + rIdx, and the rest get
				// rIdx - dataIdx. With dataIdx 3 and 10 entries, rIdx 0..2 get 7..9 and rIdx 3..9
				// get 0..6.
				filterIdx.Add(REPORT_COUNT - dataIdx + rIdx);
				tData.dataIndex = (byte)(REPORT_COUNT - dataIdx + rIdx);
			}
			else
			{
				filterIdx.Add(rIdx - dataIdx);
				tData.dataIndex = (byte)(rIdx - dataIdx);
			}
			
			// Ids above 10000 count as players; 10000 and below are marked NPC.
			if(tData.playerId > 10000)
			{
				tData.isNpc = 0;
			}
			else
			{
				tData.isNpc = 1;
			}
			
			filterData.Add(tData); //리스트 필터먼트를 위함			
			rIdx++;		
		}
		
		//필터정렬 filterIdx desc
		filterIdx.Sort();
		filterIdx.Reverse();
		
		int tIdx;
		
		// When dataIdx is not 10 and at least 10 entries arrived, each target index, taken in
		// descending order, is found by scanning filterData from the end. In the example above
		// this gives rIdx 2, 1, 0, 9, 8, ..., 3. Otherwise the entries are added in reverse packet
		// order.
		if(dataIdx != REPORT_COUNT && rCount >= REPORT_COUNT)
		{
			rIdx=0;
			tIdx=filterData.Count-1;
			while(rIdx < filterData.Count)
			{
				if(filterIdx[rIdx] == filterData[tIdx].dataIndex)
				{
					mReportDataList.Add(filterData[tIdx]);
					rIdx++;
					tIdx=filterData.Count-1;
				}
				else
				{
					tIdx--;
				}
			}
		}
		else
		{
			for(tIdx=filterData.Count-1; tIdx>=0; tIdx--)
			{
				mReportDataList.Add(filterData[tIdx]);
			}
		}
		
		// Rows are built only once the list is fully ordered.
		GetReportDataList();
	}
	
	public void GetServerFightReportList(int rCount, PacketData rMsg)
	{
		int rIdx=0;
		TReportData tData;
		
		while(rIdx < rCount)
		{
			tData = new TReportData(true);
			
			// Field order is leader id, name, player id, kind, state, item id, success flag; each
			// Get takes the next value.
			tData.playerLeaderId = rMsg.Get<ushort>();
			tData.playerName = rMsg.Get<string>();
			tData.playerId = rMsg.Get<uint>();			
			
			tData.rankReportKind = rMsg.Get<byte>();
			tData.reportState = rMsg.Get<byte>();
			
			tData.itemId = rMsg.Get<ushort>();
			tData.isSucFight = rMsg.Get<byte>();
			
			if(tData.playerId > 10000) //npc 판별
			{
				tData.isNpc = 0;
			}
			else
			{
				tData.isNpc = 1;
			}
			
			mReportDataList.Add(tData);
			rIdx++;
		}
		
		// Builds and fills the rows from the parsed list.
		GetReportDataList();
	}
}
