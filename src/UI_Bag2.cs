/*
 * Holds the state of a singleton inventory screen that shows four kinds of entries: characters,
 * weapons, armor and other items. Static fields keep sort keys, filters, scroll offsets and the
 * last picked entries on the type, so they outlive any single instance of the screen. Instance
 * fields hold one list per kind, a texture cache per kind, the current mode and selection, and
 * references to the panel's widgets. The nested types name the screen's modes, the slot layout,
 * the tab numbers and the widgets of one grid slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
/// <summary>
/// Runs once, before the type is first used, so Get_SelectIndexS is never null even before an
/// instance exists; the static filter lists have no initializer and stay null until something
/// assigns them.
/// </summary>
static UI_Bag2()
{
Get_SelectIndexS = new System.Collections.Generic.List<int>();
}
public const float m4In_High = 155;
public const float m4In_Weigh = 155;
/// <summary>
/// Declared as float like the two slot sizes, so arithmetic mixing rows with sizes needs no casts.
/// </summary>
public const float m4In_Rows = 6;
public const float C_DragBoxSizeY = 750f;
const int SellMaxCount = 99;
const int NAME_LENGTH = 4;
/// <summary>
/// A ushort so it can be compared directly with entries of the ushort filter lists.
/// </summary>
private const ushort FilterAll = 99;
private const int DetailsLenth = 10;
/// <summary>
/// Copies of the last picked entry of each kind; being static, they are shared by every instance of
/// the screen.
/// </summary>
public static TCharacterData Get_SaveCharData;
public static TWeaponData Get_SaveWeaponData;
public static TArmorData Get_SaveArmorData;
public static TItemData Get_SaveOtherData;
public static TBattleItemData Get_BattleItem;
public static List<int> Get_SelectIndexS;
/// <summary>
/// Single picked slot; starts at 0, the first entry.
/// </summary>
public static int Get_SelectIndex = 0;
public static int EqSelWpIdx, EqSelArIdx;
/// <summary>
/// Sort key per tab; static, so a chosen sort survives closing and reopening the screen.
/// </summary>
public static ushort Static_CharacterSort = 0, Static_EuiptWeaponSort = 0, Static_EuiptDefSort = 0, Static_OtherSort = 0;
public static List<ushort> Static_ChararcterFilter, Static_EquipWeaponFilter, Static_EquipDefFilter, Static_OtherFilter;
/// <summary>
/// Saved scroll position per tab, starting at 0 so a first opening shows the top of the list.
/// </summary>
public static float Static_PanelMoveSeat_Character = 0, Static_PanelMoveSeat_Weapon = 0, Static_PanelMoveSeat_Armor = 0, Static_PanelMoveSeat_Other = 0;
static int Static_OpenCount_Character = 0;
public static uint Static_Infimary_CostMoney = 0;
/// <summary>
/// Four positions, one per tab constant in ConstTopPage; x steps by -510 each time (205, -315,
/// -825, -1335) while y stays at 86.
/// </summary>
readonly Vector3[] PagePos = new Vector3[] { new Vector3(205, 86, 0), new Vector3(-315, 86, 0), new Vector3(-825, 86, 0), new Vector3(-1335, 86, 0) };
E_BagKind mBagKind = E_BagKind.Character;
BoxSortKind mBoxSortKind = new BoxSortKind();
/// <summary>
/// Starts in Normal, the plain browsing mode.
/// </summary>
E_BagState mBagState = E_BagState.Normal;
ESortPage mBagSortPage = ESortPage.CharacterSort;
ushort mCardSort = 0;
bool mCardSort_HS = false;
/// <summary>
/// Four modes in which filtering is not offered.
/// </summary>
List<E_BagState> NoFilterBagState = new List<E_BagState> { E_BagState.Tip, E_BagState.SetEquipment, E_BagState.SpeedWear, E_BagState.ItemQuantity };
List<ushort> mCardFilter = new List<ushort>();
/// <summary>
/// One filter list per group, unlike the flat mCardFilter above.
/// </summary>
List<List<ushort>> mCardFilter_new = new List<List<ushort>>();
List<TCharacterData> mCharacterBag = new List<TCharacterData>();
List<TWeaponData> mEquipWeaponBag = new List<TWeaponData>();
List<TArmorData> mEquipDefBag = new List<TArmorData>();
List<TItemData> mOtherBag = new List<TItemData>();
List<int> mSelectIndex = new List<int>();
List<int> mBattleMember;
List<int> mBattleMemberAll;
List<int> mExploreBattleMemberAll;
Dictionary<int, int> mSelectIndex_Count = new Dictionary<int, int>();
Action mSetEquipmentFunction = null;
ushort mItemQuantity_Count = 0;
TItemData mItemQuantity_SelectItem = default(TItemData);
byte mItemQuantity_NowKind = 0;
bool mCheckSavePage = false;
bool mChkFriendSkillEff = false;
bool mChkLeaderSkillEff = false;
bool mIsChkFrontRow = false;
#region
/// <summary>
/// Texture caches, one per kind, keyed by a ushort id so each texture is loaded once per instance.
/// </summary>
Dictionary<ushort, Texture2D> mDic_CharTexture2D_Save = new Dictionary<ushort, Texture2D>();
Dictionary<ushort, Texture2D> mDic_WeaponTexture2D_Save = new Dictionary<ushort, Texture2D>();
Dictionary<ushort, Texture2D> mDic_EquipmentTexture2D_Save = new Dictionary<ushort, Texture2D>();
Dictionary<ushort, Texture2D> mDic_ItemTexture2D_Save = new Dictionary<ushort, Texture2D>();
#endregion
#region
TCharacterData mPort_Character = default(TCharacterData);
TWeaponData mPort_Weapon = default(TWeaponData);
TArmorData mPort_Armor = default(TArmorData);
byte mPort_ArmorKind;
#endregion
TBattleTeam mBattleSettingTeam = default(TBattleTeam);
/// <summary>
/// Not allocated at declaration, so it is null until assigned.
/// </summary>
TBattleItemData[] mBattleItem;
byte mChooseMember = 0;
ushort mOutTaskIndex = 0;
#region
GameObject InfoS;
GameObject DragBox_DragObject;
GameObject DragBox_ObjectBoxSeat;
List<GameObject> mBoxObject = new List<GameObject>();
/// <summary>
/// Parallel to mBoxObject: the widgets of a slot are stored next to its root object, so they are
/// not looked up again.
/// </summary>
List<UI_Bag2.BoxUI> mBoxUIObejct = new List<UI_Bag2.BoxUI>();
GameObject m4In_PrefabBox;
GameObject PreFabObject;
#endregion
GameObject TopPageS;
GameObject TopPageS_Change;
#region
GameObject Info_SF_Character;
GameObject Info_SF_Weapon;
GameObject Info_SF_Armor;
GameObject Info_SF_Other;
GameObject Info_SF_Scratch;
List<ushort> Scratch_FilterKind = new List<ushort>();
#endregion
#region
GameObject Info_Details;
GameObject Details_ClonePrefab;
#endregion
GameObject Info_SetEquipmentFrame;
GameObject Info_ItemQuantity;
GameObject ItemQuantity_CharacterFrame;
UILabel ItemQuantity_Count_Lable;
#region
GameObject Info_SpeedWear;
GameObject SpeedWear_EquipBox;
List<GameObject> SpeedWear_EquipFrame;
GameObject SpeedWear_OkButton;
GameObject FilterSortButton;
#endregion
GameObject Info_TipFrame;
GameObject Info_SelectCount;
UILabel mSelectCount_NowCount;
GameObject mSelectCount_OkButton;
GameObject Info_SellObjectA;
GameObject SellObjectA_YesButton;
public List<UILabel> SellObjectA_MoneyS;
public UILabel SellObjectA_SelectCountLabel;
GameObject Info_SellObjectB;
List<GameObject> SellObjectB_MemberS;
List<UILabel> SellObjectB_MoneyS;
GameObject SellObjectB_NoButton;
GameObject SellObjectB_OkButton;
UILabel SellObjectB_CharWearText;
UILabel SellObjectB_3StartUpText;
/// <summary>
/// What the bag is open for; decides which entries can be picked and what a pick does.
/// </summary>
public enum E_BagState
{
/// <summary>
/// First member, so value 0 and the default of any E_BagState field.
/// </summary>
Normal,
Sell,
SpeedWear,
WAO_BattleChoose,
Strengthen1,
Strengthen2,
EqEnhance,
EqReform,
WpReorder,
WpRecast,
WpForging,
WpSwap,
WpReinforce,
Infirmary,
Evolution,
CharBattleSetting,
CharExploreBattleSetting,
Morale,
Tip,
SwapSkill,
SetEquipment,
ResetChar,
ItemQuantity,
ChooseCharacter,
ChooseCharacterChoose,
ChooseCharCommon,
CharSpecialState,
ChangeChar,
ChangeCP
}
/// <summary>
/// Slot layout of the list; Number is the four-column grid.
/// </summary>
enum BoxSortKind
{
/// <summary>
/// The only member, so it has value 0; that is why new BoxSortKind() in mBoxSortKind yields Number.
/// </summary>
Number
}
/// <summary>
/// Tab numbers of the top page row: child "Item" + number under TopPageS; 0 means no tab.
/// </summary>
static class ConstTopPage
{
/// <summary>
/// Tabs are numbered from 1 because 0 means no tab.
/// </summary>
public const byte CharacterBag = 1;
public const byte EquipmentBag_Atk = 2;
public const byte EquipmentBag_Def = 3;
public const byte OtherItemBag = 4;
}
/// <summary>
/// The child widgets of one grid slot, looked up once when the slot is created.
/// </summary>
struct BoxUI
{
public GameObject rootObject;
public UISprite rarFrame;
public UILabel sortText;
public UISprite lockSprite;
public UISprite jobSprite;
public UITexture mainCharTexture;
public GameObject countObject;
public UILabel countText;
public GameObject stateBarObject;
public UILabel stateBarLab;
public UISprite maskSprite;
public UILabel maskLab;
public UISprite selectSprite;
public GameObject specialRootObject;
public UISprite specialSpriteObject;
public UILabel specialTextObject;
public UISprite mLiftingIcon;
}
}
