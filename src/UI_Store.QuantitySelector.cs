/*
 * Holds the quantity picker for an exchange. The constructor caches its labels, currency sprite,
 * target and price roots, and binds the add, reduce and close buttons to UI_Store singleton
 * handlers. SetItemQuantity copies the exchange item and ID into the selector and binds the
 * confirm button to B_DoExchange. It then hides the price root, resets the count to 1 in exchange
 * mode, updates the count label and shows itself. Each property and its matching Get method return
 * the same field.
 */
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store>
{
internal partial class QuantitySelector
{
private const int MAX_COUNT = 20;
/// <summary>
/// These are composite format strings: {0} takes the text, which ends up wrapped in NGUI colour
/// tags.
/// </summary>
private const string ENOUGH_COLOR = "[D2FEFE]{0}[-]";
private const string LACK_COLOR = "[FF5858]{0}[-]";
#region privateVar 私有变量
private bool IsExchange = false;
/// <summary>
/// Count is byte-sized, so it stays within 0..255.
/// </summary>
private byte Count;
private ushort DataID = 0;
private UILabel NameLabel;
private UILabel CountLabel;
private UILabel PriceLabel;
private UISprite CurrencySprite;
private GameObject TargetObj;
private GameObject PriceObj;
private GameObject AddButtonObj;
private GameObject ReduceButtonObj;
private GameObject ItemQuantityObj;
private TCommItemData CommItemData;
#endregion

#region get;set;
public byte count
{//获取数值
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get{
        return Count;
    }
}
public ushort commDataID
{//获取数值
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get{
        return DataID;
    }
}
public TCommItemData commItemData
{//获取数值
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get{
        return CommItemData;
    }
}
public byte GetCount() { return Count; }
public ushort GetCommDataID() { return DataID; }
public TCommItemData GetCommItemData() { return CommItemData; }
#endregion

public QuantitySelector(GameObject itemQuantityObj)
{
    ItemQuantityObj=itemQuantityObj;
    NameLabel=ComponentUtil.GetChildComponentByName<UILabel>(ItemQuantityObj,"Name");
    CountLabel=ComponentUtil.GetChildComponentByName<UILabel>(ItemQuantityObj,"Count");
    PriceLabel=ComponentUtil.GetChildComponentByName<UILabel>(ItemQuantityObj,"Price");
    CurrencySprite=ComponentUtil.GetChildComponentByName<UISprite>(ItemQuantityObj,"Currency");
    TargetObj=GameObjectUtil.FindChildGameObjectByName(ItemQuantityObj,"Target");
    PriceObj=GameObjectUtil.FindChildGameObjectByName(ItemQuantityObj,"PriceRoot");
    AddButtonObj=GameObjectUtil.FindChildGameObjectByName(ItemQuantityObj,"AddBtn");
    ReduceButtonObj=GameObjectUtil.FindChildGameObjectByName(ItemQuantityObj,"ReduceBtn");
    // The handlers come from MonoSingleton<UI_Store>.Inst, so the store singleton must exist when
    // the selector is constructed.
    UIEventListener.Get(AddButtonObj).onClick=MonoSingleton<UI_Store>.Inst.B_AddQuantity;
    UIEventListener.Get(ReduceButtonObj).onClick=MonoSingleton<UI_Store>.Inst.B_ReduceQuantity;
    UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(ItemQuantityObj,"CloseBtn")).onClick=MonoSingleton<UI_Store>.Inst.B_CloseItemQuantity;
}

#region publicFunc 公有方法
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetItemQuantity(TExchangeData exchangeData)
{
    #region 道具信息
    CommItemData=exchangeData.ExchangeItem;
    GFunction.SetReward(TargetObj,CommItemData,false,false,true);
    // DataID and CommItemData are exposed through the getters, so they hold the last exchange
    // passed in until the next call.
    DataID=exchangeData.ExchangeID;
    NameLabel.text=GFunction.GetExchangeItemStr(DataID);
    #endregion

    #region 兑换按钮
    // Plain assignment replaces any earlier onClick delegate, so reopening the selector keeps a
    // single B_DoExchange binding.
    UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(ItemQuantityObj, GConst.GODEX_SCROLL_VONE_ADD_SUB_V)).onClick=MonoSingleton<UI_Store>.Inst.B_DoExchange;
    GameObjectUtil.SetGobjActive(PriceObj,false);
    #endregion

    #region 消耗数量
    // Count and IsExchange are both set before UpdateCountLabel runs, and each opening starts from
    // one unit.
    Count=1;
    IsExchange=true;
    UpdateCountLabel();
    #endregion

    Show(true);
}
#endregion
}
}
