/*
 * Drives the battle screen's reactions to game-side calls: floating damage numbers, item and
 * crystal drop effects, tip labels, the auto-battle button sprite, background dimming and chat
 * pictures. Each seat has three damage printers, and a per-seat counter picks among them in turn.
 * A small holder object keeps the chosen printer reachable until a DOTween fade callback hides it.
 * Drop effects are cloned from templates and placed at BattleSys.mOriginPos for the stand. Their
 * render order is set from that position's y, and they are destroyed on a timer. Chat pictures
 * rotate through display slots and queue when a slot is busy.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public partial class UI_Battle : UISingleton<UI_Battle>
{
	/// <summary>
	/// damageKind sets the label colour: 1 and 3 white, 2 green, 4 and 5 yellow. Kinds 3 and 5 also
	/// show Critical1 or Critical2 and play the pop animation. Any other kind hides the printer's
	/// children and returns. gramsA of 1 or 2 appends a suffix to the number.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_DamageNumber_Control(byte Seat, int damageKind, int HitNumber, int gramsA = 0)
	{
		DamagePrintHolder holder = new DamagePrintHolder();
		// The raw count is also the label depth, so later hits draw above earlier ones. With index
		// % 3, counts 0,1,2,3 use slots 0,1,2,0, and a fourth hit on a seat reuses the first hit's
		// printer.
		int index = mDamage_Count[Seat];
		mDamage_Count[Seat]++;
		holder.hp_print = mDic_DamageNumber[Seat][index % 3];
		GameObject rootObject = holder.hp_print.rootObject;
		UILabel uILabel = null;
		// Hides every child first, so a label or marker left from this slot's previous use does
		// not stay visible.
		TransformUtil.SetChildActive(rootObject, false);
		switch (damageKind)
		{
		case 1:
		case 3:
			uILabel = holder.hp_print.whiteLabel;
			break;
		case 2:
			uILabel = holder.hp_print.greenLabel;
			break;
		case 4:
		case 5:
			uILabel = holder.hp_print.yellowLabel;
			break;
		}
		switch (damageKind)
		{
		case 5:
			GameObjectUtil.SetGobjActive(holder.hp_print.Critical2.gameObject, true);
			GameObjectUtil.SetGobjActive(holder.hp_print.Critical1.gameObject, false);
			holder.hp_print.Critical2.depth = index;
			break;
		case 3:
			GameObjectUtil.SetGobjActive(holder.hp_print.Critical1.gameObject, true);
			GameObjectUtil.SetGobjActive(holder.hp_print.Critical2.gameObject, false);
			holder.hp_print.Critical1.depth = index;
			break;
		default:
			GameObjectUtil.SetGobjActive(holder.hp_print.Critical2.gameObject, false);
			GameObjectUtil.SetGobjActive(holder.hp_print.Critical1.gameObject, false);
			break;
		}
		// num is the end scale of the pop tween: 1.5 for kinds 3 and 4, 2 for kind 5, otherwise 1.
		float num = 1f;
		switch (damageKind)
		{
		case 3:
		case 4:
			num = 1.5f;
			break;
		case 5:
			num = 2f;
			break;
		}
		holder.hp_print.rootObject.transform.localScale *= num;
		// Kinds outside 1 to 5 stop here with the slot's children hidden; the seat counter has
		// still advanced.
		if (uILabel == null)
		{
			return;
		}
		GameObjectUtil.SetGobjActive(uILabel.gameObject, true);
		uILabel.depth = index;
		GameObjectUtil.SetGobjActive(rootObject, true);
		if (uILabel != null)
		{
			uILabel.text = HitNumber.ToString();
		}
		// Stops the tweens from this slot's previous use before resetting it, so they cannot move
		// or fade the reused printer. Alpha goes back to 1 because the previous fade left it at 0.
		// The printer starts 10 units below its origin.
		holder.hp_print.killAllTweener();
		rootObject.transform.localScale = Vector3.one;
		rootObject.transform.localPosition = Vector3.zero;
		rootObject.transform.localPosition += Vector3.up * -10f;
		uILabel.color = new Color(uILabel.color.r, uILabel.color.g, uILabel.color.b, 1f);
		if (gramsA == 1)
		{
			uILabel.text += X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16576);
		}
		else if (gramsA == 2)
		{
			uILabel.text += X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16582);
		}
		// Critical path: scale grows from 0.1 to num over 0.3s with an elastic ease. After 0.467s
		// the printer rises and fades over 0.167s, and the fade callback hides the markers and the
		// root.
		if (damageKind == 3 || damageKind == 5)
		{
			holder.hp_print.printScaleTweener = DOTweentUtil.LocalSize(holder.hp_print.rootObject.transform, 0.1f, num, 0.3f, Ease.OutElastic, null, 0f);
			holder.hp_print.rootObject.transform.localPosition += Vector3.up * 50f;
			// The target is read after the 50-unit jump, so a printer starting at y -10 sits at 40
			// and moves to 90.
			holder.hp_print.disappearTweener_move = DOTweentUtil.LocalMove(holder.hp_print.rootObject.transform, holder.hp_print.rootObject.transform.localPosition + Vector3.up * 50f, 0.167f, Ease.Linear, null).SetDelay(0.467f);
			holder.hp_print.disappearTweener_remove = DOTweentUtil.TextAlpha(uILabel, 0f, 0.167f, Ease.Linear, 0.467f, holder.OnCriticalFadeComplete);
		}
		else
		{
			// Both move targets are computed before either tween runs. Starting at y -10, the
			// first tween goes to 40 and the second, after 0.134s, goes to -10 + -10 = -20. At
			// 0.435s the printer moves toward 40 while fading over 0.167s.
			Vector3 localPosition = holder.hp_print.rootObject.transform.localPosition;
			holder.hp_print.printPosTweener = DOTweentUtil.LocalMove(holder.hp_print.rootObject.transform, holder.hp_print.rootObject.transform.localPosition + Vector3.up * 50f, 0.134f, Ease.Linear, null);
			holder.hp_print.printPosTweener2 = DOTweentUtil.LocalMove(holder.hp_print.rootObject.transform, holder.hp_print.rootObject.transform.localPosition + localPosition, 0.134f, Ease.Linear, null).SetDelay(0.134f);
			holder.hp_print.disappearTweener_move = DOTweentUtil.LocalMove(holder.hp_print.rootObject.transform, holder.hp_print.rootObject.transform.localPosition + Vector3.up * 50f, 0.167f, Ease.Linear, null).SetDelay(0.435f);
			holder.hp_print.disappearTweener_remove = DOTweentUtil.TextAlpha(uILabel, 0f, 0.167f, Ease.Linear, 0.435f, holder.OnNormalFadeComplete);
		}
		GameObjectUtil.SetGobjActive(holder.hp_print.rootObject, true);
		// Stores the printer back into the same slot that index % 3 chose.
		mDic_DamageNumber[Seat][index % 3] = holder.hp_print;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_CloseTouch(bool closeSwitch)
	{
		// The object is active when closeSwitch is false.
		GameObjectUtil.SetGobjActive(mInfo_CloseTouch, !closeSwitch);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_AutoBattle(byte type)
	{
		// If the named child sprite is missing, the button keeps its current sprite. Types 1 and 2
		// pick their own sprites, and any other value picks a third.
		UISprite uISprite = ComponentUtil.GetChildComponentByName<UISprite>(mButton_Auto, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16588));
		if (uISprite == null)
		{
			return;
		}
		switch (type)
		{
		case 1:
			uISprite.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16596);
			break;
		case 2:
			uISprite.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16616);
			break;
		default:
			uISprite.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16636);
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_TipLable_Ptrint(byte Kind, float Sec)
	{
		// Clears existing tip labels and starts the appear with Sec before enabling a child. Kinds
		// 1 to 7 each enable one named child; any other Kind enables none here.
		UIport_TipLable_DestroyAllLable();
		UIport_TipLable_Appear(Sec);
		switch (Kind)
		{
		case 1:
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_TipLable, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16656)), true);
			break;
		case 2:
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_TipLable, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16676)), true);
			break;
		case 3:
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_TipLable, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16710)), true);
			break;
		case 4:
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_TipLable, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16732)), true);
			break;
		case 5:
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_TipLable, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16768)), true);
			break;
		case 6:
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_TipLable, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16800)), true);
			break;
		case 7:
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_TipLable, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16836)), true);
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_DropCrystal(int standIdx, int GetMemberIndex)
	{
		// Returns when GetMemberIndex exceeds MAX_PEOPLE_NUM or standIdx is below it. Only stand
		// indices at or above that count reach the effect.
		if (GetMemberIndex > (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			return;
		}
		if (standIdx < (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			return;
		}
		GameObject gameObject = Object.Instantiate(mInfo_DropCrystal);
		GameObjectUtil.SetGobjActive(gameObject, true);
		gameObject.transform.parent = transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = BattleSys.mOriginPos[standIdx];
		// This is the world position at mOriginPos, read before the root is moved onto the stand's
		// child. The named inner child keeps this spot.
		Vector3 vector = gameObject.transform.position;
		gameObject.transform.position = GameObjectUtil.FindChildGameObjectByName(mStand[standIdx].gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(2728)).transform.position;
		// Random.Range with ints gives -5 to 29, so the vertical offset is at most 0.0029 units.
		GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16866)).transform.position = vector + Vector3.up * Random.Range(-5, 30) * 0.0001f;
		RenderOrderUtil.ModifyRenderOrder(gameObject.GetComponent<UIPanel>(), ERenderLayer.StarDust, BattleSys.mOriginPos[standIdx].y);
		Object.Destroy(gameObject, 3f);
		Vector3 position = GameObjectUtil.FindChildGameObjectByName(BattleCharacterBox_cs[GetMemberIndex].gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16880)).transform.position;
		// The crystal-move component flies the child toward the point found on the member's
		// character box. The clone itself is destroyed 3s after creation.
		GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16912)).AddComponent<Com_CrystalMoveA>();
		GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16912)).GetComponent<Com_CrystalMoveA>().MoveLightPos(position);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_DropItemBox(int standIdx, int rarityVal)
	{
		// Clamps rarity to the range 1 to 5 (7 becomes 5; 0 or -3 become 1). Its text names the
		// template child to clone.
		int rarity;
		if (rarityVal > 5)
		{
			rarity = 5;
		}
		else if (rarityVal >= 1)
		{
			rarity = rarityVal;
		}
		else
		{
			rarity = 1;
		}
		// The item counter and its printout update once per drop, before the box appears.
		GetItemCountS++;
		Print_GetItem();
		GameObject gameObject = Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(mInfo_ItemBox, rarity.ToString()));
		GameObjectUtil.SetGobjActive(gameObject, true);
		TransformUtil.SetParent(gameObject, mInfo_ItemBox);
		gameObject.transform.localPosition = BattleSys.mOriginPos[standIdx];
		// A UIPanel is added so RenderOrderUtil can layer the box by its stand's y. The box is
		// destroyed after 2s.
		UIPanel component = gameObject.AddComponent<UIPanel>();
		RenderOrderUtil.ModifyRenderOrder(component, ERenderLayer.Treasure, BattleSys.mOriginPos[standIdx].y);
		MonoSingleton<AudioSys>.Inst.PlaySound(407);
		Object.Destroy(gameObject, 2f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_BackGroundDarkControl(float darkA, bool isMyTeam, float timeA = 0.2f)
	{
		// Alpha tweens to 1 - darkA, so a darkA of 0.3 fades toward 0.7.
		DOTweentUtil.FadeAlpha(mBattle_BigAttackBackground, 1f - darkA, timeA, 0f, Ease.Linear, null);
		GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(mBattle_BigAttackBackground.parent.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16926));
		// The sibling object shows only when darkA is below 0.2. For the opposing team it is
		// turned 180° about z.
		if (darkA < 0.2f)
		{
			gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, !isMyTeam ? 180 : 0);
			GameObjectUtil.SetGobjActive(gameObject, true);
		}
		else
		{
			GameObjectUtil.SetGobjActive(gameObject, false);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_BackGroundControl(ushort backgroundId)
	{
		// The id is stored before the coroutine starts, so BattleStageData holds it even before
		// BackGroundSet runs.
		BattleStageData.battleBgType = backgroundId;
		CoroutineManager.StartCoroutineEx(BackGroundSet(backgroundId), false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_RushModeControl(bool Open, bool isMyTeam)
	{
		RushModePrint(Open, isMyTeam);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_ShowChatMsg(string name, int colorKind, int picID)
	{
		// A slot that is still showing, or that already has waiting items, takes the new picture
		// into its queue so order is kept. Otherwise the picture shows at once.
		if (mChatShowTime[mChatObjIdx] > 0.0 || mChatQueue[mChatObjIdx].Count > 0)
		{
			mChatQueue[mChatObjIdx].Enqueue(new ChatPictureData
			{
				name = name,
				colorKind = colorKind,
				picID = picID
			});
		}
		else
		{
			ShowChatStart(mChatObjIdx, colorKind, name, picID);
		}
		// Each call moves to the next slot and wraps at mChatShowObj.Length, so with three slots
		// calls go 0,1,2,0.
		mChatObjIdx++;
		if (mChatObjIdx >= mChatShowObj.Length)
		{
			mChatObjIdx = 0;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UIport_CloseAllWindow()
	{
		UIport_CloseAllInfo();
	}

	/// <summary>
	/// Keeps one printer while its tweens run; the fade callbacks hide it again.
	/// </summary>
	private sealed class DamagePrintHolder
	{
		public DamagePrint hp_print;

		/// <summary>
		/// Hides both critical markers, then the root, through the normal callback.
		/// </summary>
		public void OnCriticalFadeComplete()
		{
			GameObjectUtil.SetGobjActive(hp_print.Critical1.gameObject, false);
			GameObjectUtil.SetGobjActive(hp_print.Critical2.gameObject, false);
			OnNormalFadeComplete();
		}

		public void OnNormalFadeComplete()
		{
			GameObjectUtil.SetGobjActive(hp_print.rootObject, false);
		}
	}
}
