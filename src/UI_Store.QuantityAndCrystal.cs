/*
 * Runs the store screen's item quantity selector, its crystal purchase rows, its helper icon
 * toggles and the coroutine that loads the store's character and background. Prices, currency
 * checks and click handlers all come from the shared UI_Store singleton. SetItemQuantity must run
 * before Add or Reduce, because the label refresh reads the product ID it stores. LoadStoreScene
 * sets mInitailized only after every load it attempts has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store>
{
    partial class QuantitySelector
    {
        // 商品のデータをセットする
        public void SetItemQuantity(TStoreData storeData)
        {
            // Clearing IsExchange makes UpdateCountLabel take the store-price branch rather than
            // the possession check.
            IsExchange = false;
            DataID = storeData.ProductID;
            CommItemData = storeData.RewardItem;
            GFunction.SetReward(TargetObj, CommItemData, true, false, true, false ,false);
            // Resetting Count to 1 before pricing keeps a reused selector from carrying over the
            // last product's quantity.
            Count = 1;

            // Assigning onClick with "=" replaces any earlier handler rather than adding a second
            // one.
            UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(ItemQuantityObj, 
                StrEncoder.D("6d9cba89-b421-460e-951d-76a0a622402d"))).onClick = MonoSingleton<UI_Store>.Inst.B_BuyStoreItemQuantity;

            // The currency icon uses the same IsConsumeCrystal test on TypeID as IsCrystalEnough,
            // so the icon and the balance check agree.
            if(MonoSingleton<UI_Store>.Inst.IsConsumeCrystal(storeData.TypeID))
                CurrencySprite.spriteName = StrEncoder.D("0114861f-63c1-4494-88f6-159cca0e5a72");
            else
                CurrencySprite.spriteName = StrEncoder.D("8fd8a552-87ee-4862-bcb6-86dfbe9359bf");

            PriceLabel.text = MonoSingleton<UI_Store>.Inst.GetStoreItemPrice(storeData, Count).ToString();
            GameObjectUtil.SetGobjActive(PriceObj, true);

            UpdateCountLabel();
            Show(true);
        }

        /// <summary>
        /// Increments only while below MAX_COUNT; at the cap it returns the unchanged count without
        /// refreshing the label.
        /// </summary>
        public uint Add()
        {
            if (Count < MAX_COUNT)
            {
                ++Count;
                UpdateCountLabel();
            }

            return Count;
        }

        public uint Reduce()
        {
            // The break makes this loop act as a single if: at most one decrement per call, and
            // nothing happens at Count 1.
            while (Count > 1)
            {
                --Count;
                UpdateCountLabel();
                break;
            }

            return Count;
        }

        public void Show(bool isShow)
        {
            ItemQuantityObj.SetActive(isShow);
        }

        /// <summary>
        /// In store mode it looks up the product again by DataID, prices Count units and checks the
        /// matching balance. In exchange mode it asks IsPossessEnough(Count) and leaves PriceLabel
        /// alone. Affordability picks the count label format. The buttons hide at the bounds: at
        /// MAX_COUNT Add disappears, and at 1 Reduce does.
        /// </summary>
        void UpdateCountLabel()
        {
            bool isCrystalEnough = false;
            TStoreData currentStoreData = default(TStoreData);
            uint price = 0;

            if (!IsExchange)
            {
                currentStoreData = GFunction.GetStoreData(DataID);
                price = MonoSingleton<UI_Store>.Inst.GetStoreItemPrice(currentStoreData, Count);
                isCrystalEnough = IsCrystalEnough(price, currentStoreData.TypeID);
                PriceLabel.text = price.ToString();
            }

            else
            {
                isCrystalEnough = MonoSingleton<UI_Store>.Inst.IsPossessEnough(Count);
            }

            if (isCrystalEnough)
                CountLabel.text = string.Format(StrEncoder.D("8fc37da3-125c-4f35-b7aa-477a674bd06c"), Count);
            else
                CountLabel.text = string.Format(StrEncoder.D("841383d2-388c-482e-90cd-554b5df11123"), Count);
            
            GameObjectUtil.SetGobjActive(AddButtonObj, (Count < MAX_COUNT));
            GameObjectUtil.SetGobjActive(ReduceButtonObj, (Count > 1));
        }

        /// <summary>
        /// A balance equal to needNum counts as enough; only a strictly smaller one fails.
        /// Crystal-type stores check realMoney, and all others check gameCoin.
        /// </summary>
        bool IsCrystalEnough(uint needNum, byte typeID = 0)
        {
            if (MonoSingleton<UI_Store>.Inst.IsConsumeCrystal(typeID))
            {
                if (GData.mRoleData.realMoney < needNum)
                    return false;
            }

            else
            {
                if (GData.mRoleData.gameCoin < needNum)
                    return false;
            }

            return true;
        }
    }

    class CrystalItem
    {
        /// <summary>
        /// Rows stack downward from INIT_Y. For example, posIdx 0 sits at y 275, posIdx 1 at 65 and
        /// posIdx 2 at -145.
        /// </summary>
        const float INIT_Y = 275f;
        const float ITEM_GAP = 210f;

        UILabel NumLabel, PriceLabel, BonusLabel, TotalLabel;
        UISprite CryatalSprite, BackSprite;
        public GameObject CrystalObj;

        /// <summary>
        /// Child components are cached by name once here, so SetCrystal can refill a row without
        /// searching again. Every row shares the B_Prepaid click handler.
        /// </summary>
        public CrystalItem(GameObject crystalObj)
        {
            CrystalObj = crystalObj;
            NumLabel = ComponentUtil.GetChildComponentByName<UILabel>(CrystalObj, "Num");
            PriceLabel = ComponentUtil.GetChildComponentByName<UILabel>(CrystalObj, "Price");
            BonusLabel = ComponentUtil.GetChildComponentByName<UILabel>(CrystalObj, "Bonus");
            TotalLabel = ComponentUtil.GetChildComponentByName<UILabel>(CrystalObj, "Total");
            CryatalSprite = ComponentUtil.GetChildComponentByName<UISprite>(CrystalObj, "Crystal");
            BackSprite = ComponentUtil.GetChildComponentByName<UISprite>(CrystalObj, "Back");
            UIEventListener.Get(CrystalObj).onClick = MonoSingleton<UI_Store>.Inst.B_Prepaid;
        }

        // ガチャジュエルの種類データをセットする
        public void SetCrystal(TCrystalData crystalData, int posIdx)
        {
            int totalBonus = 0;

            // Naming the object after ProductID gives each row its product's ID as its GameObject
            // name.
            CrystalObj.name = crystalData.ProductID;
            CrystalObj.transform.localPosition = new Vector3(0f, INIT_Y - posIdx * ITEM_GAP, 0f);

            // Special products get a fixed 330x80 total label that shrinks its text, common-string
            // texts and no bonus line.
            if (crystalData.IsSpecial)
            {
                TotalLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
                TotalLabel.width = 330;
                TotalLabel.height = 80; 
                NumLabel.text = GFunction.GetCommStr(15112);
                PriceLabel.text = StrEncoder.D("dd368efa-a282-40cb-989c-e61fb00079dc") + crystalData.CurrencyPrice;
                BonusLabel.text = string.Empty;
                TotalLabel.text = GFunction.GetCommStr(15113);
                CryatalSprite.spriteName = StrEncoder.D("b38267b3-110b-482f-a44f-c325d257a120");
                BackSprite.spriteName = StrEncoder.D("18506c6d-5fc8-4d73-92b4-786eb2b03625");
            }

            else
            {
                // Normal rows let the total label resize freely, undoing the fixed size that a
                // special product may have set on this reused row.
                TotalLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                NumLabel.text = string.Format(GFunction.GetCommStr(15014), crystalData.CrystalNum);
                PriceLabel.text = StrEncoder.D("dd368efa-a282-40cb-989c-e61fb00079dc") + crystalData.CurrencyPrice;
                CryatalSprite.spriteName = StrEncoder.D("f3af18d8-8e05-45c2-a07e-3c5efd4b1bff") + crystalData.RarityID;
                BackSprite.spriteName = StrEncoder.D("fb96d110-2d69-4746-915c-e4d8b5c1134d");
                totalBonus = crystalData.CrystalBonus;

                // The bonus starts as CrystalBonus; when the first-charge hint is not shown,
                // CrystalNum plus CrystalBonus is added again. For example, with 100 crystals and
                // a bonus of 10, no hint gives 120 bonus and a total of 220, while a shown hint
                // gives 10 and 110.
                bool isNotifyPresent = GFunction.ChkShowFirstChargeHint();

                if (!isNotifyPresent)
                {
                    totalBonus += crystalData.CrystalNum + crystalData.CrystalBonus;
                }

                // With no bonus, the bonus label is cleared but the total is still shown, equal to
                // CrystalNum.
                if (totalBonus > 0)
                {
                    BonusLabel.text = string.Format(GFunction.GetCommStr(15015), totalBonus);
                    TotalLabel.text = string.Format(GFunction.GetCommStr(15016), crystalData.CrystalNum + totalBonus);
                }
                else
                {
                    BonusLabel.text = string.Empty;
                    TotalLabel.text = string.Format(GFunction.GetCommStr(15016), crystalData.CrystalNum + totalBonus);
                }
            }

            CrystalObj.SetActive(true);

        }
    }

    // GameObjがNULLにならないよう、MonoBehaviorでラップしていない関係で、コンポーネント直接参照不可
    struct HelperIcon
    {
        public GameObject iconObj;

        public void SetSelectState(bool isSelect)
        {
            // HelperIcon holds only the GameObject, so every call looks up its child by name.
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(iconObj, StrEncoder.D("c4e48ad3-6b68-4acf-bf9e-431a0b4c9841")), isSelect);
        }

        /// <summary>
        /// The label text is written only when masking. Unmasking just hides both children and
        /// leaves the old text in place.
        /// </summary>
        public void SetMaskState(bool isMasked, string str = "")
        {
            if (isMasked)
            {
                GameObjectUtil.FindChildGameObjectByName(iconObj, StrEncoder.D("99d3134b-db60-4f36-8f71-09eacc7b1954")).GetComponent<UILabel>().text = str; 
            }

            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(iconObj, StrEncoder.D("f548ede5-235c-47fa-93ac-54fb3d7fa53b")), isMasked);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(iconObj, StrEncoder.D("99d3134b-db60-4f36-8f71-09eacc7b1954")), isMasked);
        }
    }

    /// <summary>
    /// Resets the talk timers, resolves the hometown data from stage progress, and then loads the
    /// character only when inStoreL2DGroup is positive and the background only when inStoreBg is
    /// positive.
    /// </summary>
    IEnumerator LoadStoreScene()
    {
        mTalkDisplayTimer = -1f;
        mVoice2Timer = -1f;
        mCurrentTalkMessage = default(TTalkMessage);
        mHomeData = GFunction.GetHometownDataById(GFunction.GetHometownIdByStageClear());
        mTalkData = GFunction.GetHometownTalkDataById(mHomeData.inStoreL2DGroup);
        mTalkCharName = GFunction.GetCharName(mTalkData.charId, false);

        // One ResObj serves both loads; DelObj after each load releases its result before the next
        // reuse.
        ResObj ro = new ResObj();
        string texPath = string.Empty;

        if (mHomeData.inStoreL2DGroup > 0)
        {
            texPath = GFunction.GetCharPicName(mTalkData.charId);
            yield return MonoSingleton<RMS>.Inst.LoadEx(texPath, ro, (EndEvent)null, (ErrorEvent)null);

            // The loaded asset is instantiated only when the character supports Live2D; otherwise
            // it is just released.
            if (ro.loadedObj != null && GFunction.ChkCharacterLive2D(mTalkData.charId))
            {
                GameObject l2dObj = UnityEngine.Object.Instantiate(ro.loadedObj) as GameObject;
                mLive2DModel = l2dObj.GetComponent<L2DModel>();
                yield return mLive2DModel.Load(mLive2DRender, true);

                // Setting transform.parent keeps the world scale, which would change localScale
                // under the new root, so the original local scale is saved and restored.
                Vector3 savedScale = mLive2DModel.transform.localScale;
                mLive2DModel.transform.parent = mLive2DRoot;
                mLive2DModel.transform.localScale = savedScale;
                mLive2DModel.transform.localPosition = Vector3.zero;
                mLive2DModel.transform.localRotation = Quaternion.identity;
                mLive2DModel.Visible = true;
                mL2DBlushTimer = -1f;
                mL2DForcePlayTime = -1f;
                // Starts on the first entry of mExpFilesAy, so the model needs at least one
                // expression file.
                mLive2DModel.PlayExpression(mLive2DModel.mExpFilesAy[0].name);
                mLive2DModel.BlushVal = 0f;
                mLive2DModel.EyeLightVal = 1f;
                mLive2DModel.YandereVal = 0f;

                // Only a Store entry type triggers this initial touch event.
                if (mEntryType == EEntryType.Store)
                {
                    OnTouchEvent(256);
                }
            }

            ro.DelObj();
        }

        if (mHomeData.inStoreBg > 0)
        {
            texPath = GFunction.GetBgPicFileName(mHomeData.inStoreBg);
            yield return MonoSingleton<RMS>.Inst.LoadEx(texPath, ro, (EndEvent)null, (ErrorEvent)null);

            if (ro.loadedObj != null)
            {
                // The "as" cast yields null when the loaded object is not a Texture.
                mBackgroundTexture.mainTexture = ro.loadedObj as Texture;
            }

            ro.DelObj();
        }

        // Reached even when both loads are skipped, so initialization is marked complete in every
        // case.
        mInitailized = true;
    }
}
