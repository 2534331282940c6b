/*
 * Drives the exchange detail panel. The constructor caches the name, equipment-info and count
 * labels, the target slot and six requirement slots with their Possess labels, and wires the
 * exchange and close buttons to the UI_Store singleton. SetExchangeInfo stores the chosen
 * TExchangeData, fills every part of the panel from it and from the saved exchange progress, then
 * shows the panel. The exchangeData getter returns whatever SetExchangeInfo last stored, so other
 * code can act on the exchange the panel is showing.
 */
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store>
{
internal class ExchangeInfo
{
#region privateVar 私有变量
private TExchangeData CurrentExchangeData;
private UILabel NameLabel;
private UILabel EqInfoLabel;
private UILabel NumLabel;
private UILabel[] PossessLabel;
private GameObject TargetObj;
private GameObject ExchangeInfoObj;
private GameObject[] NeedObj;
#endregion

#region get;set;
public TExchangeData exchangeData
{//获取数值
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get{
        return CurrentExchangeData;
    }
}
#endregion

public ExchangeInfo(GameObject exchangeInfoObj)
{
    ExchangeInfoObj=exchangeInfoObj;
    NameLabel=ComponentUtil.GetChildComponentByName<UILabel>(ExchangeInfoObj,"Name");
    EqInfoLabel=ComponentUtil.GetChildComponentByName<UILabel>(ExchangeInfoObj,"EqInfo");
    NumLabel=ComponentUtil.GetChildComponentByName<UILabel>(ExchangeInfoObj,"Num");
    TargetObj=GameObjectUtil.FindChildGameObjectByName(ExchangeInfoObj,"Target");
    // There are six slots, and SetExchangeInfo indexes RequireItemAy over the same 0..5 range, so
    // that array needs at least six entries.
    NeedObj=new GameObject[6];
    PossessLabel=new UILabel[NeedObj.Length];
    for (int idx = 0; idx < NeedObj.Length; idx++)
    {
        NeedObj[idx]=GameObjectUtil.FindChildGameObjectByName(ExchangeInfoObj,"Need"+idx);
        PossessLabel[idx]=ComponentUtil.GetChildComponentByName<UILabel>(NeedObj[idx],"Possess");
    }
    // The handlers are read from MonoSingleton<UI_Store>.Inst here, so the store singleton must be
    // reachable when this panel is built.
    UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(ExchangeInfoObj,"ExchangeBtn")).onClick=MonoSingleton<UI_Store>.Inst.B_OpenItemQuantity;
    UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(ExchangeInfoObj,"CloseBtn")).onClick=MonoSingleton<UI_Store>.Inst.B_CloseExchangeDetail;
}

#region publicFunc 公有方法
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetExchangeInfo(TExchangeData exchangeData)
{
    CurrentExchangeData=exchangeData;

    #region 兑换道具
    GFunction.SetReward(TargetObj,CurrentExchangeData.ExchangeItem,true);
    #endregion

    // The save is read up front but only the remaining-count block below uses it.
    TExchangeSave exchangeSave=GFunction.GetExchangeSave(CurrentExchangeData.ExchangeID);
    #region 道具名称
    NameLabel.text=GFunction.GetExchangeItemStr(CurrentExchangeData.ExchangeID);
    #endregion

    #region 装备属性
    // The label is cleared first so that items other than kinds 14 and 15 show nothing instead of
    // the previous item's stats.
    EqInfoLabel.text=string.Empty;
    if (CurrentExchangeData.ExchangeItem.itemKind==14)
    {
        // itemPraAy[0] is the weapon data ID. With minAtk 120 and maxAtk 150, the label reads the
        // 20011 text, then 120, the tilde mark and 150.
        EqInfoLabel.text=GFunction.GetCommStr(20011)+GFunction.GetWeaponData(CurrentExchangeData.ExchangeItem.itemPraAy[0]).minAtk.ToString(GConst.STR_FORMAT_QUBIT)+GConst.STR_SEPARATE_MARK_TILDE+
            GFunction.GetWeaponData(CurrentExchangeData.ExchangeItem.itemPraAy[0]).maxAtk.ToString(GConst.STR_FORMAT_QUBIT);
    }
    else if (CurrentExchangeData.ExchangeItem.itemKind==15)
    {
        EqInfoLabel.text=GFunction.GetCommStr(20012)+GFunction.GetArmorData(CurrentExchangeData.ExchangeItem.itemPraAy[0]).maxDef.ToString(GConst.STR_FORMAT_QUBIT);
    }
    #endregion

    #region 需求列表
    for (int idx = 0; idx < NeedObj.Length; idx++)
    {
        // An itemKind above zero marks a used slot. Other slots are hidden so that rows from a
        // previously shown exchange don't linger.
        if (CurrentExchangeData.RequireItemAy[idx].itemKind>0)
        {
            // Colour 13 marks a requirement the player has enough of, and 14 marks one they lack.
            // The list rows in ExchangeItemInfo use colour 0 for "enough" instead.
            string rColor=GFunction.CheckCommItemPossessEnough(CurrentExchangeData.RequireItemAy[idx],1)?GConst.COLOR_AY[13]:GConst.COLOR_AY[14];
            GFunction.SetExchangeItem(NeedObj[idx],CurrentExchangeData.RequireItemAy[idx],rColor);
            // The label reads as the colour, the 81000 text, a slash, then the amount the player
            // holds.
            PossessLabel[idx].text=rColor+GFunction.GetCommStr(81000)+GConst.STR_SEPARATE_MARK_SLASH+GFunction.GetCommItemPossessValue(CurrentExchangeData.RequireItemAy[idx]).ToString(GConst.STR_FORMAT_QUBIT);
            NeedObj[idx].SetActive(true);
        }
        else
        {
            NeedObj[idx].SetActive(false);
        }
    }
    #endregion

    #region 我的次数
    // Only limited exchanges with IDs above 10000 show a counter. With LimitNum 5 and ExchangeNum
    // 2 it shows 3; at zero or below, the number is wrapped in the bracket marks.
    if (CurrentExchangeData.LimitNum>0&&CurrentExchangeData.ExchangeID>10000)
    {
        int surplusNum=CurrentExchangeData.LimitNum-exchangeSave.ExchangeNum;
        string eStr=GFunction.GetCommStr(15034);
        if (surplusNum>0)
        {
            eStr+=surplusNum.ToString(GConst.STR_FORMAT_QUBIT);
        }
        else
        {
            eStr=eStr+GConst.STR_BRACKET_BEGIN+surplusNum.ToString(GConst.STR_FORMAT_QUBIT)+GConst.STR_BRACKET_END;
        }
        NumLabel.text=eStr;
        NumLabel.gameObject.SetActive(true);
    }
    else
    {
        NumLabel.gameObject.SetActive(false);
    }
    #endregion

    // The panel is shown only after every label has been filled.
    Show(true);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void Show( bool isShow)
{
    ExchangeInfoObj.SetActive(isShow);
}
#endregion
}
}
