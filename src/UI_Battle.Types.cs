/*
 * Nested types for the battle UI: an enum of battle control states, private structs that bundle
 * the widget references for a system message, item-box prompt, target HP bar and chat entry, and
 * plain data structs for a system message and a chat picture.
 */
using UnityEngine;

public partial class UI_Battle : UISingleton<UI_Battle>
{
	/// <summary>
	/// Members take the default values 0 to 3 in declared order, so reordering them changes any int
	/// value stored or compared elsewhere.
	/// </summary>
	public enum BattleControlState
	{
		StartPrepare,
		Enemy_Round,
		Rire_Time,
		Choose_State
	}

	private struct SystemMsgInfo
	{
		public GameObject RootObject;

		public UILabel SystemLabel;

		public float disappearanceTime;
	}

	private struct SystemMsgData
	{
		public string content;

		public float DisappearanceTime;
	}

	private struct ItemBoxMsgInfo
	{
		public GameObject rootObject;

		public UISprite itemSprite;

		public UISprite itemRarFrame;

		public GameObject noButton;

		public GameObject yesButton;

		public UILabel contentMsg;

		public UILabel contentMsg2;

		public UILabel itemCountLabel;

		public UILabel secCount;
	}

	private struct TargetHpInfo
	{
		public GameObject rootObject;

		public UISprite hpBar;

		public UISprite Profession;

		public Com_AutoClose componentClass;
	}

	private struct ChatPictureData
	{
		public string name;

		public int colorKind;

		public int picID;
	}

	private struct ChatMsgInfo
	{
		public GameObject rootObject;

		public UISprite backSprite;

		public UILabel content;

		public UILabel name;

		public UITexture mamberHeadTexture;

		public UISprite rarFrame;
	}
}
