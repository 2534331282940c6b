/*
 * Runs a system-announcement window with two pages: a main page with a vertical scrolling list of
 * text notices and a horizontal carousel of picture banners with one dot per banner, and a content
 * page that shows one notice's text, with or without its picture. OnLoadComplete binds child
 * objects by name, builds both lists from the two GData tables and wires the handlers. It then
 * opens the main page and selects banner 0 before setting mPrepareFinish, which lets Update
 * auto-advance the carousel. Timer, drag, dot clicks and the initial load all change banners
 * through SelectMainTexture, which moves the seat, repaints the dots and restarts the timer.
 * mPageState records which page is showing, and the timer only fires while it is MainPage.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class UI_SystemAnnouncement : UISingleton<UI_SystemAnnouncement>
{
    #region [建構變數]
	UILabel TitleLabel;
    GameObject mCloseButton;

	//主畫面
	UIPanel mTextBoxPanel;		//TextBoxSeat 裁切組件
	GameObject mTextBoxSeat;	//TextBox 位置
	/// <summary>
	/// Pairs a notice row's object and label with the banner data it opens; the constructor only
	/// fills default values so every field is assigned.
	/// </summary>
	struct t_TextBox
	{ 
		public GameObject Obj; 
		public UILabel Text; 
		public TSystemSay_TextBanner data;

		public t_TextBox(bool flag)
		{
			Obj = null;
			Text = null;
			data = new TSystemSay_TextBanner(true);
		}
	}
	List<t_TextBox> mTextBox;			//TTextBox
	/// <summary>
	/// Row height: row n sits at y = -80n, so the third row (index 2) is at -160.
	/// </summary>
	const ushort TextBoxLengh = 80;		//TTextBox 長度
	GameObject mDrawBoxSeat;			//DrawMainTexture 位置
	struct t_DrawBox
	{ 
		public GameObject Obj; 
		public UITexture Draw; 
        public TSystemSay_OutBanner data;

		public t_DrawBox(bool flag)
		{
			Obj = null;
			Draw = null;
			data = new TSystemSay_OutBanner(true);
		}
	}
	List<t_DrawBox> mDrawBox;			//MainTexture
	/// <summary>
	/// Banner width: banner n sits at x = 460n, and showing it means moving the seat to x = -460n.
	/// </summary>
	const ushort MainTextureLengh = 460;//MainTexture 長度
	const ushort MainButtonLengh = 40;	//MainButton 長度
	GameObject mCircleObjSeat;			//CircleObj 位置
	List<UISprite> mCircleObj;			//TCircleObj
	GameObject mInfo_MainPage;			//Info_MainPage 頁面
	DG.Tweening.Tweener mTR_MainTexture;//撥放MainTexture緩動
	byte mMainTextureIndexSelect;		//選擇MainTexture index
	/// <summary>
	/// Seconds between automatic banner advances.
	/// </summary>
	const byte AutoChangeMainTextureTime = 3;
	/// <summary>
	/// Absolute Time.time deadline for the next automatic advance.
	/// </summary>
	float mTime_AutoChangeTexture;
	/// <summary>
	/// Pointer position captured when a press starts and compared on release.
	/// </summary>
	Vector3 mDragMaintexturePos;		//拉畫面判斷

	//
	UITexture mContentPaget_MainTexture;	//ContentPage獲取主圖位置
	UIPanel mContentPanel;					//內容panel1
	UILabel mContentPage_ContentText;		//內容內文1
	UIPanel mContentPanel2;					//內容panel2
	UILabel mContentPage_ContentText2;		//內容內文2
	GameObject mContentPage_DrawContent;	//內容圖1
	GameObject mContentPage_OnlyContent;	//內容圖2
	GameObject mContentBackButton;			//內容回到上一個畫面的按鈕
	GameObject mInfo_ContentPage;			//ContentPage 頁面
	/// <summary>
	/// Set last in OnLoadComplete; Update does nothing before then.
	/// </summary>
	bool mPrepareFinish;
	enum PageState
	{
		MainPage,
		ContentPage,
	};
	PageState mPageState;						//狀態
	#endregion
	#region [建構函數]
	protected override void OnShow(bool isShow){}

	protected override void OnLoadComplete()
	{
		TitleLabel = gameObject.GetChildComponentByName<UILabel>("TitleLabel");
		mCloseButton = GameObjectUtil.FindChildGameObjectByName(gameObject, "CloseButton");
		UIEventListener.Get(mCloseButton).onClick = OnClick_CloseButton;

		// the main page: a row a notice, a banner a picture with its dot, each named by its index
		mInfo_MainPage = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_MainPage");
		mTextBoxPanel = mInfo_MainPage.GetChildComponentByName<UIPanel>("TextBoxPanel");
		mTextBoxSeat = GameObjectUtil.FindChildGameObjectByName(mTextBoxPanel.gameObject, "TextBoxSeat");
		mTextBox = new List<t_TextBox>();
		// The child looked up is named by the current count, so the k-th notice binds to the child
		// named "k"; that name is parsed back to an index into mTextBox when the row is clicked.
		foreach (TSystemSay_TextBanner textBanner in GData.mSystemSayTextBunner.Values)
		{
			t_TextBox textBox = new t_TextBox(true);
			textBox.Obj = GameObjectUtil.FindChildGameObjectByName(mTextBoxSeat, mTextBox.Count.ToString());
			textBox.Obj.transform.localPosition = new Vector3(0, mTextBox.Count * TextBoxLengh * -1f, 0);
			textBox.Text = textBox.Obj.GetChildComponentByName<UILabel>("Text");
			textBox.Text.text = GFunction.GetSystemSayStr(textBanner.Id).textStr1;
			textBox.data = textBanner;
			UIEventListener.Get(textBox.Obj).onClick = OnClick_TextBoxTouch;
			mTextBox.Add(textBox);
		}
		mDrawBoxSeat = GameObjectUtil.FindChildGameObjectByName(mInfo_MainPage, "DrawBoxSeat");
		mCircleObjSeat = GameObjectUtil.FindChildGameObjectByName(mInfo_MainPage, "CircleObjSeat");
		mDrawBox = new List<t_DrawBox>();
		mCircleObj = new List<UISprite>();
		foreach (TSystemSay_OutBanner outBanner in GData.mSystemSayOutBunner.Values)
		{
			t_DrawBox drawBox = new t_DrawBox(true);
			drawBox.Obj = GameObjectUtil.FindChildGameObjectByName(mDrawBoxSeat, mDrawBox.Count.ToString());
			drawBox.Obj.transform.localPosition = new Vector3(mDrawBox.Count * MainTextureLengh, 0, 0);
			drawBox.Draw = drawBox.Obj.GetComponent<UITexture>();
			// The picture loads in a coroutine and is not waited on, so a banner may appear before
			// its texture arrives.
			CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(drawBox.Draw, GFunction.GetSystemSayBanner(outBanner.PicId)), false);
			drawBox.data = outBanner;
			UIEventListener.Get(drawBox.Obj).onClick = OnClick_MainTextureTouch;
			UIEventListener.Get(drawBox.Obj).onPress = OnPress_MainTextureDrag;
			// The dot uses the same index name, which OnClick_CircleButton parses back to choose
			// the banner.
			GameObject circle = GameObjectUtil.FindChildGameObjectByName(mCircleObjSeat, mDrawBox.Count.ToString());
			circle.transform.localPosition = new Vector3(mDrawBox.Count * MainButtonLengh, 0, 0);
			UIEventListener.Get(circle).onClick = OnClick_CircleButton;
			mCircleObj.Add(circle.GetComponent<UISprite>());
			mDrawBox.Add(drawBox);
		}

		// a notice's page: with its picture, or its text alone
		mInfo_ContentPage = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_ContentPage");
		mContentPage_DrawContent = GameObjectUtil.FindChildGameObjectByName(mInfo_ContentPage, "DrawContent");
		mContentPaget_MainTexture = mContentPage_DrawContent.GetChildComponentByName<UITexture>("MainTexture");
		mContentPanel = mContentPage_DrawContent.GetChildComponentByName<UIPanel>("ContentPanel");
		mContentPage_ContentText = mContentPanel.gameObject.GetChildComponentByName<UILabel>("ContentText");
		mContentPage_OnlyContent = GameObjectUtil.FindChildGameObjectByName(mInfo_ContentPage, "OnlyContent");
		mContentPanel2 = mContentPage_OnlyContent.GetChildComponentByName<UIPanel>("ContentPanel2");
		mContentPage_ContentText2 = mContentPanel2.gameObject.GetChildComponentByName<UILabel>("ContentText2");
		mContentBackButton = GameObjectUtil.FindChildGameObjectByName(mInfo_ContentPage, "ContentBackButton");
		UIEventListener.Get(mContentBackButton).onClick = OnClick_ContentBackButton;
		// The content page stays hidden until a notice row is clicked.
		GameObjectUtil.SetGobjActive(mInfo_ContentPage, false);

		// reset=true sets up the list's scroll state, and selecting banner 0 starts the first move
		// and the timer before Update is enabled.
		Open_MainPage(true);
		SelectMainTexture(0);
		mPrepareFinish = true;
	}

	public static bool mHasLogin = false;
	/// <summary>
	/// Set to true on close only when GData.mIsShowPayBag is true.
	/// </summary>
	public static bool mSystemAnnouncementOk = false;
	#endregion
	#region [外部呼叫]

	#endregion
	#region [內部函數]

	//開啟主頁面
	void Open_MainPage(bool reset = false){
		// The full reset turns off the spring, snaps the list to the top, and allows scrolling
		// only when the rows are taller than the view: 5 children × 80 = 400 against a 350 view
		// turns scrolling on. childCount counts every child of the seat, not only bound rows.
		if (reset)
		{
			GameObjectUtil.SetGobjActive(mInfo_MainPage, true);
			mPageState = PageState.MainPage;
			SpringPanel SpringMainTextureJudge = mTextBoxPanel.GetComponent<SpringPanel>();//獲取彈簧組件
			if (SpringMainTextureJudge != null)
			{
				SpringMainTextureJudge.enabled = false;
			}
			TransformUtil.SetLocalPositionY(mTextBoxPanel.transform, 0);
			UIScrollView ScrollMainTextureJudge = mTextBoxPanel.GetComponent<UIScrollView>();//獲取滾動物件
			if (ScrollMainTextureJudge != null)
			{
				float VerticalSize = TextBoxLengh * mTextBoxSeat.transform.childCount;
				if (VerticalSize > mTextBoxPanel.GetViewSize().y)
				{
					ScrollMainTextureJudge.enabled = true;//啟動滾動物件
				}
				else
				{
					ScrollMainTextureJudge.enabled = false;
				}
			}
		}
		else
		{
			// Returning from a content page keeps the list where it was scrolled.
			GameObjectUtil.SetGobjActive(mInfo_MainPage, true);
			mPageState = PageState.MainPage;
		}
		TitleLabel.text = GFunction.GetCommStr(90501);// "活動";						//更改標題名稱
	}

	//檢查主頁面貼圖
	void Auto_ChangeMainTexture()
	{
		// Wraps after the last banner: with 3 banners, index 2 goes to 0.
		if (mMainTextureIndexSelect + 1 >= mCircleObj.Count)
		{
			SelectMainTexture(0);
		}
		else
		{
			SelectMainTexture((byte)(mMainTextureIndexSelect + 1));
		}
	}

    //選取大圖
	void SelectMainTexture(byte selectIndex)
	{
		//如果超出要剃除
		if (selectIndex >= mCircleObj.Count)
		{
			// An out-of-range index falls back to the first banner.
			selectIndex = 0;
		}

		if (mCircleObj.Count <= 0)
		{
			return;
		}

		//刪除緩動物件
		if (mTR_MainTexture != null)
		{
			// Stops any running move so two moves do not fight over the seat.
			mTR_MainTexture.Kill();
		}

		//跳動超過一格時先調整繪畫位置
		int indexDiff = mMainTextureIndexSelect - selectIndex;
		// For a jump of more than one slot, the seat first snaps one slot away from the target so
		// the move only crosses one width. With 4 banners, going 0→2 gives indexDiff -2, less than
		// 3, so the seat snaps to -460 and slides to -920. Wrapping 3→0 gives indexDiff 3 ≥ 3, so
		// the seat snaps to +460 and slides to 0, reading as a forward step.
		if (Mathf.Abs(indexDiff) > 1)
		{
			if (indexDiff > 0)
			{
				if (Mathf.Abs(indexDiff) >= mDrawBox.Count - 1)
				{
					mDrawBoxSeat.transform.localPosition = new Vector3((selectIndex - 1) * MainTextureLengh * -1f, 0, 0);
				}
				else
				{
					mDrawBoxSeat.transform.localPosition = new Vector3((selectIndex + 1) * MainTextureLengh * -1f, 0, 0);
				}
			}
			else
			{
				if (Mathf.Abs(indexDiff) >= mDrawBox.Count - 1)
				{
					mDrawBoxSeat.transform.localPosition = new Vector3((selectIndex + 1) * MainTextureLengh * -1f, 0, 0);
				}
				else
				{
					mDrawBoxSeat.transform.localPosition = new Vector3((selectIndex - 1) * MainTextureLengh * -1f, 0, 0);
				}
			}
		}

		//啟動移動緩動組件
		mTR_MainTexture = DOTweentUtil.LocalMove(mDrawBoxSeat, new Vector3(selectIndex * MainTextureLengh * -1f, 0, 0), 0.5f, null);

		//下圓全部回復未選中
		for (int i = 0; i < mCircleObj.Count; i++)
		{
			// Every dot is reset before the chosen one is marked black.
			mCircleObj[i].spriteName = "SPRITE_NAME_PLACEHOLDER";
		}

		//更改選取之index
		mMainTextureIndexSelect = selectIndex;

		//變更下圓選中黑點
		mCircleObj[selectIndex].spriteName = "NewUI_Cmn_Circle_Black";

		//變更切換時間
		mTime_AutoChangeTexture = Time.time + AutoChangeMainTextureTime;
	}
    
    //開啟內容頁
	void Open_ContentPage(TSystemSay_TextBanner textBoxData)
	{
        //標題
        TitleLabel.text = GFunction.GetSystemSayStr(textBoxData.Id).textStr1;
		mPageState = PageState.ContentPage;

        GameObjectUtil.SetGobjActive(mInfo_ContentPage, true);

        // A PicId of "0" chooses the text-only layout; any other value loads the picture and uses
        // the picture layout.
        if (textBoxData.PicId != "0")    //Textbox是否含有圖版
        {
			GameObjectUtil.SetGobjActive(mContentPage_DrawContent,true);
			GameObjectUtil.SetGobjActive(mContentPage_OnlyContent, false);
            CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mContentPaget_MainTexture, GFunction.GetSystemSayBanner(textBoxData.PicId)), false);

			//內文-有圖模式
			mContentPage_ContentText.text = GFunction.GetSystemSayStr(textBoxData.Id).textStr2;

			TransformUtil.SetLocalPositionY(mContentPanel.transform, 0);
			// Shifts the clip region down by half the view height plus 10 so the text is shown
			// from its top.
			mContentPanel.clipOffset = new Vector2(0f,mContentPanel.GetViewSize().y / 2f * -1f - 10f);//嘗試調整裁切位置
			ContentBackButtonSet(mContentPanel, mContentPage_ContentText);

			//內文判斷影響是否可滾動
			if (mContentPage_ContentText.localSize.y + 135f > mContentPanel.GetViewSize().y)
            {
				mContentPanel.GetComponent<UIScrollView>().enabled = true;
			}
			else
            {
				mContentPanel.GetComponent<UIScrollView>().enabled = false;
			}                     
        }
        else
        {
            GameObjectUtil.SetGobjActive(mContentPage_DrawContent, false);
			GameObjectUtil.SetGobjActive(mContentPage_OnlyContent, true);

			//內文-無圖模式
			mContentPage_ContentText2.text = GFunction.GetSystemSayStr(textBoxData.Id).textStr2;

			TransformUtil.SetLocalPositionY(mContentPanel2.transform, 0);
			mContentPanel2.clipOffset = new Vector2(0f, mContentPanel2.GetViewSize().y / 2f * -1f - 10f);//嘗試調整裁切位置
			// Same steps as the picture layout, applied to the second panel and label.
			ContentBackButtonSet(mContentPanel2, mContentPage_ContentText2);

			//內文判斷影響是否可滾動
			if (mContentPage_ContentText2.localSize.y + 135f > mContentPanel2.GetViewSize().y)
            {
				mContentPanel2.GetComponent<UIScrollView>().enabled = true;
			}
			else
            {
				mContentPanel2.GetComponent<UIScrollView>().enabled = false;
			}
        }              
	}

	//介紹頁面返回鈕調整
	void ContentBackButtonSet(UIPanel contentPanel,UILabel contentLabel)
	{
		GameObjectUtil.SetGobjActive(mContentBackButton, true);
		// Reparenting into the content panel makes the button scroll along with the text.
		TransformUtil.SetParent(mContentBackButton, contentPanel.gameObject);
		// Scale is reset after reparenting so the button keeps its size under the new parent.
		mContentBackButton.transform.localScale = Vector3.one;
		// Places the button 15 units in from the view's left edge and 110 below the label: a
		// 300-high label gives y = -410.
		mContentBackButton.transform.localPosition = new Vector3(mContentPanel.GetViewSize().x / 2f * -1f + 15, (contentLabel.localSize.y + 110) * -1, 0);			
	}
	
	#endregion
	#region [觸發函數]
	//下方圓圖按鈕
	void OnClick_CircleButton(GameObject AA)
	{
		// The dot's name is its banner index.
		byte ChangeTextureIndex = (byte)StringUtil.ToInt(AA.name);
		SelectMainTexture(ChangeTextureIndex);
	}

    //觸碰拖拉MainTexture
	void OnPress_MainTextureDrag(GameObject AA, bool Swi)
	{
		Vector3 GeQu;
		// Press records the start point; release measures how far the pointer moved.
		if (Swi)
		{
			mDragMaintexturePos = Input.mousePosition;
		}
		else
        {
            //拿差值做判斷
            GeQu = mDragMaintexturePos - Input.mousePosition;
			//如果拉動距離太短則不切換
			if (Mathf.Abs(GeQu.x) < 100)
            {
				return;
			}
            
            // A positive difference is a leftward drag and shows the next banner; past the last,
            // SelectMainTexture's range check wraps it to 0.
            if (GeQu.x > 0)
			{
				SelectMainTexture((byte)(mMainTextureIndexSelect + 1));
			}
			else if (mMainTextureIndexSelect - 1 >= 0)
			{
				SelectMainTexture((byte)(mMainTextureIndexSelect - 1));
			}
			else
			{
				SelectMainTexture((byte)(mDrawBox.Count - 1));
			}
		}		
	}
    
    //觸碰M主圖
	void OnClick_MainTextureTouch(GameObject AA)
    {
        //判斷點選到的圖案是哪一張
        int ChooseWhitch = StringUtil.ToInt(AA.name);
        t_DrawBox ChooseBox = mDrawBox[ChooseWhitch];

        TSystemSay_OutBanner textBannerData = ChooseBox.data;
        // Type 1 opens a gashapon page, 2 opens a map, and 3 or 4 open a store; any other type
        // returns early and leaves this window open.
        byte textBannerType = textBannerData.TouchGoType;
        switch (textBannerType)
        {
            case 1:
                // The gacha ID is set before the page opens; the two actions given to openLvAPage
                // show the gashapon window and close and destroy it.
                MonoSingleton<UI_Gashapon>.Inst.SetGachaID(textBannerData.TouchGoIndex);//扭蛋ID
                Action delegate_GameId = () =>
                {
                    MonoSingleton<UI_Gashapon>.Inst.Show(true);
                };
                Action delegate_Gotino = () =>
                {
                    UISingleton<UI_Gashapon>.CloseAndDestroy();
                };
                MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.GASHAPON, delegate_GameId, delegate_Gotino, string.Empty, true, 1);
                break;
            case 2:
                MonoSingleton<UI_Map_M>.Inst.OpenMap(textBannerData.TouchGoIndex);//地圖中
                break;
            case 3:
            case 4:
                UI_Store.OpenStore((EEntryType)textBannerData.TouchGoIndex, null);//商店
                break;
            default:
                return;
        }
        // This window closes only after one of the navigations has started.
        UISingleton<UI_SystemAnnouncement>.CloseAndDestroy();
	}

    //觸碰TextBox
	void OnClick_TextBoxTouch(GameObject AA)
	{
        // Hides the main page; the row's name is its index into mTextBox.
        GameObjectUtil.SetGobjActive(mInfo_MainPage, false);
        //TextBox圖上形成陣式的按鈕判斷
        int ChooseWhitch = StringUtil.ToInt(AA.name);
        t_TextBox ChooseBox = mTextBox[ChooseWhitch];

        Open_ContentPage(ChooseBox.data);
	}

    //內容頁返回主頁面
	void OnClick_ContentBackButton(GameObject AA)
	{
		GameObjectUtil.SetGobjActive(mInfo_ContentPage, false);
		// reset=false keeps the list's scroll position.
		Open_MainPage(false);
	}

    //關閉
	void OnClick_CloseButton(GameObject AA)
	{
        // When GData.mIsShowPayBag is set, closing marks the announcement done and runs the
        // login-reward check.
        if (GData.mIsShowPayBag)
        {
            mSystemAnnouncementOk = true;
            GFunction.checkLoginReward();
        }
        UISingleton<UI_SystemAnnouncement>.CloseAndDestroy();
	}

    //每幀檢查
	void Update()
	{
        if (mPrepareFinish)
        {
            if (mPageState == PageState.MainPage)
            {
				// The deadline is absolute, so after more than 3 seconds on a content page, the
				// carousel advances on the first frame back on the main page.
				if (mCircleObj.Count > 0 && Time.time > mTime_AutoChangeTexture)
				{
					Auto_ChangeMainTexture();
					mTime_AutoChangeTexture = Time.time + AutoChangeMainTextureTime;
				}
			}
        }
    }
	#endregion
}
