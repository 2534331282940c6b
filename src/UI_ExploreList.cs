/*
 * Shows the stages of the current map point as a vertical scroll of reusable boxes. On show it
 * computes the bonus flags, builds one ExploreList row per stage from the global stage tables,
 * filters and orders the rows, then binds them to at most BOX_COUNT box views. While the list is
 * dragged, ListOnDragEvent moves boxes from one end to the other and PreSetStageData rebinds each
 * moved box to a new row. mStageBoxIdx tracks the row shown in the top box. The panel slides
 * sideways through MoveListObj, and when the slide ends it runs the action stored in mBackEvent:
 * reload, close or enter the stage. Update refreshes the countdown labels of event stages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
public partial class UI_ExploreList : UISingleton<UI_ExploreList> {
	#region VariableDefinition
	private const string ACTIVITY_ITEM_PIC_NAME = "UIw_36f";
	private const string EXPLORE_ITEM_PIC_NAME = "UIw_36e";
	private const string MONEY_PIC_NAME = "UIw_36d";
	private const string BATTLE_ITEM_PIC_NAME = "UIw_36c";
	private const string RANK_EXP_PIC_NAME = "UIw_36b";
	private const string EXP_PIC_NAME = "UIw_36a";
	private const string AP_PIC_NAME = "UIw_35";

	/// <summary>
	/// Stamp sprites for a stage that has no progress count; SetInfiniteData uses the open one once
	/// the stage is all cleared.
	/// </summary>
	private const string INFINITE_OPEN_PIC_NAME = "UIp_030d";
	private const string INFINITE_CLOSE_PIC_NAME = "UIp_030c";

	/// <summary>
	/// Chest sprite name built from the reward rarity and the open or closed suffix; for example
	/// rarity 3 and CHEST_CLOSE give "chest003_c".
	/// </summary>
	private const string CHEST_STR = "chest00{0}_{1}";
	private const string CHEST_OPEN = "o";
	private const string CHEST_CLOSE = "c";
	/// <summary>
	/// Used both for the box's top tip and for the progress pips: the clear sprite marks a cleared
	/// stage or pip, and the new sprite marks one that is not yet cleared.
	/// </summary>
	private const string NEW_SPRITE = "UIw_02a";
	private const string CLEAR_SPRITE = "UIw_02b";

	private const string CHARACTER_IMG_STR = "CH";
	/// <summary>
	/// Stage-type sprites: SetStageData uses MISSION_0_STR for Event 0 and MISSION_1_STR for Event
	/// 1, and SetStagePic uses MISSION_2_STR and MISSION_3_STR for picture kinds 2 and 3.
	/// </summary>
	private const string MISSION_0_STR = "UIps_02";
	private const string MISSION_1_STR = "角色";
	private const string MISSION_2_STR = "支線";
	private const string MISSION_3_STR = "UIps_01"; // story
	private const string MISSION_4_STR = "UIps_03"; // boss

	private const string EVENT_BATTLE_SPRITE = "UIp_043";
	private const string EVENT_EXPLORE_SPRITE = "UIp_044";

	private const string CLASS_SPRITE = "class_0";
	
	/// <summary>
	/// Largest number of box views that are created; a longer list reuses these boxes while it is
	/// dragged.
	/// </summary>
	private const int BOX_COUNT = 6;
	private const float BOX_SPACING = 250;
	/// <summary>
	/// SetBox puts an existing box at BOX_INIT_POS_Y - BOX_SPACING * index and places the bottom
	/// marker from the same base, while ListObjectCreat places new boxes from -150.
	/// </summary>
	private const float BOX_INIT_POS_Y = 486;
	private const float BUILD_INIT_POS_Y = 150;

	private const float PROGRESS_SPACING = 54;
	
	/// <summary>
	/// Used both as the panel's y position and as the clip-offset baseline in ListOnDragEvent.
	/// </summary>
	private const float PANEL_OFFSET = 490;

	private readonly Color CLOSE_COLOR = new Color(0.3f, 0.3f, 0.3f);
	private readonly Vector2 PANEL_INIT_OFFSET = new Vector2(0, -40);
	/// <summary>
	/// An x of 1500 keeps the panel off screen; MoveListObj slides it to 0 to show the list and to
	/// 800 to hide it.
	/// </summary>
	private readonly Vector3 PANEL_INIT_POS = new Vector3(1500, PANEL_OFFSET);
	private GameObject mListObject;
	private GameObject mButton_BasePlace;
	private GameObject mButton_Recruit;
	private GameObject mBottomObj;
	private UIPanel mListPanel;
	private UIScrollView mScrollView;

	#region StageBox
	/// <summary>
	/// One pip or reward slot in a box's progress row. Its children are found by the slot number (1
	/// to 5) under StageProgress and StageReward, and SetProgress builds a new one for each slot
	/// every time it runs.
	/// </summary>
	private struct StageRewardData {
		public UISprite progressS;
		public UISprite gRewardS;
		public GameObject gCard;
		public UILabel itemL;
		public UISprite rewardS;
		public UITexture charPicTex;
		public UISprite rarityS;
		public UISprite infiniteS;

		private GameObject aProgress;
		private GameObject aReward;
		
		/// <summary>
		/// idx is 1-based because it must match the child names "1" to "5". infiniteS is looked up
		/// on the parent, so every slot of a box points to the same stamp.
		/// </summary>
		public StageRewardData(GameObject parentObj, int idx) {
			aProgress = GameObjectUtil.FindChildGameObjectByName(parentObj, "StageProgress");
			progressS = ComponentUtil.GetChildComponentByName<UISprite>(aProgress, idx.ToString());
			aReward = GameObjectUtil.FindChildGameObjectByName(parentObj, "StageReward");

			itemL = ComponentUtil.GetChildComponentByName<UILabel>(aReward, idx.ToString());
			gRewardS = ComponentUtil.GetChildComponentByName<UISprite>(itemL.gameObject, "gold_0");
			rewardS = ComponentUtil.GetChildComponentByName<UISprite>(itemL.gameObject, "rewardPic");
			rarityS = ComponentUtil.GetChildComponentByName<UISprite>(itemL.gameObject, "rarity_cb");
			gCard = GameObjectUtil.FindChildGameObjectByName(itemL.gameObject, "card_b");
			charPicTex = ComponentUtil.GetChildComponentByName<UITexture>(itemL.gameObject, "char_head");
			infiniteS = ComponentUtil.GetChildComponentByName<UISprite>(parentObj, "InfiniteStamp");
		}
		
		/// <summary>
		/// For clear-count stages (boxkind 0). A slot is shown only up to ProgressCount and shows
		/// the clear sprite up to State. For example, ProgressCount 3 and State 2 give two cleared
		/// pips, one new pip and two hidden slots.
		/// </summary>
		public void SetProgressData(ExploreList stageData, int idx) {
			GameObjectUtil.SetGobjActive(infiniteS.gameObject, false);
			GameObjectUtil.SetGobjActive(aReward, false);
			GameObjectUtil.SetGobjActive(aProgress, true);

			if(idx > stageData.ProgressCount) {
				GameObjectUtil.SetGobjActive(progressS.gameObject, false);
			}
			else {
				GameObjectUtil.SetGobjActive(progressS.gameObject, true);
			}

			if(idx <= stageData.State) {
				progressS.spriteName = CLEAR_SPRITE;
			}
			else {
				progressS.spriteName = NEW_SPRITE;
			}
		}

		/// <summary>
		/// For collect-item stages (boxkind 1). A zero ProgressCount switches the whole row to the
		/// infinite stamp. Otherwise the slot's bit in the stage state decides whether the
		/// collected item from clearCollectItemAy is drawn or the reward art is hidden, and slots
		/// past ProgressCount are hidden.
		/// </summary>
		public void SetRewardData(ExploreList stageData, int idx) {
			GameObjectUtil.SetGobjActive(infiniteS.gameObject, false);
			GameObjectUtil.SetGobjActive(aReward, true);
			GameObjectUtil.SetGobjActive(aProgress, false);

			if(stageData.ProgressCount == 0) {
				SetInfiniteData(stageData.stageId);
				GameObjectUtil.SetGobjActive(progressS.gameObject, false);
				return;
			}

			GameObject _rObj = itemL.gameObject;
			int sData = GFunction.GetStageState(stageData.stageId);
			// Slot idx reads position idx - 1, so slot 1 reads position 0 and the same offset
			// indexes clearCollectItemAy.
			if(GFunction.GetBit0_7(sData, idx - 1) != 0) {
				GameObjectUtil.SetGobjActive(_rObj, true);
				itemL.enabled = false;
				GFunction.SetReward(_rObj, GData.mStageDic[stageData.stageId].clearCollectItemAy[idx - 1], false, false, false, false, false);
			}
			else {
				GameObjectUtil.SetGobjActive(rarityS.gameObject, false);
				GameObjectUtil.SetGobjActive(rewardS.gameObject, false);
				GameObjectUtil.SetGobjActive(gCard, false);
			}

			GameObjectUtil.SetGobjActive(gRewardS.gameObject, false);
			if(idx > stageData.ProgressCount) {
				GameObjectUtil.SetGobjActive(_rObj, false);
				itemL.enabled = false;
			}
			else {
				GameObjectUtil.SetGobjActive(_rObj, true);
				GameObjectUtil.SetGobjActive(gRewardS.gameObject, true);
			}

			GameObjectUtil.SetGobjActive(progressS.gameObject, false);
		}

		/// <summary>
		/// Hides the reward label and shows the stamp. The open or closed sprite is chosen only if
		/// the stamp ended up active.
		/// </summary>
		private void SetInfiniteData(int stageId) {
			GameObjectUtil.SetGobjActive(itemL.gameObject, false);
			GameObjectUtil.SetGobjActive(infiniteS.gameObject, true);
			if(!infiniteS.gameObject.activeSelf)
				return;

			if(GFunction.ChkStageAllClear(stageId)) {
				infiniteS.spriteName = INFINITE_OPEN_PIC_NAME;
			}
			else {
				infiniteS.spriteName = INFINITE_CLOSE_PIC_NAME;
			}
		}
	}

	private partial struct StageBoxData {
		/// <summary>
		/// The box's name is overwritten with its stage id in SetStageData, and B_Stage parses it
		/// back, so a reused box always reports the row it currently shows.
		/// </summary>
		public GameObject stageBox;
		public UILabel timeL;

		private GameObject stageMask;
		private GameObject rewardSkill;

		private UILabel stageNameL;
		private UILabel stageLvL;
		private UILabel costAPL;
		private UILabel costResL;
		private UISprite costResS;
		private UISprite stageTypeS;
		private UISprite chestS;
		private UISprite clearS;

		private StageRewardData[] progressData;
		private UITexture charPicTex;
		private UISprite rarityS;

		private UISprite stageEventS;
		private UILabel storyTextL;
		private GameObject sProgress;
		private GameObject banObj;

		private UIButtonScale mBtnScale;
		private UISprite doubleEff;

		/// <summary>
		/// Index into the bonus-flag array of the badge kind now shown; it persists between the
		/// chained runs of PlayDoubleEff.
		/// </summary>
		private int mdoubleEffIdx;
		/// <summary>
		/// Generation this copy of the struct took at its last SetStageData; IsDoubleEffStale
		/// compares it with sDoubleEffGen.
		/// </summary>
		private int mDoubleEffGen;

		/// <summary>
		/// Latest generation for each badge sprite. StageBoxData is a struct, and the running
		/// coroutines hold their own copies, so a shared per-sprite number is how a coroutine of an
		/// earlier binding learns that the box was rebound and stops.
		/// </summary>
		private static Dictionary<UISprite, int> sDoubleEffGen = new Dictionary<UISprite, int>();

		/// <summary>
		/// Looks up the box's children by name. The five progress slots are only allocated here and
		/// are built in SetProgress.
		/// </summary>
		public StageBoxData(GameObject aBox) {
			stageBox = aBox;
			stageMask = GameObjectUtil.FindChildGameObjectByName(stageBox, "StageMask");
			rewardSkill = GameObjectUtil.FindChildGameObjectByName(stageBox, "SkillPic");
			stageNameL = ComponentUtil.GetChildComponentByName<UILabel>(stageBox, "MissionName");
			stageLvL = ComponentUtil.GetChildComponentByName<UILabel>(stageBox, "Level");
			timeL = ComponentUtil.GetChildComponentByName<UILabel>(stageBox, "Acount_Time");
			costAPL = ComponentUtil.GetChildComponentByName<UILabel>(stageBox, "Acount_Text"); 
			costResL = ComponentUtil.GetChildComponentByName<UILabel>(stageBox, "Acount_Text2"); 
			costResS = ComponentUtil.GetChildComponentByName<UISprite>(stageBox, "AP_SP");
			stageTypeS = ComponentUtil.GetChildComponentByName<UISprite>(stageBox, "Mission_SP");
			chestS = ComponentUtil.GetChildComponentByName<UISprite>(stageBox, "rewardPic");
			clearS = ComponentUtil.GetChildComponentByName<UISprite>(stageBox, "SP_clear");
			sProgress = GameObjectUtil.FindChildGameObjectByName(stageBox, "StageProgress");
			progressData = new StageRewardData[5];
			charPicTex = ComponentUtil.GetChildComponentByName<UITexture>(stageBox, "char_head");
			rarityS = ComponentUtil.GetChildComponentByName<UISprite>(stageBox, "rarityPic");
			stageEventS = ComponentUtil.GetChildComponentByName<UISprite>(stageBox, "Battle_SP");
			storyTextL = ComponentUtil.GetChildComponentByName<UILabel>(stageBox, "StoryText");
			banObj = GameObjectUtil.FindChildGameObjectByName(stageBox, "ban");
			mBtnScale = stageBox.GetComponent<UIButtonScale>();
			doubleEff = ComponentUtil.GetChildComponentByName<UISprite>(stageBox, "Double");
			mdoubleEffIdx = 0;
			mDoubleEffGen = 0;
		}
		
		/// <summary>
		/// Fills the name, level, AP cost, bonus badge, reward icon, top tip and lock mask of one
		/// box. With an AP bonus, the cost is scaled by apBouns percent and rounded up: CostAP 10
		/// with apBouns 50 gives ceil(5.0) = 5, shown as "-5", and apBouns 150 gives "-15".
		/// </summary>
		public void SetStageData(ExploreList stageData, bool isMask, bool isBouns, bool isApBouns) {
			TStageData sData = GFunction.GetStageData(stageData.stageId);
			stageBox.name = stageData.stageId.ToString();
			stageNameL.text = stageData.MissionName;
			stageLvL.text = stageData.Level.ToString();
			if(isApBouns) {
				TStageBouns sBouns = GData.mStageBounsDic[GData.mNowStageBounsId];
				float dev = sBouns.apBouns / 100f;
				int costAP = (int) Mathf.Ceil(stageData.CostAP * dev);
				costAPL.text = "-" + costAP.ToString();
			}
			else {
				costAPL.text = stageData.CostAP.ToString();
			}

			// Raises the sprite's generation by one (starting from 0 when it has no entry), so a
			// PlayDoubleEff still running from this sprite's previous binding sees a different
			// number and exits.
			int prevGen;
			sDoubleEffGen.TryGetValue(doubleEff, out prevGen);
			mDoubleEffGen = prevGen + 1;
			sDoubleEffGen[doubleEff] = mDoubleEffGen;
			GameObjectUtil.SetGobjActive(doubleEff.gameObject, isBouns);
			costResS.gameObject.transform.parent.gameObject.SetActive(false);
			// The skill icon shows only when the clear reward is a character skill. The next line
			// reads its active state, so the chest is shown exactly when the skill icon is not,
			// and the two lines must stay in this order.
			GameObjectUtil.SetGobjActive(rewardSkill, sData.clearReward.itemKind == (byte)ECommItmKind.CharSkill);
			GameObjectUtil.SetGobjActive(chestS.gameObject, !rewardSkill.activeSelf);

			// TopTipSprite 0 shows the new tip with a closed chest, 1 shows the cleared tip with
			// an open chest, and any other value hides the tip and keeps the chest closed.
			if(stageData.TopTipSprite == 0) {
				clearS.enabled = true;
				clearS.spriteName = NEW_SPRITE;
				chestS.spriteName = string.Format(CHEST_STR, stageData.S_rewardLevel, CHEST_CLOSE);
			} else if(stageData.TopTipSprite == 1) {
				clearS.enabled = true;
				clearS.spriteName = CLEAR_SPRITE;
				chestS.spriteName = string.Format(CHEST_STR, stageData.S_rewardLevel, CHEST_OPEN);
			} else {
				clearS.enabled = false;
				chestS.spriteName = string.Format(CHEST_STR, stageData.S_rewardLevel, CHEST_CLOSE);
			}

			// A masked box also loses its press-scale effect, and B_Stage reads the mask to show
			// the unlock message instead of entering the stage.
			GameObjectUtil.SetGobjActive(stageMask, isMask);
			mBtnScale.enabled = !isMask;

			if(stageData.Event == 0) {
				stageTypeS.spriteName = MISSION_0_STR;
			}
			else if(stageData.Event == 1) {
				stageTypeS.spriteName = MISSION_1_STR;
			}
		}

		// The ban mark shows on a stage that limits the professions it takes.
		public void SetClassBan(int stageId) {
			GameObjectUtil.SetGobjActive(banObj, GFunction.GetStageData(stageId).classLimitFlag != 0);
		}

		/// <summary>
		/// Rebuilds all five slot views on each call and fills them according to boxkind; a boxkind
		/// other than 0 or 1 leaves the new slots as they were found.
		/// </summary>
		public void SetProgress(ExploreList stageData) {
			for(int idx = 0; idx < progressData.Length; idx++) {
				progressData[idx] = new StageRewardData(sProgress, idx + 1);
				if(stageData.boxkind == 0) {
					progressData[idx].SetProgressData(stageData, idx + 1);
				}
				else if(stageData.boxkind == 1) {
					progressData[idx].SetRewardData(stageData, idx + 1);
				}
			}
		}

		/// <summary>
		/// Hides all the picture parts first, then turns on the ones for the row's picture kind: 0
		/// the battle sprite, 1 the character head and rarity, 2 and 3 a type sprite with story
		/// text, and 4 the activity icon.
		/// </summary>
		public void SetStagePic(ExploreList stageData) {
			TStageCondData[] sCondData;
			TStageCondData condData;
			int charId;
			int idx;
			int count;
			string[] strAy;

			storyTextL.gameObject.SetActive(false);
			rarityS.gameObject.SetActive(false);
			charPicTex.gameObject.SetActive(false);
			GameObjectUtil.SetGobjActive(stageEventS.gameObject, false);

			switch(stageData.mainpicturekind) {
				case 0:
					GameObjectUtil.SetGobjActive(stageEventS.gameObject, true);
					storyTextL.gameObject.SetActive(false);
					stageEventS.spriteName = EVENT_BATTLE_SPRITE;
					break;
				case 1:
					charPicTex.gameObject.SetActive(true);
					storyTextL.gameObject.SetActive(true);
					rarityS.gameObject.SetActive(true);
					charId = 0;
					// Takes the first parameter of the last open condition of kind 2 that has any
					// nonzero parameter; if there is none, charId stays 0.
					sCondData = GData.mStageDic[stageData.stageId].openCondAy;
					for (idx = 0; idx < sCondData.Length; idx++) {
						condData = sCondData[idx];
						if(condData.openCond != 2)
							continue;

						for(count = 0; count < condData.openPraAy.Length; count++) {
							if(condData.openPraAy[count] != 0) {
								charId = condData.openPraAy[0];
							}
						}
					}
					GTextureSys.SetCharHeadTexEX( charPicTex , (ushort)charId );
					rarityS.spriteName = GFunction.GetCharacterRarityPic((ushort)charId);
					break;
				case 2:
					GameObjectUtil.SetGobjActive(stageEventS.gameObject, true);
					storyTextL.gameObject.SetActive(true);
					stageEventS.spriteName = MISSION_2_STR;
					break;
				case 3:
					GameObjectUtil.SetGobjActive(stageEventS.gameObject, true);
					storyTextL.gameObject.SetActive(true);
					stageEventS.spriteName = MISSION_3_STR;
					// Story stage names have the form "title@text". A name without '@' makes
					// strAy[1] throw, and the catch only logs it, so the name label keeps the
					// whole name and the story text is left unchanged.
					try {
						strAy = stageData.MissionName.Split('@');
						stageNameL.text = strAy[0];
						storyTextL.text = strAy[1];
					}
					catch(Exception e) {
						UnityEngine.Debug.Log(e.Message + "==<FindShip>");
					}
					break;
				case 4:
					GameObjectUtil.SetGobjActive(stageEventS.gameObject, true);
					storyTextL.gameObject.SetActive(false);
					stageEventS.spriteName = GFunction.GetActIconResName(stageData.stageId);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Cycles the bonus badge through the set flags in stageDouble. It fades in over 0.5 s,
		/// holds for 2 s, fades out, then starts itself again on the next index, so the loop runs
		/// until the box is rebound or no flag is set. Index 6 is overwritten with the item-bonus
		/// flag, so stageDouble needs at least 7 slots.
		/// </summary>
		public IEnumerator PlayDoubleEff(int[] stageDouble, bool isItemBouns) {
			// Checked first so that a restart queued by an earlier binding does nothing.
			if(IsDoubleEffStale())
				yield break;

			if(mdoubleEffIdx >= stageDouble.Length)
				mdoubleEffIdx = 0;

			if(isItemBouns)
				stageDouble[6] = 1;
			else
				stageDouble[6] = 0;

			// Scans forward from the current index for the next set flag, wrapping to the start.
			// If no flag is set at all, the badge is hidden and the cycle ends.
			int found = -1;
			for(int i = 0; i < stageDouble.Length; i++) {
				if(stageDouble[(mdoubleEffIdx + i) % stageDouble.Length] == 1) {
					found = (mdoubleEffIdx + i) % stageDouble.Length;
					break;
				}
			}
			if(found < 0) {
				GameObjectUtil.SetGobjActive(doubleEff.gameObject, false);
				yield break;
			}
			mdoubleEffIdx = found;

			SetDoubleKind(mdoubleEffIdx);
			// Fades in over 0.5 s and then polls alpha each frame instead of waiting for a
			// callback, so the stale check can cut the effect short on any frame.
			DOTweentUtil.FadeAlpha(doubleEff, 1, 0.5f, 0, Ease.Linear, null);
			while(doubleEff.alpha < 1.0f) {
				yield return null;
				if(IsDoubleEffStale())
					yield break;
			}

			yield return new WaitForSeconds(2);
			if(IsDoubleEffStale())
				yield break;

			DOTweentUtil.FadeAlpha(doubleEff, 0, 0.5f, 0, Ease.Linear, null);
			while(doubleEff.alpha > 0.0f) {
				yield return null;
				if(IsDoubleEffStale())
					yield break;
			}

			// Moves past the kind just shown and starts a new coroutine instead of looping. The
			// same array object is passed on, so later changes to the flags are seen by the next
			// scan.
			mdoubleEffIdx++;
			CoroutineManager.StartCoroutineEx(PlayDoubleEff(stageDouble, isItemBouns), false);
		}

		/// <summary>
		/// True only when the sprite has a recorded generation and it differs from this copy's; a
		/// sprite with no entry is never stale.
		/// </summary>
		private bool IsDoubleEffStale() {
			int gen;
			return sDoubleEffGen.TryGetValue(doubleEff, out gen) && gen != mDoubleEffGen;
		}

		/// <summary>
		/// Maps a flag index to its badge sprite. Indexes 0 to 5 follow the slots set in
		/// SetStageBouns, 6 is the item bonus, and any other value keeps the current sprite.
		/// </summary>
		private void SetDoubleKind(int kind) {
			switch(kind) {
				case 0:
					doubleEff.spriteName = "UIw_05a";
					break;
				case 1:
					doubleEff.spriteName = "UIw_05d";
					break;
				case 2:
					doubleEff.spriteName = "UIw_05b";
					break;
				case 3:
					doubleEff.spriteName = "UIw_05c";
					break;
				case 4:
					doubleEff.spriteName = "UIw_05e";
					break;
				case 5:
					doubleEff.spriteName = "UIw_05f";
					break;
				case 6:
					doubleEff.spriteName = "UIw_179";
					break;
				default:
					break;
			}
		}

		public bool ChkStageMask() {
			return stageMask.activeSelf;
		}
	}

	/// <summary>
	/// One stage row built by SetExploreList. boxkind 0 counts clears and boxkind 1 counts
	/// collected items. TopTipSprite 0 means new, 1 cleared, and 2 a locked character stage.
	/// StageCond holds the kind of the open condition that ChkStageCond evaluates.
	/// </summary>
	private struct ExploreList {
		public int stageId;
		public int boxkind;
		public int mainpicturekind;
		public string MissionName;
		public int TimeLeft;
		public int Level;
		public ushort CostAP;
		public int CostItem;
		public int stageRePlay;
		public int stageNextPlay;
		public int stageCharID;
		public byte StageCond;
		public byte Event;
		public byte TopTipSprite;
		public byte S_reward;
		public byte S_rewardLevel;
		public byte State;
		public byte ProgressCount;
		public string MainSprite;

		/// <summary>
		/// Sets every number to 0 and both strings to empty, so a new row carries nothing over from
		/// an earlier one.
		/// </summary>
		public ExploreList(bool aFlag) {
			stageId = 0;
			boxkind = 0;
			mainpicturekind = 0;
			MissionName = string.Empty;
			TimeLeft = 0;
			Level = 0;
			CostAP = 0;
			CostItem = 0;
			stageRePlay = 0;
			stageNextPlay = 0;
			stageCharID = 0;
			StageCond = 0;
			Event = 0;
			TopTipSprite = 0;
			S_reward = 0;
			S_rewardLevel = 0;
			State = 0;
			ProgressCount = 0;
			MainSprite = string.Empty;
		}
	}
	#endregion

	/// <summary>
	/// Rows in display order. A box shows the row at its index plus mStageBoxIdx.
	/// </summary>
	private List<ExploreList> mExplorListData;
	/// <summary>
	/// Box views from top to bottom; a drag moves the first one to the end or the last one to the
	/// front.
	/// </summary>
	private List<StageBoxData> mExplorListBox;
	/// <summary>
	/// Maps a stage id to the character id taken from an open-condition parameter above 1000; the
	/// first one found is kept.
	/// </summary>
	private Dictionary<int, ushort> mCharacterStageListData;
	/// <summary>
	/// Maps a stage id to its first prerequisite stage id from an open condition of kind 1.
	/// </summary>
	private Dictionary<int, int> mStageCondData;
	/// <summary>
	/// Maps a stage id to its countdown label; Update writes the remaining time here.
	/// </summary>
	private Dictionary<int, UILabel> mBoxTimeLabelDic;
	private Dictionary<int, Texture> mTempTexture;
	/// <summary>
	/// Ids of cleared stages. Each setter removes an id before adding it, so an id appears at most
	/// once and the latest one added is last.
	/// </summary>
	private List<int> mCompleteStageList;

	// double Bonus
	private List<int> mStageKindBouns;
	private List<int> mStageIdBouns;

	public List<ushort> tempCharacterDic;

	private int mCityId;
	private int mStageId;
	/// <summary>
	/// Action run when the slide tween ends: 1 rebuilds the list, 2 closes the screen, 3 enters the
	/// stage, and 0 does nothing.
	/// </summary>
	private byte mBackEvent;
	private bool mIsGoToStage = false;
	private StageBoxData mTempObj;

	/// <summary>
	/// After SetBox this is how many rows lie beyond the first BOX_COUNT; downward recycling stops
	/// when mStageBoxIdx reaches it.
	/// </summary>
	private int mStageBoxCount;
	private int mStageBoxIdx;
	/// <summary>
	/// Each slot is 1 while that bonus is active; PlayDoubleEff cycles the badge through the set
	/// slots.
	/// </summary>
	private int[] mStageDouble;
	private float mMoveSpacing;
	#endregion

	/// <summary>
	/// Sends the selected stage id as a map NORMALMODE message and starts a wait for the reply to
	/// the same message pair.
	/// </summary>
	private void GoToActStage() {
		PacketData msg = new PacketData();
		msg.Push(mStageId);
		msg.SendMsg((byte)SFS2XGame.MAP,(byte)SFS2XGame.NORMALMODE,false);
		GData.mSODSocket.StartWaitServer((byte)SFS2XGame.MAP, (byte)SFS2XGame.NORMALMODE);
	}

	/// <summary>
	/// Runs after the panel has slid out (action 3). The bag check and the cost check come first,
	/// and their callbacks rebuild the list. Then the stage's display name is found, the novice
	/// tutorial may take over, and otherwise the activity page opens the partner selection for this
	/// stage.
	/// </summary>
	private void GoToStage() {
		if(!ChkBagCount()){
			return;
		}
		if(!ChkStageCost()){
			return;
		}

		mIsGoToStage = true;
		string stagename = string.Empty;
		// b ends at the index of the row whose stageId equals mStageId.
		int b = 0;
		foreach(var node in mExplorListData) {
			if (node.stageId == mStageId)
				break;
			b++;
		}

		if (mExplorListData[b].mainpicturekind == 3) {
			string[] strAy = mExplorListData[b].MissionName.Split('@');
			stagename = strAy[0];
		}
		else {
			stagename = mExplorListData[b].MissionName;
		}

		if (GData.mIsNovice) {
			if (UI_NoviceTeaching.CheckNovice(205, 508, new object[] { stagename }))
				return;
		}

		UI_Friend.ChkPartnerListTime();
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.ACTIVITY, () =>
		{
			MonoSingleton<UI_Friend>.Inst.OpenFriend(UI_Friend.EFriendPage.SET_PARTNER, mStageId, stagename);
		}, () => { UISingleton<UI_Friend>.CloseAndDestroy(); }, string.Empty, true, 1);
	}

	/// <summary>
	/// The recruit button is visible only when the current city has gacha data.
	/// </summary>
	private bool ChkRecruit() {
		if(GFunction.HasGachaData((ushort)mCityId)) {
			GameObjectUtil.SetGobjActive(mButton_Recruit, true);
			return false;
		}
		else {
			GameObjectUtil.SetGobjActive(mButton_Recruit, false);
			return false;
		}
	}

	private bool ChkBasePlace() {
		switch(mCityId)
		{
			case 1011:
				GameObjectUtil.SetGobjActive(mButton_BasePlace, false);
				return false;
			case 1014:
				GameObjectUtil.SetGobjActive(mButton_BasePlace, false);
				return false;
			default:
				GameObjectUtil.SetGobjActive(mButton_BasePlace, false);
				return false;
		}
	}

	/// <summary>
	/// Picks the list's clip region. The second branch shows four boxes plus a margin: a height of
	/// 4 * 250 + 40 = 1040 centred at y -40.
	/// </summary>
	private void InitUI() {
		if(ChkRecruit() || ChkBasePlace()) {
			mListPanel.baseClipRegion = new Vector4(0, PANEL_INIT_OFFSET.y + 95, 638, 870);
		}
		else {
			mListPanel.baseClipRegion = new Vector4(0, PANEL_INIT_OFFSET.y, 638, 4 * BOX_SPACING + 40);
		}
	}

	/// <summary>
	/// Creates the box views on the first build, or only repositions them if they already exist,
	/// then places the bottom marker and binds the data. With 10 rows the marker goes to 486 - 250
	/// * 10 = -2014, six boxes are made, and 4 rows remain for recycling. With 3 rows the marker
	/// goes to -100 and three boxes are made.
	/// </summary>
	private void SetBox() {
		int bCount;
		float initYPos;
		mStageBoxCount = mExplorListData.Count;
		mMoveSpacing = BOX_SPACING;
		if(mExplorListData.Count >= BOX_COUNT) {
			initYPos = BOX_INIT_POS_Y - (BOX_SPACING * mStageBoxCount);
			bCount = BOX_COUNT;
			mStageBoxCount = mStageBoxCount - BOX_COUNT;
		}
		else {
			initYPos = -100;
			bCount = mExplorListData.Count;
		}

		if(mExplorListBox.Count > 0) {
			for(int index = 0; index < mExplorListBox.Count; index++) {
				StageBoxData node = mExplorListBox[index];
				TransformUtil.SetLocalPositionY(node.stageBox.transform, BOX_INIT_POS_Y - BOX_SPACING * index);
			}
		}
		else {
			for(int downCnt = 0; downCnt < bCount; downCnt++) {
				GameObject boxObj = ListObjectCreat(mListObject, mListPanel.gameObject, downCnt, BOX_SPACING);
				StageBoxData nextObj = new StageBoxData(boxObj);
				mExplorListBox.Add(nextObj);
				// nextObj is declared inside the loop, so each handler captures its own box.
				// Because B_Stage reads the stage id from the box's name, a reused box still opens
				// the row it currently shows.
				UIEventListener.Get(nextObj.stageBox).onClick += (go) => { B_Stage(nextObj); };
				UIEventListener.Get(nextObj.stageBox).onDrag = ListOnDragEvent;
			}
		}

		TransformUtil.SetLocalPositionY(mBottomObj.transform, initYPos);
		SetStageData();
	}

	/// <summary>
	/// Binds row idx to box idx for every box; there are never more boxes than rows. The label
	/// dictionary uses Add, so it must not already hold any of these stage ids, which
	/// ResetExploreList makes sure of by clearing it.
	/// </summary>
	private void SetStageData() {
		bool isMask = false;
		bool isBouns = ChkStageDouble();
		for(int idx = 0; idx < mExplorListBox.Count; idx++) {
			ExploreList nextData = mExplorListData[idx];
			isMask = ChkStageCond(nextData.StageCond, nextData.stageId) == 2;
			StageBoxData node = mExplorListBox[idx];
			// The AP cost is shown as a bonus value whenever slot 0 of mStageDouble is set.
			node.SetStageData(mExplorListData[idx], isMask, isBouns, mStageDouble[0] == 1);
			node.SetClassBan(nextData.stageId);
			node.SetProgress(mExplorListData[idx]);
			node.SetStagePic(mExplorListData[idx]);

			mBoxTimeLabelDic.Add(nextData.stageId, node.timeL);
			mBoxTimeLabelDic[nextData.stageId].text = SwitchTimeFormat(nextData.TimeLeft);
			if(isBouns) {
				bool itemBouns = ChkStageItemBouns(mExplorListData[idx]);
				CoroutineManager.StartCoroutineEx (node.PlayDoubleEff(mStageDouble, itemBouns), false);
			}

			// The countdown label is visible only for activity stages (picture kind 4) whose
			// activity type is not the time-continue kind.
			if(nextData.mainpicturekind == 4 && GFunction.GetActivityType(nextData.stageId) != (byte)ActConditionType.ACTCOND_TIMECONTINUE) {
				GameObjectUtil.SetGobjActive(mBoxTimeLabelDic[nextData.stageId].gameObject, true);
			}
			else {
				GameObjectUtil.SetGobjActive(mBoxTimeLabelDic[nextData.stageId].gameObject, false);
			}
		}
	}

	/// <summary>
	/// The same binding as SetStageData, but for one reused box and row stageIdx. A drag can bring
	/// a stage back, so an existing label entry is kept and only its text is updated.
	/// </summary>
	private void PreSetStageData(StageBoxData nextObj, int stageIdx) {
		bool isMask = ChkStageCond(mExplorListData[stageIdx].StageCond, mExplorListData[stageIdx].stageId) == 2;
		bool isBouns = ChkStageDouble();
		nextObj.SetStageData(mExplorListData[stageIdx], isMask, isBouns, mStageDouble[0] == 1);
		nextObj.SetClassBan(mExplorListData[stageIdx].stageId);
		nextObj.SetProgress(mExplorListData[stageIdx]);
		nextObj.SetStagePic(mExplorListData[stageIdx]);

		if(!mBoxTimeLabelDic.ContainsKey(mExplorListData[stageIdx].stageId)) {
			mBoxTimeLabelDic.Add(mExplorListData[stageIdx].stageId, nextObj.timeL);
		}
		mBoxTimeLabelDic[mExplorListData[stageIdx].stageId].text = SwitchTimeFormat(mExplorListData[stageIdx].TimeLeft);

		if(mExplorListData[stageIdx].mainpicturekind == 4 && GFunction.GetActivityType(mExplorListData[stageIdx].stageId) != (byte)ActConditionType.ACTCOND_TIMECONTINUE) {
			GameObjectUtil.SetGobjActive(mBoxTimeLabelDic[mExplorListData[stageIdx].stageId].gameObject, true);
		}
		else {
			GameObjectUtil.SetGobjActive(mBoxTimeLabelDic[mExplorListData[stageIdx].stageId].gameObject, false);
		}

		if(isBouns) {
			bool itemBouns = ChkStageItemBouns(mExplorListData[stageIdx]);
			CoroutineManager.StartCoroutineEx (nextObj.PlayDoubleEff(mStageDouble, itemBouns), false);
		}
	}

	/// <summary>
	/// Clones the template under the panel, activates it and places it at y = -150 - spacing * idx;
	/// for example, idx 2 with spacing 250 gives -650.
	/// </summary>
	private GameObject ListObjectCreat(GameObject mObj, GameObject parentObj, int idx, float boxSpacing) {
		var obj = Instantiate<GameObject>(mObj);
		TransformUtil.SetParent(obj, parentObj);
		GameObjectUtil.SetGobjActive(obj, true);
		obj.transform.localPosition = new Vector3(0, -150 - boxSpacing * idx, 0);
		return obj;
	}

	/// <summary>
	/// Tweens the panel's x to targetPosX over 0.3 s with the scroll view turned off. On completion
	/// it unlocks the screen, runs the action in mBackEvent, snaps x to the target, clears
	/// mBackEvent and turns scrolling back on. The action runs before mBackEvent is reset, so the
	/// slide that ResetExploreList starts does not run it again.
	/// </summary>
	private void MoveListObj(int aSwi, float targetPosX) {
		Transform targetTr = mListPanel.gameObject.transform;
		Vector3 targetpos = new Vector3();
		targetpos.x = targetPosX;
		targetpos.y = targetTr.localPosition.y;
		mScrollView.enabled = false;
		DOTweentUtil.LocalMove(targetTr, targetpos, 0.3f, Ease.OutQuart, delegate() {
			if(MonoSingleton<UI_MainBottom>.IsExist) {
				MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
			}

			if(mBackEvent == 1) {
				ResetExploreList();
			} else if(mBackEvent == 2) {
				UISingleton<UI_ExploreList>.CloseAndDestroy();
			} else if(mBackEvent == 3) {
				GoToStage();
			}

			TransformUtil.SetLocalPositionX(mListPanel.transform, targetpos.x);
			mBackEvent = 0;
			mScrollView.enabled = true;
		});
	}
    
    /// <summary>
    /// An event city asks for its stage data with an int point id on MAP/GETULSTAGEDATA. Any other
    /// city sends a byte 0 and a ushort id on CITY/CHKCITYCOUNTOK. With isReconnect the message is
    /// also handed to the wait call.
    /// </summary>
    private void SendServer(ushort pointID, bool isReconnect = false) {
        if(GFunction.ChkIsActCity(mCityId)) {
			PacketData msg = new PacketData();
			msg.Push((int)pointID);
			msg.SendMsg((byte)SFS2XGame.MAP,(byte)SFS2XGame.GETULSTAGEDATA, false);
			if(isReconnect) {
				GData.mSODSocket.StartWaitServer((byte)SFS2XGame.MAP, (byte)SFS2XGame.GETULSTAGEDATA, msg, null);
			}
			else {
				GData.mSODSocket.StartWaitServer((byte)SFS2XGame.MAP, (byte)SFS2XGame.GETULSTAGEDATA);
			}
        }
		else {
			PacketData chkMsg = new PacketData();
			chkMsg.Push((byte)0);
			chkMsg.Push(pointID);
			chkMsg.SendMsg((byte)SFS2XGame.CITY,(byte)SFS2XGame.CHKCITYCOUNTOK, false);
			if(isReconnect) {
				GData.mSODSocket.StartWaitServer((byte)SFS2XGame.CITY, (byte)SFS2XGame.CHKCITYCOUNTOK, chkMsg, null);
			}
			else {
				GData.mSODSocket.StartWaitServer((byte)SFS2XGame.CITY, (byte)SFS2XGame.CHKCITYCOUNTOK);
			}
		}
	}

	private void SetCompleteStage(int stageId) {
		if(mCompleteStageList.Contains(stageId))
			mCompleteStageList.Remove(stageId);

		mCompleteStageList.Add(stageId);
	}

	/// <summary>
	/// Adds every map point whose state is 1, keeping each id once.
	/// </summary>
	private void SetCompleteStage() {		
		Dictionary<ObscuredUShort, ObscuredByte> stateD = GData.mMapPointState;
		foreach(var nextData in stateD) {
			if((byte)nextData.Value != 1)
				continue;

			if(mCompleteStageList.Contains((ushort)nextData.Key))
				mCompleteStageList.Remove((ushort)nextData.Key);

			mCompleteStageList.Add((ushort)nextData.Key);
		}
	}

	/// <summary>
	/// True when the row's picture kind is in the item-bonus kinds or its stage id is in the
	/// item-bonus ids.
	/// </summary>
	private bool ChkStageItemBouns(ExploreList sData) {
		for (var index = 0; index < mStageKindBouns.Count; index++) {
			if (sData.mainpicturekind != mStageKindBouns[index])
				continue;
			return true;
		}

		for (var num = 0; num < mStageIdBouns.Count; num++) {
			if (sData.stageId != mStageIdBouns[num])
				continue;
			return true;
		}

		return false;
	}

	/// <summary>
	/// True when any bonus slot is set, when any of bits 0 to 4 of the current item-bonus kind byte
	/// is 1, or when the current item-bonus id has a stage list.
	/// </summary>
	private bool ChkStageDouble() {
		for(int idx = 0; idx < mStageDouble.Length; idx++) {
			if(mStageDouble[idx] == 1)
				return true;
		}

		if(GData.mNowStageItemBounsId > 0) {
			if(GData.mStageKindItemBounsDic.ContainsKey(GData.mNowStageItemBounsId)) {
				byte kindAy = GData.mStageKindItemBounsDic[GData.mNowStageItemBounsId];
				for (int index = 0; index < 5; index++) {
					if (GFunction.GetBit0_7(kindAy, index) != 1)
						continue;
					return true;
				}
			}
		}

		if(GData.mNowStageItemBounsId > 0) {
			if(GData.mStageItemBounsDic.ContainsKey(GData.mNowStageItemBounsId)) {
				return true;
			}
		}

		return false;
	}

	private bool ChkCharacterList(ushort cId) {
		foreach(var nextData in tempCharacterDic) {
			if(nextData == cId) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Novices skip the cost check. Otherwise GFunction writes the result through res, and both
	/// callbacks rebuild the list if this screen is still visible.
	/// </summary>
	private bool ChkStageCost() {
		bool res = true;
		if(GData.mIsNovice) {
			return res;
		} else {
			GFunction.ChkStageCost(mStageId, ref res, () => {
				if(UISingleton<UI_ExploreList>.ExistAndVisible)
					MonoSingleton<UI_ExploreList>.Inst.ReLoadExploreList(new int[0]);
			}, () => {
				if(UISingleton<UI_ExploreList>.ExistAndVisible)
					MonoSingleton<UI_ExploreList>.Inst.ReLoadExploreList(new int[0]);
			});
			return res;
		}
	}

	private bool ChkBagCount() {
		bool res = GFunction.ChkExpandBag(() => {
			if(UISingleton<UI_ExploreList>.ExistAndVisible)
				MonoSingleton<UI_ExploreList>.Inst.ReLoadExploreList(new int[0]);
		}, () => {
			if(UISingleton<UI_ExploreList>.ExistAndVisible)
				MonoSingleton<UI_ExploreList>.Inst.ReLoadExploreList(new int[0]);
		});
		return res;
	}

	/// <summary>
	/// True only if every stage in GData.mStageList belongs to mCityId; an empty list passes.
	/// SetExploreList builds nothing when this is false.
	/// </summary>
	private bool ChkCity() {
		foreach(int nextData in GData.mStageList) {
			ushort cityIdForStageId = GFunction.GetCityIdForStageId(nextData);
			if (mCityId == cityIdForStageId)
				continue;

			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns 0 for an open stage, 1 for one that is not shown yet, and 2 for one that is shown
	/// but locked. SetStageData masks a box on 2, and FilterExploreList keeps rows with 0, and rows
	/// with 2 only if they are locked character stages.
	/// </summary>
	private byte ChkStageCond(byte aCond, int stageId) {
		byte mask = 0;
		switch(aCond) {
			case 0:
				return 0;
			case 1:
				// Returns 0 when the complete list is empty or any completed id is a recorded
				// prerequisite; otherwise returns 1.
				mask = 0;
				foreach(int completeId in mCompleteStageList) {
					if(mStageCondData.ContainsValue(completeId)) {
						mask = 0;
						break;
					}
					mask = 1;
				}
				return mask;
			case 2:
				// With a prerequisite, the checks run in order: an uncleared prerequisite gives 1,
				// a locked character stage gives 2, an uncleared stage gives 0, and a cleared one
				// gives 1.
				if(mStageCondData.ContainsKey(stageId)) {
					if(!GFunction.ChkStageAllClear(mStageCondData[stageId]))
						return 1;
					if(!GFunction.IsCollectStageUnlocked(mCharacterStageListData[stageId], (uint)stageId))
						return 2;
					if(!GFunction.ChkStageAllClear(stageId))
						return 0;
					return 1;
				}
				else {
					// Without a prerequisite, a locked character stage is shown masked (2) only
					// when its first unlock step needs level 1 or lower; otherwise it stays hidden
					// (1).
					if(!GFunction.IsCollectStageUnlocked(mCharacterStageListData[stageId], (uint)stageId)) {
						TCardCollectInfo chInfo = GFunction.GetCardCollectInfo(mCharacterStageListData[stageId]);
						if(chInfo.unlockInfo[0].lvNeed <= 1)
							return 2;
						return 1;
					}
					if(!GFunction.ChkStageAllClear(stageId))
						return 0;
					return 1;
				}
			default:
				return 1;
		}
	}

	/// <summary>
	/// Rebuilds both item-bonus lists from the current item-bonus id: bit i of the kind byte (i
	/// from 0 to 4) adds stage kind i, and the id table adds its stage ids.
	/// </summary>
	private void SetStageItemBouns() {
		mStageKindBouns.Clear();
		mStageIdBouns.Clear();
		byte kindAy;
		int index;
		List<int> idAy;
		int num2;
		if(GData.mNowStageItemBounsId > 0) {
			if(GData.mStageKindItemBounsDic.ContainsKey(GData.mNowStageItemBounsId)) {
				kindAy = GData.mStageKindItemBounsDic[GData.mNowStageItemBounsId];
				for (index = 0; index < 5; index++) {
					if (GFunction.GetBit0_7(kindAy, index) != 1)
						continue;
					mStageKindBouns.Add(index);
				}
			}
		}

		if(GData.mNowStageItemBounsId > 0) {
			if(GData.mStageItemBounsDic.ContainsKey(GData.mNowStageItemBounsId)) {
				idAy = GData.mStageItemBounsDic[GData.mNowStageItemBounsId];
				for(num2 = 0; num2 < idAy.Count; num2++) {
					mStageIdBouns.Add(idAy[num2]);
				}
			}
		}
	}

	/// <summary>
	/// Clears all bonus slots, then sets each slot whose percentage is not 100; for example,
	/// expBouns 200 sets slot 1 and apBouns 50 sets slot 0.
	/// </summary>
	private void SetStageBouns() {
		int index;
		for(index = 0; index < mStageDouble.Length; index++) {
			mStageDouble[index] = 0;
		}

		TStageBouns sData;
		if(GData.mNowStageBounsId <= 0) return;
		if (!GData.mStageBounsDic.ContainsKey(GData.mNowStageBounsId)) return;
		sData = GData.mStageBounsDic[GData.mNowStageBounsId];
		if(sData.apBouns != 100)
			mStageDouble[0] = 1;
		if(sData.expBouns != 100)
			mStageDouble[1] = 1;
		if(sData.rankExpBouns != 100)
			mStageDouble[2] = 1;
		if(sData.battkeDropBouns != 100)
			mStageDouble[3] = 1;
		if(sData.moneyBouns != 100)
			mStageDouble[4] = 1;
		if(sData.exploreBouns != 100)
			mStageDouble[5] = 1;
	}

	/// <summary>
	/// Finds the point id from the current map, sorts the shared GData.mStageList, builds one row
	/// per stage with its progress, top tip and open condition, orders the rows by category, and
	/// finally appends the locked character stages that were held back.
	/// </summary>
	private void SetExploreList() {
		Dictionary<int, ExploreList> eListD;
		ExploreList eList;
		TStageCondData sCond;
		TStageCondData[] openCondD;
		int[] openPraAy;
		int idx;
		int cond;
		int compIdx;
		int openConIdx;
		int tempId;

		if(GData.mMapDic.ContainsKey(MonoSingleton<UI_Map_M>.Inst.mCurMapId)) {
			mCityId = GData.mMapDic[MonoSingleton<UI_Map_M>.Inst.mCurMapId].NowPointId;	// mCityId is base City ID
		}
		if(!ChkCity()) {
			return;
		}

		eListD = new Dictionary<int, ExploreList>();
		// An in-place bubble sort into ascending order with Count passes, e.g. [3, 1, 2] becomes
		// [1, 2, 3]. It reorders the global list itself.
		for(cond = 0; cond < GData.mStageList.Count; cond++) {
			for(idx = 0; idx < GData.mStageList.Count - 1; idx++) {
				tempId = GData.mStageList[idx + 1];
				if(GData.mStageList[idx] <= tempId)
					continue;

				GData.mStageList[idx + 1] = GData.mStageList[idx];
				GData.mStageList[idx] = tempId;
			}
		}

		foreach(int stageId in GData.mStageList) {
			eList = new ExploreList(true);
			// A stage with a clear count gets that many progress pips; any other stage gets one
			// reward slot per collectable item.
			if(GData.mStageDic[stageId].clearTimes != 0) {
				eList.boxkind = 0;
				eList.ProgressCount = GData.mStageDic[stageId].clearTimes;
			}
			else {
				eList.boxkind = 1;
				eList.ProgressCount = (byte)GData.mStageDic[stageId].clearCollectItemAy.Length;
			}

			eList.stageId = stageId;
			eList.mainpicturekind = GData.mStageDic[stageId].stageKind;
			eList.MissionName = GData.mStageNameDic[stageId].textStr;
			eList.CostAP = GData.mStageDic[stageId].energyCost;
			eList.CostItem = GData.mStageDic[stageId].itemCost.itemPraAy[0];
			eList.Level = GData.mStageDic[stageId].stageLevel;
			eList.State = (byte)GFunction.GetStageState(stageId);
			eList.S_rewardLevel = GData.mStageDic[stageId].clearReward.itemRarity;
			eList.stageRePlay = GFunction.GetBit0_7(GData.mStageDic[stageId].stageFlag, 0);
			eList.stageNextPlay = GFunction.GetBit0_7(GData.mStageDic[stageId].stageFlag, 1);

			if(GData.mActStageTime.Count > 0) {
				if(GData.mActStageTime.ContainsKey(stageId))
					eList.TimeLeft = GData.mActStageTime[stageId];
			}

			if(GFunction.ChkStageAllClear(stageId)) {
				SetCompleteStage(stageId);
			}

			if(GFunction.ChkStageHasMap(stageId))
				eList.Event = 0;
			else
				eList.Event = 1;

			// A cleared stage gets tip 1, and a clear-count stage or a stage with state 0 gets tip
			// 0. Otherwise the tip comes from the bit test, or stays 0 from the constructor.
			if(GFunction.ChkStageAllClear(stageId)) {
				eList.TopTipSprite = 1;
			}
			else if(eList.boxkind != 1) {
				eList.TopTipSprite = 0;
			}
			else if(eList.State == 0) {
				eList.TopTipSprite = 0;
			}
			else if(GFunction.GetBit0_7(eList.State + 128, 7) == 1) {
				eList.TopTipSprite = 2;
			}

			if(GData.mStageDic[stageId].openCondAy.Length == 0) {
				eList.StageCond = 0;
			}
			else {
				openCondD = GData.mStageDic[stageId].openCondAy;
				for(idx = 0; idx < openCondD.Length; idx++) {
					sCond = openCondD[idx];
					// For open conditions of kind 2, parameters above 1000 are character ids. The
					// first is recorded, and the row is marked with condition 2 and, unless it is
					// already cleared, with tip 2 while the character's stage is locked.
					if(sCond.openCond == 2) {
						openPraAy = sCond.openPraAy;
						for(compIdx = 0; compIdx < openPraAy.Length; compIdx++) {
							cond = openPraAy[compIdx];
							if(cond <= 1000)
								continue;

							if(!mCharacterStageListData.ContainsKey(stageId))
								mCharacterStageListData.Add(stageId, (ushort)cond);

							eList.StageCond = sCond.openCond;
							eList.stageCharID = cond;
							if(eList.TopTipSprite == 1)
								continue;

							if(!GFunction.IsCollectStageUnlocked(mCharacterStageListData[stageId], (uint)stageId))
								eList.TopTipSprite = 2;
						}
					}

					// For open conditions of kind 1, the parameters are prerequisite stage ids.
					// The first is recorded in mStageCondData, and cleared prerequisites are added
					// to the complete list.
					if(sCond.openCond != 1)
						continue;

					openPraAy = sCond.openPraAy;
					for(openConIdx = 0; openConIdx < openPraAy.Length; openConIdx++) {
						cond = openPraAy[openConIdx];
						if(cond <= 0)
							continue;

						if(!mStageCondData.ContainsKey(stageId))
							mStageCondData.Add(stageId, cond);

						if(GData.mStageDic[cond].stageKind == 3) {
							if(GFunction.ChkStageAllClear(cond))
								SetCompleteStage(cond);

							if(!mCharacterStageListData.ContainsKey(cond))
								eList.StageCond = sCond.openCond;
							continue;
						}

						if(cond <= 1000)
							continue;

						if(GData.mStageDic[stageId].stageKind == 3) {
							Debug.Log("Error : openCond == ");
						}
						else if(cond >= 100000) {
							if(GFunction.ChkStageAllClear(cond))
								SetCompleteStage(cond);
						}
						else {
							SetCompleteStage();
						}

						if(!mCharacterStageListData.ContainsKey(cond))
							eList.StageCond = sCond.openCond;
					}
				}
			}

			// Locked character stages are kept aside so that they end up after the sorted rows.
			// eListD uses Add, so a stage id must appear only once in mStageList.
			if(eList.mainpicturekind == 1 && eList.TopTipSprite == 2 && eList.StageCond == 2) {
				eListD.Add(stageId, eList);
				continue;
			}

			mExplorListData.Add(eList);
		}

		SortStageList();

		// These checks match the conditions used to hold the rows back, so every held row is
		// appended.
		foreach(var nextData in eListD) {
			if(nextData.Value.StageCond != 2)
				continue;
			if(nextData.Value.mainpicturekind != 1)
				continue;
			if(nextData.Value.TopTipSprite != 2)
				continue;

			mExplorListData.Add(nextData.Value);
		}
	}

	/// <summary>
	/// Regroups the rows as activity, side, normal and character stages, with activity rows in the
	/// sortIdx order of mActStageDic. Then it moves the current story stage of this city to the
	/// top. Story rows other than that one, and kind-4 rows without an activity entry, are left
	/// out.
	/// </summary>
	private void SortStageList() {
		ExploreList storyStage = new ExploreList(true);
		List<ExploreList> tempNormalList = new List<ExploreList>();
		List<ExploreList> tempCharList = new List<ExploreList>();
		List<ExploreList> tempSideList = new List<ExploreList>();
		List<ExploreList> tempActList = new List<ExploreList>();
		List<KeyValuePair<int, TActStageData>> actStageList = new List<KeyValuePair<int, TActStageData>>(GData.mActStageDic);
		actStageList.Sort((s1, s2) => s1.Value.sortIdx.CompareTo(s2.Value.sortIdx));

		int idx;
		for(idx = 0; idx < mExplorListData.Count; idx++) {
			if(mExplorListData[idx].mainpicturekind == 0) {
				tempNormalList.Add(mExplorListData[idx]);
			}
			else if(mExplorListData[idx].mainpicturekind == 1) {
				tempCharList.Add(mExplorListData[idx]);
			}
			else if(mExplorListData[idx].mainpicturekind == 2) {
				tempSideList.Add(mExplorListData[idx]);
			}
			else if(mExplorListData[idx].mainpicturekind == 3) {
				if(GFunction.GetCityIdForStageId((int)GData.mNowStoryStageID) == mCityId)
					storyStage = mExplorListData[idx];
			}
		}

		foreach(KeyValuePair<int, TActStageData> node in actStageList) {
			TActStageData actStageData = node.Value;
			for(idx = 0; idx < mExplorListData.Count; idx++) {
				if(actStageData.stageId == mExplorListData[idx].stageId) {
					tempActList.Add(mExplorListData[idx]);
					break;
				}
			}
		}

		mExplorListData.Clear();

		// The order of the categories: 4 activity, 2 side, 0 normal and 1 character.
		int[] tempSort = new int[4]{4, 2, 0, 1};
		for(int cnt = 0; cnt < tempSort.Length; cnt++) {
			if(tempSort[cnt] == 4) {
				mExplorListData.AddRange(tempActList);
			}
			else if(tempSort[cnt] == 2) {
				mExplorListData.AddRange(tempSideList);
			}
			else if(tempSort[cnt] == 0) {
				mExplorListData.AddRange(tempNormalList);
			}
			else if(tempSort[cnt] == 1) {
				mExplorListData.AddRange(tempCharList);
			}
		}

		if(GData.mStageList.Contains((int)GData.mNowStoryStageID)) {
			if(GFunction.GetCityIdForStageId((int)GData.mNowStoryStageID) == mCityId) {
				mExplorListData.Remove(storyStage);
				mExplorListData.Insert(0, storyStage);
			}
		}
	}

	/// <summary>
	/// Keeps open rows (condition 0) that pass the tip check: non-activity stages always, and
	/// kind-4 activity stages while time remains or when their type is time-continue. Rows with
	/// condition 2 stay only if they are locked character stages, and every other row is dropped.
	/// </summary>
	private void FilterExploreList() {
		List<ExploreList> tempList = new List<ExploreList>();
		foreach(var node in mExplorListData) {
			if(ChkStageCond(node.StageCond, node.stageId) != 0) {
				if(ChkStageCond(node.StageCond, node.stageId) != 2)
					continue;

				if(node.mainpicturekind == 1 && node.TopTipSprite == 2)
					tempList.Add(node);
				continue;
			}

			// A row passes if it is a cleared replayable stage, a new stage, a character stage or
			// a locked stage; for example, a cleared normal stage with stageRePlay 0 is dropped.
			if(!(node.stageRePlay == 1 && node.TopTipSprite == 1)
				&& node.TopTipSprite != 0
				&& node.mainpicturekind != 1
				&& node.TopTipSprite != 2)
				continue;

			if(!GFunction.ChkActivityStage(node.stageId)) {
				tempList.Add(node);
			}
			else if(node.mainpicturekind == 4) {
				if(node.TimeLeft > 0 || GFunction.GetActivityType(node.stageId) == (byte)ActConditionType.ACTCOND_TIMECONTINUE)
					tempList.Add(node);
			}
		}

		mExplorListData.Clear();
		mExplorListData = tempList;
	}

	/// <summary>
	/// Destroys the boxes, puts the panel back at its start position and clip with the top index at
	/// 0, clears all per-list state, then rebuilds and slides the list back in. The bonus flags are
	/// not recomputed here.
	/// </summary>
	private void ResetExploreList() {
		foreach(var node in mExplorListBox) {
			node.stageBox.name = "StageBox";
			Destroy(node.stageBox);
		}

		mListPanel.clipOffset = PANEL_INIT_OFFSET;
		mListPanel.transform.localPosition = PANEL_INIT_POS;
		mStageBoxIdx = 0;
		mListPanel.ResetAndUpdateAnchors();
		mStageId = 0;
		tempCharacterDic.Clear();
		mExplorListData.Clear();
		mCharacterStageListData.Clear();
		mStageCondData.Clear();
		mCompleteStageList.Clear();
		mBoxTimeLabelDic.Clear();
		mExplorListBox.Clear();

		SetExploreList();
		FilterExploreList();
		SetBox();
		MoveListObj(0, 0);
	}

	/// <summary>
	/// Formats seconds in whole units, rounded down: more than a day shows days, more than an hour
	/// shows hours, and anything else shows minutes. For example, 90000 gives 1 day, 7200 gives 2
	/// hours, 3600 gives 60 minutes and 59 gives 0 minutes.
	/// </summary>
	private string SwitchTimeFormat(long aTime) {
		string res = string.Empty;
		if(aTime > 86400) {
			long dd = aTime / 86400;
			res = GFunction.GetCommStr(15017) + dd + GFunction.GetCommStr(50089);
		}
		else if(aTime > 3600) {
			long h = aTime / 3600;
			res = GFunction.GetCommStr(15017) + h + GFunction.GetCommStr(50090);
		}
		else {
			long m = aTime / 60;
			res = GFunction.GetCommStr(15017) + m + GFunction.GetCommStr(50091);
		}

		return res;
	}

	/// <summary>
	/// Explains why a masked stage is locked. For kinds 0, 2, 3 and 4 it names the first uncleared
	/// prerequisite stage and its city. For kind 1 it finds the character and the unlock entry for
	/// this stage, then shows the level needed and the name of the Kizuna level. An unknown stage
	/// (stageID 0) shows nothing.
	/// </summary>
	private void ChkStage(int stageId) {
		TStageData sData = GFunction.GetStageData(stageId);
		ushort charId;
		TStageCondData sCond;
		TStageCondData[] openCondD;
		TCardCollectInfo chInfo;
		int index;
		int downCnt;
		if(sData.stageID == 0)
			return;

		switch(sData.stageKind) {
			case 0:
			case 2:
			case 3:
			case 4:
				for (index = 0; index < sData.openCondAy.Length; index++) {
					sCond = sData.openCondAy[index];
					if (sCond.openCond != 1)
						continue;
					if (GFunction.ChkStageAllClear(sCond.openPraAy[0]))
						continue;

					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60042), GFunction.GetStageName(sCond.openPraAy[0]), GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(sCond.openPraAy[0]))), null, new int[0]);
					return;
				}
				break;
			case 1:
				charId = 0;
				openCondD = GData.mStageDic[sData.stageID].openCondAy;
				for (index = 0; index < openCondD.Length; index++) {
					sCond = openCondD[index];
					if (sCond.openCond != 2)
						continue;

					for (downCnt = 0; downCnt < sCond.openPraAy.Length; downCnt++) {
						if (sCond.openPraAy[downCnt] != 0)
							charId = (ushort)sCond.openPraAy[0];
					}
				}

				chInfo = GFunction.GetCardCollectInfo(charId);
				if (chInfo.npcId == 0)
					return;

				for (index = 0; index < chInfo.unlockInfo.Length; index++) {
					if((long) (ulong) chInfo.unlockInfo[index].stageId != (long) stageId)
						continue;

					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60059), chInfo.unlockInfo[index].lvNeed, GFunction.GetKizunaName(GFunction.GetKizunaLevel(chInfo.unlockInfo[index].kizunaNeed))), null, new int[0]);
					return;
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Reuses boxes while dragging; lists of six rows or fewer never reuse. boxMove is clipOffset.y
	/// + 490. For example, with mStageBoxIdx 0 and a clip offset of -740, boxMove is -250, so
	/// -(boxMove / 1) = 250 reaches the spacing. The top box then moves below the last one, the
	/// index becomes 1, and the box is rebound to row 1 + 6 - 1 = 6.
	/// </summary>
	private void ListOnDragEvent(GameObject aObj, Vector2 mPos) {
		var nextY = mPos.y;
		var targetPos = mListPanel.clipOffset;
		var boxMove = targetPos.y - -PANEL_OFFSET;
		if(mExplorListData.Count <= 6) {
			return;
		}

		if(nextY > 0) {
			if(mStageBoxCount > mStageBoxIdx) {
				if(-(boxMove / (mStageBoxIdx + 1)) >= mMoveSpacing) {
					mTempObj = mExplorListBox[0];
					mExplorListBox.RemoveAt(0);
					StageBoxData nextObj = mExplorListBox[mExplorListBox.Count - 1];
					Vector3 nextPos = nextObj.stageBox.transform.localPosition;
					TransformUtil.SetLocalPositionY(mTempObj.stageBox.transform, nextPos.y - BOX_SPACING);
					mExplorListBox.Insert(mExplorListBox.Count, mTempObj);
					mStageBoxIdx++;
					PreSetStageData(mTempObj, mStageBoxIdx + BOX_COUNT - 1);
				}
			}
		}
		else {
			// Dragging the other way, once the same ratio drops to the spacing or less, the bottom
			// box moves above the top one, the index goes down by one, and the box is rebound to
			// the new top row.
			if(mStageBoxIdx > 0) {
				if(-(boxMove / (mStageBoxIdx + 1)) <= mMoveSpacing) {
					mTempObj = mExplorListBox[mExplorListBox.Count - 1];
					mExplorListBox.RemoveAt(mExplorListBox.Count - 1);
					StageBoxData nextObj = mExplorListBox[0];
					Vector3 nextPos = nextObj.stageBox.transform.localPosition;
					TransformUtil.SetLocalPositionY(mTempObj.stageBox.transform, nextPos.y + BOX_SPACING);
					mExplorListBox.Insert(0, mTempObj);
					mStageBoxIdx--;
					PreSetStageData(mTempObj, mStageBoxIdx);
				}
			}
		}
	}

	/// <summary>
	/// Reads the stage id back from the box's name. A masked box only explains its lock, an
	/// activity stage is entered at once, and any other stage slides the panel out with action 3,
	/// so GoToStage runs when the slide ends.
	/// </summary>
	private void B_Stage(StageBoxData sBox) {
		int stageIdTemp = int.Parse(sBox.stageBox.name);
		mStageId = stageIdTemp;
		if(sBox.ChkStageMask()) {
			ChkStage(stageIdTemp);
			return;
		}

		if(GFunction.ChkActivityStage(stageIdTemp)) {
			GoToActStage();
			return;
		}

		mBackEvent = 3;
		MoveListObj(3, 800);
		UI_NoviceTeaching.CheckNovice(206, 602, new object[0]);
	}

	/// <summary>
	/// Allocates all collections and greys out and disables the base button. It finds the box
	/// template, puts the panel off screen at x 1500 and finds the bottom marker. Drags on the
	/// inventory button also feed the box reuse.
	/// </summary>
	protected override void OnLoadComplete() {
		mExplorListData = new List<ExploreList>();
		mExplorListBox = new List<StageBoxData>();
		mCharacterStageListData = new Dictionary<int, ushort>();
		mStageCondData = new Dictionary<int, int>();
		mBoxTimeLabelDic = new Dictionary<int, UILabel>();
		mTempTexture = new Dictionary<int, Texture>();
		mCompleteStageList = new List<int>();
		mStageKindBouns = new List<int>();
		mStageIdBouns = new List<int>();
		tempCharacterDic = new List<ushort>();
		mStageDouble = new int[6];	// AP, exp, rank exp, battle drop, money, explore (SetStageBouns)
		mButton_BasePlace = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Button_Base");
		UIButton basePlaceB = mButton_BasePlace.GetComponent<UIButton>();
		UILabel basePlaceL = GameObjectUtil.FindChildGameObjectByName(mButton_BasePlace, "Button_ScaleEqual_W_Text").GetComponent<UILabel>();
		basePlaceB.disabledColor = CLOSE_COLOR;
		basePlaceL.color = CLOSE_COLOR;
		basePlaceB.isEnabled = false;

		mButton_Recruit = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Button_Recruit");
		mListObject = GameObjectUtil.FindChildGameObjectByName( base.gameObject , "StageBoxOrigin" );
		mListPanel = ComponentUtil.GetComponent<UIPanel>(this.ResName + "_ScrollView");
		mListPanel.transform.localPosition = new Vector3(1500, 496);

		mScrollView = mListPanel.gameObject.GetComponent<UIScrollView>();
		mBottomObj = GameObjectUtil.FindChildGameObjectByName(mListPanel.gameObject, "null_b");

		GameObject invenObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Button_Inventory_1");
		UIEventListener.Get(invenObj).onDrag = ListOnDragEvent;
	}

	/// <summary>
	/// The order matters: SetBox binds boxes using mStageDouble and the item-bonus lists, so both
	/// bonus setters must run first, and the rows must be built and filtered before any box is
	/// bound.
	/// </summary>
	protected override void OnShow(bool isShow) {
		if(isShow) {
			InitUI();
			SetStageBouns();
			SetStageItemBouns();
			SetExploreList();
			FilterExploreList();
			SetBox();
			MoveListObj(0, 0);
			if(GData.mIsNovice) {
				if(!UI_NoviceTeaching.CheckNovice(205, 507, new object[0]))
					UI_NoviceTeaching.CheckNovice(206, 601, new object[0]);
			}
		}
	}

	/// <summary>
	/// Asks the server for the point's stage list again, using the reconnect form of the wait.
	/// </summary>
	public void UpdateList() {
		SendServer((ushort)mCityId, true);
		mBackEvent = 0;
	}

	/// <summary>
	/// Slides the panel out; when the slide ends, MoveListObj runs ResetExploreList.
	/// </summary>
	public void ReLoadExploreList(params int[] unUseAy) {
		mBackEvent = 1;
		MoveListObj(mBackEvent, 800);
	}

	/// <summary>
	/// After a stage has been entered, the screen is destroyed at once. Otherwise the map is
	/// reloaded with (mCityId / 10) % 100, so 1011 gives 101 % 100 = 1, and the panel slides out
	/// before the screen closes.
	/// </summary>
	public void CloseExploreList() {
		if(mIsGoToStage) {
			UISingleton<UI_ExploreList>.CloseAndDestroy();
			return;
		}

		MonoSingleton<UI_Map_M>.Inst.ReLoadMap((byte)(mCityId / 10 % 100));
		mBackEvent = 2;
		MoveListObj(mBackEvent, 800);
	}

	public void ShowExploreList() {
		Show(true);
	}

	public void ReciveActStage() {
		mBackEvent = 3;
		MoveListObj(3, 800);
	}
	
	/// <summary>
	/// Counts down event-stage labels from one shared start tick. rTime is the remainder of the
	/// remaining time in its display unit, and a label is rewritten only once the elapsed time
	/// passes it. For example, 7250 s left gives 7250 % 3600 = 50, so after 50 s each frame shows
	/// 7250 minus the elapsed time. A remainder of 0 is replaced with 60.
	/// </summary>
	private void Update() {
		if(!GFunction.ChkIsActCity(mCityId))
			return;
		if(GData.mActStageTimeTicks <= 0)
			return;

		for(int idx = 0; idx < mExplorListData.Count; idx++) {
			int stageId = mExplorListData[idx].stageId;
			if(!GData.mActStageTime.ContainsKey(stageId))
				continue;
			if(GData.mActStageTime[stageId] <= 0)
				continue;

			System.DateTime datetime = System.DateTime.Now;
			long differTicks = datetime.Ticks - GData.mActStageTimeTicks;
			System.TimeSpan tSpan = new System.TimeSpan(differTicks);
			int rTime = 0;
			if(GData.mActStageTime[stageId] > 86400)
				rTime = GData.mActStageTime[stageId] % 86400;
			else if(GData.mActStageTime[stageId] > 3600)
				rTime = GData.mActStageTime[stageId] % 3600;
			else
				rTime = GData.mActStageTime[stageId] % 60;

			// Once the elapsed time passes the remaining time, the stored time is set to 0, so
			// later frames skip this stage after the label shows zero.
			if(tSpan.TotalSeconds > GData.mActStageTime[stageId]) {
				// Stop UpdateTime
				GData.mActStageTime[stageId] = 0;
				rTime = 0;
			}
			else if(rTime == 0) {
				rTime = 60;
			}

			if(tSpan.TotalSeconds > rTime && mBoxTimeLabelDic.ContainsKey(stageId)) {
				if(GData.mActStageTime[stageId] > 0) {
					string tStr = SwitchTimeFormat((long)(GData.mActStageTime[stageId] - tSpan.TotalSeconds));
					mBoxTimeLabelDic[stageId].text = tStr;
				}
				else {
					string testTime = SwitchTimeFormat(0);
					mBoxTimeLabelDic[stageId].text = testTime;
				}
			}
		}
	}
	
}

// Stage messages of this screen: the stage list of a point (7/5, or 16/0 for an event city,
// answered by NetMsg_007_005 and NetMsg_016_000) and entering an event stage (16/3).
enum SFS2XGame : byte
{
	GETULSTAGEDATA = 0,
	NORMALMODE = 3,
	CHKCITYCOUNTOK = 5,
	CITY = 7,
	MAP = 16
}

// Open condition kinds of an event stage after ClearStage (1) and GetCharacter (2) of
// EStageOpenCond: open for a span of days, with no countdown.
enum ActConditionType : byte
{
	ACTCOND_TIMECONTINUE = 3
}
