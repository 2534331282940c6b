/*
 * Builds one row of the exchange list. The constructor caches the row's labels, target slot and
 * six requirement slots, and makes a click on the whole row call B_ExchangeDetail on the UI_Store
 * singleton. SetExchange fills the row from a TExchangeData and its save, places the row by list
 * index and activates it. It also records the saved seconds and the given ticks in the public time
 * fields.
 */
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store>
{
internal class ExchangeItemInfo
{
/// <summary>
/// The first row sits at y 270 and each later row 225 lower.
/// </summary>
private const float INIT_Y=270;
private const float ITEM_GAP=225;
#region privateVar 私有变量
private UILabel NameLabel;
private UILabel NumLabel;
private UILabel[] RequireLabel;
private GameObject[] NeedObj;
#endregion

#region publicVar 公开变量
public bool HasTimeLimit=false;
public uint TimeSecs=0;
public long StartTicks=0;
public UILabel TimeLabel;
public GameObject TargetObj;
public GameObject ExchangeObj;
#endregion

public ExchangeItemInfo(GameObject exchangeObj)
{
    ExchangeObj=exchangeObj;
    NameLabel=ComponentUtil.GetChildComponentByName<UILabel>(ExchangeObj,"Name");
    NumLabel=ComponentUtil.GetChildComponentByName<UILabel>(ExchangeObj,"Num");
    TimeLabel=ComponentUtil.GetChildComponentByName<UILabel>(ExchangeObj,"Time");
    TargetObj=GameObjectUtil.FindChildGameObjectByName(ExchangeObj,"Target");
    // One slot per entry of TExchangeData.RequireItemAy; the label is the number that SetReward fills.
    NeedObj=new GameObject[6];
    RequireLabel=new UILabel[NeedObj.Length];
    for (int idx = 0; idx < NeedObj.Length; idx++)
    {
        NeedObj[idx]=GameObjectUtil.FindChildGameObjectByName(ExchangeObj,"Need"+idx);
        RequireLabel[idx]=ComponentUtil.GetChildComponentByName<UILabel>(NeedObj[idx],X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8290));
    }
    UIEventListener.Get(ExchangeObj).onClick=MonoSingleton<UI_Store>.Inst.B_ExchangeDetail;
}

#region publicFunc 公有方法
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetExchange(TExchangeData exchangeData,long nowTicks,int posIdx)
{
    #region 兑换道具
    GFunction.SetReward(TargetObj,exchangeData.ExchangeItem);
    #endregion

    TExchangeSave exchangeSave=GFunction.GetExchangeSave(exchangeData.ExchangeID);
    // TimeSecs comes from the save and StartTicks from the caller, both captured at the moment the
    // row is filled.
    TimeSecs=exchangeSave.Secs;
    StartTicks=nowTicks;
    // The row's GameObject is renamed to its ExchangeID, so exchange 10023 becomes "10023".
    ExchangeObj.name=exchangeData.ExchangeID.ToString();
    // posIdx 2 gives y = 270 - 2*225 = -180.
    ExchangeObj.transform.localPosition=new Vector3(0,INIT_Y-posIdx*ITEM_GAP,0);

    #region 道具名称
    NameLabel.text= GFunction.GetExchangeItemStr(exchangeData.ExchangeID);
    #endregion

    #region 兑换时限
    // Only a positive OpenYear sets HasTimeLimit; otherwise the time label is blanked.
    if (exchangeData.OpenYear>0)
    {
        HasTimeLimit=true;
    }
    else
    {
        TimeLabel.text=string.Empty;
    }
    #endregion

    #region 可兑换次数
    // This follows the same remaining-count rule as the detail panel: LimitNum minus the saved
    // ExchangeNum, bracketed when zero or below.
    if (exchangeData.LimitNum>0&&exchangeData.ExchangeID>10000)
    {
        int surplusNum= exchangeData.LimitNum-exchangeSave.ExchangeNum;
        string eStr= GFunction.GetCommStr(15034);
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

    #region 需求列表
    for (int idx = 0; idx < NeedObj.Length; idx++)
    {
        // Slots whose itemKind is 0 or less are hidden.
        if (exchangeData.RequireItemAy[idx].itemKind>0)
        {
            GFunction.SetReward(NeedObj[idx],exchangeData.RequireItemAy[idx],false,false,false);
            // Drops the first character of the text SetReward wrote into this label. The next
            // lines rebuild it as the colour, the held amount, a slash and that remainder.
            RequireLabel[idx].text=RequireLabel[idx].text.Substring(1);
            string rColor=GFunction.CheckCommItemPossessEnough(exchangeData.RequireItemAy[idx],1)?GConst.COLOR_AY[0]:GConst.COLOR_AY[14];
            RequireLabel[idx].text=rColor+GFunction.GetCommItemPossessValue(exchangeData.RequireItemAy[idx])+GConst.STR_SEPARATE_MARK_SLASH+RequireLabel[idx].text;
            NeedObj[idx].SetActive(true);
        }
        else
        {
            NeedObj[idx].SetActive(false);
        }
    }
    #endregion

    ExchangeObj.SetActive(true);
}
#endregion
}
}
