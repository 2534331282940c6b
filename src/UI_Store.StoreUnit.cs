/*
 * Fills one store row from a TStoreData and the saved purchase record for its product. SetItem
 * records the saved seconds and the given ticks, then decides whether the mask covers the row and
 * whether buying is enabled. It positions the row and writes the name, description, price, limit
 * counter, discount and currency icon, before setting the reward card and activating the row. The
 * mask can be switched on by the condition check, the coin check or a used-up purchase limit, and
 * no later step switches it off.
 */
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store>
{private partial class StoreUnit
{
#region publicFunc 公有方法
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetItem(TStoreData storeData,long nowTicks,int posIdx)
{
    TProductSave productSave=GFunction.GetProductSave(storeData.ProductID);
    TimeSecs=productSave.Secs;
    StartTicks=nowTicks;
    StoreObj.name=storeData.ProductID.ToString();

    #region 按钮状态
    MaskObj.SetActive(false);
    // Condition 1 compares role level against ConditionPra, and condition 2 compares total prepaid
    // against it. Any other value leaves the row unmasked at this step.
    switch (storeData.Condition)
    {
        case 1:
            if (GData.mRoleData.roleLV<storeData.ConditionPra)
            {
                MaskObj.SetActive(true);
            }
            break;
        case 2:
            if (GData.mRoleData.mTotalPrepaid<storeData.ConditionPra)
            {
                MaskObj.SetActive(true);
            }
            break;
    }
    // For kind 1 rewards, buying stops when gameCoin plus the reward amount would reach 999999999.
    // With an amount of 1000, any gameCoin from 999998999 upward disables the button and the row
    // click.
    if (GData.mRoleData.gameCoin>=999999999-storeData.RewardItem.itemPraAy[1]&&storeData.RewardItem.itemKind==1)
    {
        BuyBtn.enabled=false;
        UIEventListener.Get(StoreObj).onClick=null;
        MaskObj.SetActive(true);
    }
    else
    {
        BuyBtn.enabled=true;
        UIEventListener.Get(StoreObj).onClick=MonoSingleton<UI_Store>.Inst.B_BuyStoreItem;
    }
    #endregion

    // Rows are 210 apart, so posIdx 3 sits 630 below INIT_Y.
    StoreObj.transform.localPosition=new Vector3(0,INIT_Y-posIdx*210,0);

    #region 商品名称
    // The amount is appended only when itemPraAy[1] exceeds 1.
    NameLabel.text=GFunction.GetProductName(storeData.ProductID)+(storeData.RewardItem.itemPraAy[1]<=1?string.Empty:
        X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(56702)+storeData.RewardItem.itemPraAy[1].ToString(GConst.STR_FORMAT_QUBIT));
    #endregion

    #region 商品介绍
    InfoLabel.text=GFunction.GetProductInfo(storeData.ProductID);
    #endregion

    #region 售价
    int price=storeData.Price;
    int itemKind=storeData.RewardItem.itemKind;
    // For these four kinds the price is per unit, so Price 50 with an amount of 3 shows 150.
    if (itemKind==15||itemKind==14||itemKind==5||itemKind==8)
    {
        price*=storeData.RewardItem.itemPraAy[1];
    }
    PriceLabel.text=price.ToString(GConst.STR_FORMAT_QUBIT);
    #endregion

    #region 购买时限
    if (storeData.OpenDate.Year>0)
    {
        HasTimeLimit=true;
    }
    else
    {
        HasTimeLimit=false;
        TimeLabel.text=string.Empty;
    }
    #endregion

    #region 限购次数
    if (storeData.LimitNum>0&&storeData.ProductID>1000)
    {
        if (storeData.ProductID>2000)
        {
            HintSprite.spriteName=string.Empty;
        }
        else
        {
            HintSprite.spriteName=string.Empty;
        }
        // LimitNum 5 with 5 bought leaves 0, which is bracketed and masks the row.
        int surplusNum=storeData.LimitNum-productSave.Bought;
        string numStr=string.Empty;
        if (surplusNum>0)
        {
            numStr=surplusNum.ToString(GConst.STR_FORMAT_QUBIT);
        }
        else
        {
            numStr=GConst.STR_BRACKET_BEGIN+surplusNum.ToString(GConst.STR_FORMAT_QUBIT)+GConst.STR_BRACKET_END;
            MaskObj.SetActive(true);
        }
        // The label is built from the remaining count or its bracketed form, a fixed string, then
        // LimitNum.
        NumLabel.text=numStr+X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15394)+storeData.LimitNum;
        NumLabel.gameObject.SetActive(true);
        HintSprite.gameObject.SetActive(true);
    }
    else
    {
        NumLabel.gameObject.SetActive(false);
        HintSprite.gameObject.SetActive(false);
    }
    #endregion

    #region 折扣
    if (storeData.Discount>0)
    {
        DiscountLabel.text=storeData.Discount.ToString(GConst.STR_FORMAT_QUBIT);
        DeleteObj.SetActive(true);
        DiscountLabel.gameObject.SetActive(true);
    }
    else
    {
        DeleteObj.SetActive(false);
        DiscountLabel.gameObject.SetActive(false);
    }
    #endregion

    #region 货币图标
    // The currency icon is chosen by whether the store's TypeID consumes crystal.
    if (MonoSingleton<UI_Store>.Inst.IsConsumeCrystal(storeData.TypeID))
    {
        CurrencySprite.spriteName=X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5258);
    }
    else
    {
        CurrencySprite.spriteName=X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5238);
    }
    #endregion

    #region 奖励道具
    GFunction.SetReward(CardObj,storeData.RewardItem);
    #endregion

    StoreObj.SetActive(true);
}
#endregion
}
}
