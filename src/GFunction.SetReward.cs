/*
 * Fills one reward cell's UI with an icon, rarity frame, amount text and an optional name, and can
 * attach tap and long press handlers. SetReward finds the cell's child widgets by name, resets
 * them, and then switches on the reward kind. Most kinds show a sprite icon, while Item,
 * CollectItem, Character, Weapon and Armor show a head texture instead. Each call builds a new
 * RewardCell that holds the reward's values, so handlers attached to this cell call
 * OpenRewardDetail with the values from this call.
 */
using UnityEngine;
using X4vckRISblwYfhcLu1;
using System.Runtime.CompilerServices;

public partial class GFunction
{
	/// <summary>
	/// The reward of one cell, kept for its tap and long press handlers, which open its detail.
	/// </summary>
	private sealed class RewardCell
	{
		/// <summary>
		/// Holds the ECommItmKind value as a byte; SetReward casts it back to pick its switch case.
		/// </summary>
		public byte rewardKind;
		/// <summary>
		/// Identifies the reward's entry. It is used as the item, character, weapon or armor id,
		/// the gacha id, or a variant selector, depending on the kind.
		/// </summary>
		public int rewardPra1;
		/// <summary>
		/// The amount of the reward, shown in the number label and, if requested, appended to the
		/// name.
		/// </summary>
		public int rewardPra2;
		public byte rarityVal;

		/// <summary>
		/// Every handler ignores the clicked object and opens the same detail from the stored
		/// values. Separate names exist only so each kind's case can bind its own pair.
		/// </summary>
		public void OnCharacterClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
		public void OnCharacterLongClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
		public void OnItemClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
		public void OnItemLongClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
		public void OnGachaItemClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
		public void OnGachaItemLongClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
		public void OnWeaponClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
		public void OnWeaponLongClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
		public void OnArmorClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
		public void OnArmorLongClick(GameObject go) { OpenRewardDetail(rewardKind, rewardPra1, rewardPra2, rarityVal); }
	}

	/// <summary>
	/// Sets up gObj to show one reward. The optional flags control whether the name is shown,
	/// whether the amount is appended to the name, whether tap and long press handlers are
	/// attached, and whether single-unit kinds show count text. rarityVal defaults to 1 and is used
	/// only for the default rarity frame and the detail handlers.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetReward(GameObject gObj, byte rewardKind, int rewardPra1, int rewardPra2, byte rarityVal = 1, bool isShowName = false, bool isStrCatNameNum = false, bool isOnClick = false, bool isOnLongClick = false, bool isShowNumOnSingleItem = false)
	{
		// A new cell on every call keeps this object's handlers bound to this call's values, even
		// when other cells are set up later.
		RewardCell reward = new RewardCell();
		reward.rewardKind = rewardKind;
		reward.rewardPra1 = rewardPra1;
		reward.rewardPra2 = rewardPra2;
		reward.rarityVal = rarityVal;
		// Child widgets are looked up by name under gObj, and most of them are null-checked before
		// use below.
		GameObject spriteObj = GameObjectUtil.FindChildGameObjectByName(gObj, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8200));
		UISprite frameSprite = ComponentUtil.GetChildComponentByName<UISprite>(gObj, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8220));
		GameObject textureObj = GameObjectUtil.FindChildGameObjectByName(gObj, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8240));
		UITexture headTexture = ComponentUtil.GetChildComponentByName<UITexture>(gObj, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8256));
		UISprite professionSprite = ComponentUtil.GetChildComponentByName<UISprite>(gObj, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8272));
		UILabel numLabel = ComponentUtil.GetChildComponentByName<UILabel>(gObj, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8290));
		UILabel nameLabel = ComponentUtil.GetChildComponentByName<UILabel>(gObj, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8304));
		UISprite raritySprite = ComponentUtil.GetChildComponentByName<UISprite>(gObj, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8320));
		// The sprite name is computed once up front. Only the kinds that show the sprite icon read
		// it.
		string spriteName = GetRewardPicName(reward.rewardKind, reward.rewardPra1, false);
		// This runs before any case attaches handlers, so only the handlers for this call's reward
		// are added afterwards.
		UIEventListener.Clear(gObj);
		// Applies a generic rarity frame first. Item, Character, Weapon and Armor then overwrite
		// it with their own rarity picture.
		if (raritySprite != null)
		{
			raritySprite.spriteName = GetRarityFrame(reward.rewardKind, reward.rarityVal, reward.rewardPra1);
		}
		// Both icon objects start hidden, and each displayed kind turns exactly one of them back
		// on. Kinds with no case body therefore show no icon.
		GameObjectUtil.SetGobjActive(textureObj, false);
		GameObjectUtil.SetGobjActive(spriteObj, false);
		// Labels are blanked so any kind that does not write a label leaves it empty rather than
		// showing a previous reward's text.
		if (nameLabel != null)
		{
			nameLabel.text = string.Empty;
		}
		if (numLabel != null)
		{
			numLabel.text = string.Empty;
		}
		// Dropping the reference after blanking keeps the name empty. Every later name write is
		// guarded by a null check, so none of the cases fill it in.
		if (!isShowName)
		{
			nameLabel = null;
		}
		// Counter-like kinds share one body, and the name text is looked up directly by the kind
		// value.
		ECommItmKind eCommItmKind = (ECommItmKind)reward.rewardKind;
		switch (eCommItmKind)
		{
		case ECommItmKind.Money:
		case ECommItmKind.Coin:
		case ECommItmKind.FriendPoint:
		case ECommItmKind.SearchPoint:
		case ECommItmKind.Resurrection:
		case ECommItmKind.LuckyChar:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			if (frameSprite != null)
			{
				frameSprite.spriteName = spriteName;
			}
			if (numLabel != null)
			{
				// The amount is shown as a fixed prefix followed by rewardPra2, formatted with a
				// fixed format string. The same pattern is repeated in every counted kind.
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				nameLabel.text = GetCommStr(reward.rewardKind);
				// With isStrCatNameNum, the name becomes the name, a fixed separator and the same
				// formatted amount.
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		case ECommItmKind.EnergyCharge:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			frameSprite.spriteName = spriteName;
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				// The text key is shifted by rewardPra1. For example, rewardPra1 = 1 gives the key
				// equal to the kind value itself, and rewardPra1 = 3 gives the kind value plus 2.
				nameLabel.text = GetCommStr(reward.rewardKind + reward.rewardPra1 - 1);
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		case ECommItmKind.RotaryPass:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			frameSprite.spriteName = spriteName;
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				nameLabel.text = GetCommStr(60100);
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		case ECommItmKind.PublicOrder:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			if (frameSprite != null)
			{
				frameSprite.spriteName = spriteName;
			}
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				// Only rewardPra1 values 1 and 2 pick a text, with an empty placeholder argument.
				// Any other value leaves the name blank, or just the separator and amount when
				// isStrCatNameNum is set.
				if (reward.rewardPra1 == 1)
				{
					nameLabel.text = string.Format(GetCommStr(15011), string.Empty);
				}
				else if (reward.rewardPra1 == 2)
				{
					nameLabel.text = string.Format(GetCommStr(15012), string.Empty);
				}
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		case ECommItmKind.PrivateNormalOrder:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			if (frameSprite != null)
			{
				frameSprite.spriteName = spriteName;
			}
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				// The private order texts fill their placeholder with the gacha text for
				// rewardPra1.
				nameLabel.text = string.Format(GetCommStr(15011), GetGachaStr(reward.rewardPra1));
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		case ECommItmKind.PrivateRareOrder:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			if (frameSprite != null)
			{
				frameSprite.spriteName = spriteName;
			}
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				nameLabel.text = string.Format(GetCommStr(15012), GetGachaStr(reward.rewardPra1));
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		case ECommItmKind.Heraldic:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			if (frameSprite != null)
			{
				frameSprite.spriteName = spriteName;
			}
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				// The name comes from the exchange lookup for rewardPra1.
				nameLabel.text = GetExchangeName(reward.rewardPra1);
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		// Texture kinds show the head texture for the id rewardPra1. They also hide the profession
		// sprite, which only Character shows.
		case ECommItmKind.Item:
		case ECommItmKind.CollectItem:
			GameObjectUtil.SetGobjActive(textureObj, true);
			GTextureSys.SetItemHeadTexEX(headTexture, (ushort)reward.rewardPra1);
			if (raritySprite != null)
			{
				raritySprite.spriteName = GetItemRarityPic(reward.rewardPra1);
			}
			if (professionSprite != null)
			{
				GameObjectUtil.SetGobjActive(professionSprite.gameObject, false);
			}
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				nameLabel.text = GetItemName(reward.rewardPra1);
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			// Handlers are attached only when requested and when gObj has a BoxCollider. Without a
			// collider the cell stays unclickable and no listener component is fetched.
			if (isOnClick && gObj.GetComponent<BoxCollider>() != null)
			{
				UIEventListener.Get(gObj).onClick = reward.OnItemClick;
			}
			if (isOnLongClick && gObj.GetComponent<BoxCollider>() != null)
			{
				G_EventLongClick.Get(gObj).onLongClick = reward.OnItemLongClick;
			}
			break;
		// Character shows a profession sprite and sets no amount from rewardPra2, because the
		// number label stays blank unless isShowNumOnSingleItem is set.
		case ECommItmKind.Character:
			GameObjectUtil.SetGobjActive(textureObj, true);
			GTextureSys.SetCharHeadTexEX(headTexture, (ushort)reward.rewardPra1);
			if (raritySprite != null)
			{
				raritySprite.spriteName = GetCharacterRarityPic((ushort)reward.rewardPra1);
			}
			if (professionSprite != null)
			{
				professionSprite.spriteName = GetCharacterProfessionPic((ushort)reward.rewardPra1);
				GameObjectUtil.SetGobjActive(professionSprite.gameObject, true);
			}
			if (nameLabel != null)
			{
				nameLabel.text = GetCharName((ushort)reward.rewardPra1, false);
			}
			if (isOnClick && gObj.GetComponent<BoxCollider>() != null)
			{
				UIEventListener.Get(gObj).onClick = reward.OnCharacterClick;
			}
			if (isOnLongClick && gObj.GetComponent<BoxCollider>() != null)
			{
				G_EventLongClick.Get(gObj).onLongClick = reward.OnCharacterLongClick;
			}
			// For single-unit kinds, this flag replaces the blank number label with fixed text
			// instead of a count.
			if (numLabel != null && isShowNumOnSingleItem)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8364);
			}
			break;
		case ECommItmKind.GachaTicket:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			if (frameSprite != null)
			{
				frameSprite.spriteName = spriteName;
			}
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				// The name is the gacha text for rewardPra1 followed by a fixed suffix text.
				nameLabel.text = GetGachaStr(reward.rewardPra1) + GetCommStr(15004);
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		// Weapon follows the Character layout, but hides the profession sprite and uses weapon
		// rarity, name and texture lookups.
		case ECommItmKind.Weapon:
			GameObjectUtil.SetGobjActive(textureObj, true);
			GTextureSys.SetWeaponHeadTexEX(headTexture, (ushort)reward.rewardPra1);
			if (raritySprite != null)
			{
				raritySprite.spriteName = GetWeaponRarityPic(reward.rewardPra1);
			}
			if (professionSprite != null)
			{
				GameObjectUtil.SetGobjActive(professionSprite.gameObject, false);
			}
			if (nameLabel != null)
			{
				nameLabel.text = GetWeaponName(reward.rewardPra1);
			}
			if (isOnClick && gObj.GetComponent<BoxCollider>() != null)
			{
				UIEventListener.Get(gObj).onClick = reward.OnWeaponClick;
			}
			if (isOnLongClick && gObj.GetComponent<BoxCollider>() != null)
			{
				G_EventLongClick.Get(gObj).onLongClick = reward.OnWeaponLongClick;
			}
			if (numLabel != null && isShowNumOnSingleItem)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8364);
			}
			break;
		// Armor mirrors Weapon, using armor lookups.
		case ECommItmKind.Armor:
			GameObjectUtil.SetGobjActive(textureObj, true);
			GTextureSys.SetArmorHeadTexEX(headTexture, (ushort)reward.rewardPra1);
			if (raritySprite != null)
			{
				raritySprite.spriteName = GetArmorRarityPic(reward.rewardPra1);
			}
			if (professionSprite != null)
			{
				GameObjectUtil.SetGobjActive(professionSprite.gameObject, false);
			}
			if (nameLabel != null)
			{
				nameLabel.text = GetArmorName(reward.rewardPra1);
			}
			if (isOnClick && gObj.GetComponent<BoxCollider>() != null)
			{
				UIEventListener.Get(gObj).onClick = reward.OnArmorClick;
			}
			if (isOnLongClick && gObj.GetComponent<BoxCollider>() != null)
			{
				G_EventLongClick.Get(gObj).onLongClick = reward.OnArmorLongClick;
			}
			if (numLabel != null && isShowNumOnSingleItem)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8364);
			}
			break;
		// The name depends only on whether rewardPra1 is zero, so rewardPra1 = 0 uses key 4 and
		// any other value, including negatives, uses key 5.
		case ECommItmKind.BasicRes:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			frameSprite.spriteName = spriteName;
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				if (reward.rewardPra1 == 0)
				{
					nameLabel.text = GetCommStr(4);
				}
				else
				{
					nameLabel.text = GetCommStr(5);
				}
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		case ECommItmKind.EventPoint:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			frameSprite.spriteName = spriteName;
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				// The text key is offset from 51000, so rewardPra1 = 3 reads key 51003.
				nameLabel.text = GetCommStr(51000 + reward.rewardPra1);
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			break;
		// GachaItem is the only sprite-icon kind that can attach handlers, and its name comes from
		// the lucky bag title for rewardPra1.
		case ECommItmKind.GachaItem:
			GameObjectUtil.SetGobjActive(spriteObj, true);
			frameSprite.spriteName = spriteName;
			if (numLabel != null)
			{
				numLabel.text = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8340) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
			}
			if (nameLabel != null)
			{
				nameLabel.text = GetLuckyBagTitleStr((ushort)reward.rewardPra1);
				if (isStrCatNameNum)
				{
					nameLabel.text = nameLabel.text + yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8356) + reward.rewardPra2.ToString(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8346));
				}
			}
			if (isOnClick && gObj.GetComponent<BoxCollider>() != null)
			{
				UIEventListener.Get(gObj).onClick = reward.OnGachaItemClick;
			}
			if (isOnLongClick && gObj.GetComponent<BoxCollider>() != null)
			{
				G_EventLongClick.Get(gObj).onLongClick = reward.OnGachaItemLongClick;
			}
			break;
		// These kinds and any unlisted value keep only the reset state: both icons hidden, labels
		// blank, and the generic rarity frame.
		case ECommItmKind.PlayerExp:
		case ECommItmKind.Buff:
		case ECommItmKind.StageItem:
		case ECommItmKind.CharSkill:
		case ECommItmKind.GambleBox:
			break;
		default:
			break;
		}
	}
}
