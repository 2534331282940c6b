/*
 * Shows a purchase offer for the pay bag selected by GData.mNowPayBagId. On show, it loads that
 * bag's banner, works out a store product ID from the bag's crystal product, and prints a price
 * parsed from that ID. It then fills reward slots from the bag's first package. The slots are
 * looked up once at load into per-count layouts, so SetReward only has to pick a layout by how
 * many rewards there are. Buying goes through GStoreKitManager on Android and iOS, or through a
 * test packet on other platforms in debug builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PayBag : UISingleton<UI_PayBag>
{
    UITexture               mBackBanner;    //배경 이미지
    UIButton                mBuyButton;     //결제 버튼 
    UIButton                mCloseButton;   //닫기 버튼
    Dictionary<int, List<Transform>> mRewardList;   
    UILabel                 mPrice;         //가격
    string                  mPayBagPid;     //상품 id

    private void InitUI()
    {
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mBackBanner, GData.mPayBagDic[GData.mNowPayBagId].bannerStr));

        mPayBagPid = GetPayBagPid();

        mPrice.text = GFunction.GetCommStr(50205) + GetPayBagPrice(mPayBagPid);
    }

    void SetReward()
    {
        ushort pId;
        TPackage pac;

        int i;
        List<TCommItemData> arrR;

        TCommItemData[] items;
        TCommItemData itemR;

        List<Transform> arr;

        List<Transform> arrItem;

        TPayBag payBag = GData.mPayBagDic[GData.mNowPayBagId];

        pId = payBag.packId1;

        pac = GFunction.GetPackageData(pId);

        // Package items of kind 8 are expanded through lucky-bag data, and entries with an
        // itemKind of zero or less are dropped. For example, ten contents with three such entries
        // give seven rewards and use layout 7.
        if (pac.item.itemKind == 8)
        {
            arrR = new List<TCommItemData>();

            TLuckyBagData bigItem = GFunction.GetLuckyBagData((ushort)pac.item.itemPraAy[0]);
            items = bigItem.luckyBagContentAy;

            for (i = 0; i < items.Length; ++i)
            {
                if (items[i].itemKind <= 0)
                    continue;

                arrR.Add(items[i]);
            }

            //아이템 갯수 별 보상 배치
            arr = mRewardList[arrR.Count];

            for (i = 0; i < arrR.Count; ++i)
            {
                GameObjectUtil.SetGobjActive(arr[i].gameObject, true);

                GFunction.SetReward(arr[i].gameObject, arrR[i], true, false, true, true);
            }
        }
        else
        {
            // Any other package uses the one-slot layout and shows the package's own item.
            arrItem = mRewardList[1];

            itemR = pac.item;

            for (i = 0; i < arrItem.Count; ++i)
            {
                GameObjectUtil.SetGobjActive(arrItem[i].gameObject, true);

                GFunction.SetReward(arrItem[i].gameObject, itemR, true, false, true, true);
            }
        }
    }

    string GetPayBagPid()
    {
        int nowP;
        int nowCrystal;
        int i;
        TPayBag payBag;

        payBag = GData.mPayBagDic[GData.mNowPayBagId];

        nowP = payBag.crystalProduct;

        nowCrystal = 0;

        // Finds the index of the bag's crystal product in SpecialProductNum and returns the ID at
        // the same index of SpecialProductID. With no match the index stays 0, so the first ID is
        // returned; a match at index 2 returns SpecialProductID[2].
        for (i = 0; i < GDefine.SpecialProductNum.Length; ++i)
        {
            if (nowP != GDefine.SpecialProductNum[i])
                continue;

            nowCrystal = i;
            break;
        }

        return GDefine.SpecialProductID[nowCrystal];
    }

    int GetPayBagPrice(string pId)
    {
        string[] pids;
        int price;

        // The ID must have at least five dot-separated parts, and the fifth part is the price. So
        // "a.b.c.d.99" gives 99, while a non-numeric fifth part gives 0.
        pids = pId.Split('.');

        price = 0;

        if(int.TryParse(pids[4], out price))
        {
            return price;
        }

        return 0;
    }

    void B_Buy()
    {
        // Uses the ID set by InitUI, so buying relies on the screen having been shown first. Other
        // platforms send a packet only when GDefine._Debug is set, and otherwise do nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            GStoreKitManager.BuyProduct(mPayBagPid);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GStoreKitManager.BuyProduct(mPayBagPid);
        }
        else if (GDefine._Debug)
        {
            //유니티 테스트 용
            PacketData packet = new PacketData();
            packet.Push((byte)3);
            packet.Push<int>(GData.mPayBagDic[GData.mNowPayBagId].crystalProduct);
            packet.SendMsg(99, 26);
        }
    }

    void B_Close()
    {
        UISingleton<UI_PayBag>.CloseAndDestroy();
    }

    // The look-ups that the screen's prefab made, by the fields' names.
    protected override void OnLoadComplete()
    {
        mBackBanner = ComponentUtil.GetChildComponentByName<UITexture>(base.gameObject, "BackBanner");
        mBuyButton = ComponentUtil.GetChildComponentByName<UIButton>(base.gameObject, "BuyButton");
        AddBtnEvent(mBuyButton.gameObject, "B_Buy", 0);
        mCloseButton = ComponentUtil.GetChildComponentByName<UIButton>(base.gameObject, "CloseButton");
        AddBtnEvent(mCloseButton.gameObject, "B_Close", 0);
        mPrice = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "Price");
        // A layout a count of rewards (one to a lucky bag's ten), holding that many slots.
        mRewardList = new Dictionary<int, List<Transform>>();
        for (int count = 1; count <= 10; ++count)
        {
            mRewardList[count] = new List<Transform>();
            for (int i = 0; i < count; ++i)
                mRewardList[count].Add(GameObjectUtil.FindChildGameObjectByName(base.gameObject, "RewardList/" + count + "/" + i).transform);
        }
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            InitUI();
            SetReward();
        }
    }

    public void OpenPayBag()
    {
        GData.mIsShowPayBag = false;
        this.Show();
    }
}
