/*
 * Turns a reward entry into display text and into the visual state of a reward slot. Each entry is
 * a kind byte plus two integer parameters, with a rarity byte for frames. The TCommItemData
 * overloads unpack itemKind, itemPraAy[0], itemPraAy[1] and itemRarity and forward them.
 * GetRewardName builds a label from that kind, with a count suffix shaped by showKind.
 * SetExchangeItem fills one slot by calling the frame, appearance and name-number setters in turn.
 * All three find their widgets by child name on the same GameObject.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GFunction
{
    /// <summary>
    /// Forwards the unpacked fields to the wider SetReward overload; itemPraAy must hold at least
    /// two entries, index 0 as the first parameter and index 1 as the second.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetReward(UnityEngine.GameObject gObj, TCommItemData rewardItem, bool isShowName = false, bool isStrCatNameNum = false, bool isOnClick = false, bool isOnLongClick = false, bool isShowNumOnSingleItem = false)
    {
        SetReward(gObj, rewardItem.itemKind, rewardItem.itemPraAy[0], rewardItem.itemPraAy[1], rewardItem.itemRarity, isShowName, isStrCatNameNum, isOnClick, isOnLongClick, isShowNumOnSingleItem);
    }

    /// <summary>
    /// Unpacks the item the same way as SetReward; itemRarity is not used for names.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetRewardName(TCommItemData rewardItem, byte showKind = 0)
    {
        return GetRewardName(rewardItem.itemKind, rewardItem.itemPraAy[0], rewardItem.itemPraAy[1], showKind);
    }

    /// <summary>
    /// For most kinds, showKind 1 joins the label and the count with nothing between them, and
    /// other values put " X" before the count. Kinds with no case here, such as Resurrection, get
    /// string.Empty, as do Heraldic and PublicOrder when their parameters match no branch.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetRewardName(byte rewardKind, int rewardPra1, int rewardPra2, byte showKind = 0)
    {
        switch ((ECommItmKind)rewardKind)
        {
            case ECommItmKind.Item:
            case ECommItmKind.CollectItem:
                // The "#,0" format inserts the current culture's group separator, so with comma
                // grouping an item count of 1234567 gives "name X1,234,567".
                if (showKind == 1)
                    return "" + GetItemName(rewardPra1) + "" + rewardPra2.ToString("#,0");
                else
                    return GetItemName(rewardPra1) + " X" + rewardPra2.ToString("#,0");

            case ECommItmKind.RotaryPass:
                if (showKind == 1)
                    return "" + GetCommStr(60100) + "" + rewardPra2.ToString("#,0");
                else
                    return GetCommStr(60100) + " X" + rewardPra2.ToString("#,0");

            // For these four kinds the kind byte itself is used as the common-string id, so
            // rewardPra1 is ignored. showKind 2 uses " +" in place of " X".
            case ECommItmKind.Coin:
            case ECommItmKind.Money:
            case ECommItmKind.FriendPoint:
            case ECommItmKind.SearchPoint:
                if (showKind == 1)
                    return "" + GetCommStr(rewardKind) + "" + rewardPra2.ToString("#,0");
                else if (showKind == 2)
                    return GetCommStr(rewardKind) + " +" + rewardPra2.ToString("#,0");
                else
                    return GetCommStr(rewardKind) + " X" + rewardPra2.ToString("#,0");

            // showKind 1 always returns text. Otherwise text is produced only when rewardPra1 is
            // 1, and any other value breaks out to the empty-string return.
            case ECommItmKind.Heraldic:
                if (showKind == 1)
                    return "" + GetCommStr(60058) + "" + rewardPra2.ToString("#,0");
                else if (rewardPra1 == 1)
                    return GetCommStr(60058) + " X" + rewardPra2.ToString("#,0");
                break;

            // rewardPra1 picks one of two labels: 0 selects one, and every non-zero value selects
            // the other.
            case ECommItmKind.BasicRes:
                if (showKind == 1)
                {
                    if (rewardPra1 == 0)
                        return "" + GetCommStr(4) + "" + rewardPra2.ToString("#,0");
                    else
                        return "" + GetCommStr(5) + "" + rewardPra2.ToString("#,0");
                }
                if (rewardPra1 == 0)
                    return GetCommStr(4) + " X" + rewardPra2.ToString("#,0");
                else
                    return GetCommStr(5) + " X" + rewardPra2.ToString("#,0");

            // The label id is offset from 51000 by the first parameter, so rewardPra1 = 7 reads
            // common string 51007.
            case ECommItmKind.EventPoint:
                if (showKind == 1)
                    return "" + GetCommStr(51000 + rewardPra1) + "" + rewardPra2.ToString("#,0");
                else
                    return GetCommStr(51000 + rewardPra1) + " X" + rewardPra2.ToString("#,0");

            // rewardPra1 is cast to ushort as the character id, and the count is never shown.
            // showKind 1 gives name then rarity, and showKind 2 gives rarity, profession and name.
            // Every other value gives the bare name.
            case ECommItmKind.Character:
                switch (showKind)
                {
                    case 1:
                        return string.Concat("", GetCharName((ushort)rewardPra1, false), "", GetCommStr(60113), GetBattleCharData((ushort)rewardPra1).rareVal.ToString());
                    case 2:
                        {
                            TBattleCharData charData = GetBattleCharData((ushort)rewardPra1);
                            return GetCommStr(60113) + charData.rareVal.ToString() + GetCharacterProfessionStr((byte)charData.occuType) + "" + GetCharName((ushort)rewardPra1, false);
                        }
                    default:
                        return GetCharName((ushort)rewardPra1, false);
                }

            // Follows the Character layout, with the weapon's WeaponKind_L string in place of the
            // profession text.
            case ECommItmKind.Weapon:
                switch (showKind)
                {
                    case 1:
                        return string.Concat("", GetWeaponName(rewardPra1), "", GetCommStr(60113), GetWeaponData(rewardPra1).rareVal.ToString());
                    case 2:
                        {
                            TWeapon climax = GetWeaponData(rewardPra1);
                            return GetCommStr(60113) + climax.rareVal.ToString() + GetWeaponKindString_L(climax.WeaponKind_L) + "" + GetWeaponName(rewardPra1);
                        }
                    default:
                        return GetWeaponName(rewardPra1);
                }

            // The gacha string for rewardPra1 is followed by a fixed common-string suffix and then
            // the count.
            case ECommItmKind.GachaTicket:
                if (showKind == 1)
                    return "" + GetGachaStr(rewardPra1) + GetCommStr(15004) + "" + rewardPra2.ToString("#,0");
                else
                    return GetGachaStr(rewardPra1) + GetCommStr(15004) + " X" + rewardPra2.ToString("#,0");

            // Common string 15011 is a format template, and the gacha string for rewardPra1 is
            // passed as its argument.
            case ECommItmKind.PrivateNormalOrder:
                if (showKind == 1)
                    return "" + string.Format(GetCommStr(15011), GetGachaStr(rewardPra1)) + "" + rewardPra2.ToString("#,0");
                else
                    return string.Format(GetCommStr(15011), GetGachaStr(rewardPra1)) + " X" + rewardPra2.ToString("#,0");

            // Uses the same two templates as the private orders but with an empty argument.
            // rewardPra1 1 selects the first and 2 the second, and any other value reaches the
            // break and returns empty.
            case ECommItmKind.PublicOrder:
                if (showKind == 1)
                {
                    if (rewardPra1 == 1)
                        return "" + string.Format(GetCommStr(15011), string.Empty) + "" + rewardPra2.ToString("#,0");
                    else if (rewardPra1 == 2)
                        return "" + string.Format(GetCommStr(15012), string.Empty) + "" + rewardPra2.ToString("#,0");
                }
                else
                {
                    if (rewardPra1 == 1)
                        return string.Format(GetCommStr(15011), string.Empty) + " X" + rewardPra2.ToString("#,0");
                    else if (rewardPra1 == 2)
                        return string.Format(GetCommStr(15012), string.Empty) + " X" + rewardPra2.ToString("#,0");
                }
                break;

            case ECommItmKind.PrivateRareOrder:
                if (showKind == 1)
                    return "" + string.Format(GetCommStr(15012), GetGachaStr(rewardPra1)) + "" + rewardPra2.ToString("#,0");
                else
                    return string.Format(GetCommStr(15012), GetGachaStr(rewardPra1)) + " X" + rewardPra2.ToString("#,0");

            // Armor has no count and no showKind 2 variant, so 2 gives the plain name.
            case ECommItmKind.Armor:
                if (showKind == 1)
                    return string.Concat("", GetArmorName(rewardPra1), "", GetCommStr(60113), GetArmorData(rewardPra1).rareVal.ToString());
                else
                    return GetArmorName(rewardPra1);

            // The string id is the kind byte shifted by rewardPra1 - 1. A value of 1 reads the id
            // equal to rewardKind, and a value of 3 reads rewardKind + 2.
            case ECommItmKind.EnergyCharge:
                if (showKind == 1)
                    return "" + GetCommStr(rewardKind + rewardPra1 - 1) + "" + rewardPra2.ToString("#,0");
                else
                    return GetCommStr(rewardKind + rewardPra1 - 1) + " X" + rewardPra2.ToString("#,0");

            // rewardPra1 is cast to ushort, so ids above 65535 wrap before the lookup.
            case ECommItmKind.GachaItem:
                if (showKind == 1)
                    return "" + GetLuckyBagTitleStr((ushort)rewardPra1) + "" + rewardPra2.ToString("#,0");
                else
                    return GetLuckyBagTitleStr((ushort)rewardPra1) + " X" + rewardPra2.ToString("#,0");
        }
        return string.Empty;
    }

    /// <summary>
    /// Sets the frame, then the picture, then the name and count on the same object. colorSymbol
    /// and isSeprate are passed only to SetRewardNameNum.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetExchangeItem(UnityEngine.GameObject gObj, TCommItemData rewardItem, string colorSymbol = "", bool isSeprate = false, bool isOnClick = false)
    {
        SetRewardFrame(gObj, rewardItem.itemKind, rewardItem.itemRarity, rewardItem.itemPraAy[0]);
        SetRewardAppearance(gObj, rewardItem.itemKind, rewardItem.itemRarity, rewardItem.itemPraAy[0], rewardItem.itemPraAy[1], isOnClick);
        SetRewardNameNum(gObj, rewardItem.itemKind, rewardItem.itemRarity, rewardItem.itemPraAy[0], rewardItem.itemPraAy[1], isSeprate, isOnClick, colorSymbol);
    }

    /// <summary>
    /// Does nothing unless a UISprite child named "Rare" exists.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetRewardFrame(UnityEngine.GameObject gObj, byte rewardKind, byte rarityVal, int rewardPra1)
    {
        UISprite rewardKindFrame = ComponentUtil.GetChildComponentByName<UISprite>(gObj, "Rare");
        if (!rewardKindFrame)
            return;
        // The rarity-based frame is the default. Characters, items, armor and weapons replace it
        // with a lookup by their own id, so rarityVal has no effect for those kinds.
        string frameName = GetRarityFrame(rewardKind, rarityVal, (int)rarityVal);
        switch ((ECommItmKind)rewardKind)
        {
            case ECommItmKind.Character:
                frameName = GetCharacterRarityPic((ushort)rewardPra1);
                break;
            case ECommItmKind.Item:
                frameName = GetItemRarityPic(rewardPra1);
                break;
            case ECommItmKind.Armor:
                frameName = GetArmorRarityPic(rewardPra1);
                break;
            case ECommItmKind.Weapon:
                frameName = GetWeaponRarityPic(rewardPra1);
                break;
        }

        rewardKindFrame.spriteName = frameName;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetRewardAppearance(UnityEngine.GameObject gObj, byte rewardKind, byte rarityVal, int rewardPra1, int rewardPra2, bool isOnClick)
    {
        // A missing child comes back empty and is passed to SetGobjActive as is; tSprite is
        // checked before use.
        GameObject gRare = GameObjectUtil.FindChildGameObjectByName(gObj, "Rare");
        UISprite petRare = ComponentUtil.GetChildComponentByName<UISprite>(gObj, "PetRare");
        GameObject gTexture = GameObjectUtil.FindChildGameObjectByName(gObj, "RewardTexture");
        UITexture tTexture = ComponentUtil.GetChildComponentByName<UITexture>(gObj, "RewardTex");
        UISprite tSprite = ComponentUtil.GetChildComponentByName<UISprite>(gObj, "RewardPic");
        // Hides both picture holders first so a reused slot never shows the previous reward. Kinds
        // without a case below leave both hidden.
        GameObjectUtil.SetGobjActive(gTexture, false);
        GameObjectUtil.SetGobjActive(gRare, false);
        // The sprite name is always taken from the profession picture for rewardPra1, but the
        // sprite is shown only when rewardKind equals 5.
        if (tSprite)
        {
            tSprite.spriteName = GetCharacterProfessionPic((ushort)rewardPra1);
            tSprite.gameObject.SetActive(rewardKind == 5);
        }
        switch ((ECommItmKind)rewardKind)
        {
            case ECommItmKind.Character:
            case ECommItmKind.Item:
            case ECommItmKind.Weapon:
            case ECommItmKind.Armor:
                // The handler is set only when requested and the slot has a BoxCollider. Assigning
                // onClick replaces any earlier handler, and the closure keeps this call's kind and
                // id for the detail view.
                if (isOnClick && gObj.GetComponent<BoxCollider>())
                {
                    UIEventListener.Get(gObj).onClick = delegate (GameObject go)
                    {
                        MonoSingleton<AudioSys>.Inst.PlaySound(51000);
                        OpenRewardDetail(rewardKind, rewardPra1, 0);
                    };
                }
                // The kind is passed along with the ushort id, so one texture call serves all four
                // kinds.
                GTextureSys.SetHeadTEx(tTexture, (ushort)rewardPra1, rewardKind);
                GameObjectUtil.SetGobjActive(gTexture, true);
                break;
            case ECommItmKind.Coin:
            case ECommItmKind.Money:
            case ECommItmKind.BasicRes:
            case ECommItmKind.GachaItem:
            case ECommItmKind.GachaTicket:
            case ECommItmKind.EnergyCharge:
            case ECommItmKind.PublicOrder:
            case ECommItmKind.PrivateRareOrder:
            case ECommItmKind.PrivateNormalOrder:
            case ECommItmKind.Heraldic:
            case ECommItmKind.FriendPoint:
            case ECommItmKind.SearchPoint:
            case ECommItmKind.Resurrection:
                // These kinds use the "PetRare" sprite chosen by kind and id and show the "Rare"
                // object instead of the texture.
                petRare.spriteName = GetRewardPicName(rewardKind, rewardPra1, false);
                GameObjectUtil.SetGobjActive(gRare, true);
                break;
        }
    }
}
