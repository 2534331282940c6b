using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UI_FirstWeekBonus : UISingleton<UI_FirstWeekBonus>
{
    /// <summary>
    /// These fields are static because SetState writes them before Show creates or shows the popup,
    /// and OnShowCoroutine reads them later.
    /// </summary>
    static byte mBonusAlreadyGet = 0;    // 이전에 받았던 보너스 클릭 횟수 (0은 하나도 못받은 상태)
    static byte mBonusJustGet = 0;       // 지금 누르려는 버튼
    static bool mIsSendProtocol = false; // 보상 요청 프로토콜 보낸 상태

    UISprite[]     mGetStampAy = null;
    GameObject mGetEffect1 = null;              // 받았을 때 움직이는 효과 1
    GameObject mGetEffect2 = null;              // 받았을 때 움직이는 효과 2
    GameObject mInfoRoot = null;                // 보상 내용 정보창 루트
    BoxCollider mInfoClose = null;              // 보상 내용 정보창 닫기
    GameObject mInfoIcon = null;                // 보상 아이템 아이콘
    UILabel mInfoText = null;                   // 보상 아이템들 내용 텍스트
    UITexture mMainTexture = null;              // 주 이미지
    bool mInitailized = false;                  // 초기화가 필요한 기능들이 초기화 됐나.
    BoxCollider mCloseBtn = null;                 // 이 창 닫기

    protected override void OnLoadComplete()
    {
        // 스탬프 1~7 따로 끄고 켜기 위해서 미리 가져오기
        mGetStampAy = new UISprite[7];
        // The stamp objects are expected to be named with suffixes _0 to _6.
        for (int i = 0; i < mGetStampAy.Length; ++i)
            mGetStampAy[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "Obj_ATTStampWhite_BG_" + i.ToString()).GetComponent<UISprite>();

        // 보상 관련
        mInfoRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "Obj_BonusInfo");
        mInfoClose = GameObjectUtil.FindChildGameObjectByName(mInfoRoot,"BtnClose2").GetComponent<BoxCollider>();
        mInfoIcon = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "Img_Item");
        mInfoText = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "Txt_ATTAC002354").GetComponent<UILabel>();
        mGetEffect1 = GameObjectUtil.FindChildGameObjectByName(gameObject, "Img_ATTStampSmashing");
        mGetEffect2 = GameObjectUtil.FindChildGameObjectByName(gameObject, "Img_ATTStampRed");
        
        mMainTexture = GameObjectUtil.FindChildGameObjectByName(gameObject, "Texture").GetComponent<UITexture>();
        mCloseBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "Btn_Close").GetComponent<BoxCollider>();

        // 버튼들 리스너 연결
        UIEventListener.Get(mCloseBtn.gameObject).onClick = OnClickCloseBtn;
        UIEventListener.Get(mInfoClose.gameObject).onClick = OnClickInfoCloseBtn;
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
            CoroutineManager.StartCoroutineEx(OnShowCoroutine(), false);
    }

    // 주 이미지를 불러오고, 보상 요청 결과에 따라 연출을 시작한다.
    IEnumerator OnShowCoroutine()
    {
        string texPath = "bg_ATTENDANCEECHECK";
        // The background texture is loaded before any stamp state is drawn.
        yield return GTextureSys.SetTexture(mMainTexture, texPath);

        if (mIsSendProtocol == true)
        {
            // Both failure paths of SetState make these two values equal, so this case means no
            // new stamp this time.
            if (mBonusAlreadyGet == mBonusJustGet)
            {
                // 보상을 받을 수 없다.
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60083), null, new int[0]);
            }
            else if (mBonusJustGet > mBonusAlreadyGet)
            {
                CoroutineManager.StartCoroutineEx(UpdateGetState(), false);
            }
        }

        // This runs right after UpdateGetState starts. The new stamp is hidden here and only
        // switched on after the 0.2 second wait, so the stamp appears as part of the animation.
        SetUpStamp();
    }

    // Update is called once per frame
    void Update()
    {
        if (mInitailized == false)
            return;
    }

    // 현재 상황을 보여준다. 계산해서. 스탬프
    void SetUpStamp()
    {
        // 1. 이전에 받은 것까지는 색깔을 칠한다.
        for (int i = 0; i < mBonusAlreadyGet; ++i)
        {
            GameObjectUtil.SetGobjActive(mGetStampAy[i].gameObject, true);
        }

        // 2. 나머지는 끈다.
        for (int i = mBonusAlreadyGet; i < mGetStampAy.Length; ++i)
            GameObjectUtil.SetGobjActive(mGetStampAy[i].gameObject, false);
    }

    // 방금 받은 보상을 도장 찍는 연출과 함께 보여준다.
    IEnumerator UpdateGetState()
    {
        // Only days 1 to 7 map onto the seven stamps, so any other value shows nothing and keeps
        // the close button enabled.
        if (mBonusJustGet < 1 || mBonusJustGet > 7)
            yield break;

        // The close button stays off until the stamp effect ends and the reward info is shown.
        mCloseBtn.enabled = false; // 딜레이를 주기 위해서.

        TFirstWeekBonusInfo bonusInfo = GFunction.GetFirstWeekBonusInfo(mBonusJustGet);
        TPackage pack = GFunction.GetPackageData(bonusInfo.packageId);
        GFunction.SetReward(mInfoIcon, pack.item, true, true, true, false, false);

        // The seventh day uses its own text and the red stamp effect.
        if (mBonusJustGet >= 7)
            mInfoText.text = GFunction.GetCommStr(60085);
        else
            mInfoText.text = GFunction.GetCommStr(60084);

        yield return new WaitForSeconds(0.2f);

        MonoSingleton<AudioSys>.Inst.PlaySound(8);
        // Stamps are indexed from zero, so day N uses index N-1. Day 7 uses index 6.
        GameObjectUtil.SetGobjActive(mGetStampAy[mBonusJustGet - 1].gameObject, true); // 몇번째 받은 값인지 알아야한다.

        if (mBonusJustGet >= 7)
        {
            mGetEffect2.transform.localPosition =  mGetStampAy[mBonusJustGet - 1].transform.localPosition; //  도장이 찍힐 위치가 sprite라서 이것으로 찍힌다.
            GameObjectUtil.SetGobjActive(mGetEffect2, true);
        }
        else
        {
            mGetEffect1.transform.localPosition =  mGetStampAy[mBonusJustGet - 1].transform.localPosition; //  도장이 찍힐 위치가 sprite라서 이것으로 찍힌다.
            GameObjectUtil.SetGobjActive(mGetEffect1, true);
        }

        yield return new WaitForSeconds(1.5f);

        // Both effects are turned off because only one of them was switched on.
        GameObjectUtil.SetGobjActive(mGetEffect1, false);
        GameObjectUtil.SetGobjActive(mGetEffect2, false);
        mCloseBtn.enabled = true; // 딜레이를 주기 위해서.

        GameObjectUtil.SetGobjActive(mInfoRoot, true);
    }

    void OnClickInfoCloseBtn(GameObject iGO)
    {
        GameObjectUtil.SetGobjActive(mInfoRoot, false);
    }

    void OnClickCloseBtn(GameObject iGO)
    {
        CloseAndDestroy();
    }

    static public void SendCheckTimeProtocol()
    {
        // Local UTC is shifted by the known gap so the check uses the server's clock.
        DateTime now = DateTime.UtcNow + GData.mServerClientTimeGap;
        if (now >= GData.mNextFirstWeekBonusTime)
        {
            PacketData pak = new PacketData();
            pak.SendMsg(2, 13, false);
            GData.mSODSocket.StartWaitServer(2, 13, pak, null);
        }
        else
        {
            // Nothing is sent on this path, so OnShowCoroutine only draws the filled stamps and
            // shows no message box.
            SetState(false, false, GData.mFirstWeekBonusStep); // 보상을 받을 수 없는 시간이라면.
            MonoSingleton<UI_FirstWeekBonus>.Inst.Show(true);
        }
    }

    static public void OnSendCheckTimeProtocolResult( byte res, byte bonus) // 보상 획득
    {
        if (res == 0)
        {
            SetState(true, true, bonus);
        }
        else 
        {
            SetState(false, true, bonus);// 보상을 받을 수 없다.
        }

        MonoSingleton<UI_FirstWeekBonus>.Inst.Show(true);

        // The home indicator is refreshed only while the home screen exists and is visible.
        if (UISingleton<UI_Home>.ExistAndVisible)
            UI_Home.Inst.UpdateFirstWeekBonus();
    }

    static public void SetState(bool isGet, bool isSendProtocol, byte bonus)
    {
        if (isGet == true)
        {
            // On success the server count is one more than the stamps already shown, so bonus 3
            // gives 2 filled stamps and stamp 3 is animated. A bonus of 0 makes Convert.ToByte(-1)
            // throw OverflowException.
            mBonusAlreadyGet = Convert.ToByte(bonus - 1); // 찍힌 도장의 개수 보다 shot_cnt가 1더크다.
            mIsSendProtocol = isSendProtocol;
        }
        else
        {
            mBonusAlreadyGet = bonus;
            mIsSendProtocol = isSendProtocol;
        }
        mBonusJustGet = bonus;
    }
}
