/*
 * Carries out single skill-timeline events: camera shakes, weapon visibility, facing, shadows,
 * conditional time jumps, weapon projectiles and effect playback. Most handlers first fill a fresh
 * list of acting characters through DetermineControllers from the event's mainChar, then apply the
 * event's fields to each of them in turn. Event positions and rotations pass through each
 * character's GetRelativePosition and GetRelativeRotation before reaching WeaponItem or
 * EffectManager. DoConditionTimeJump is the one handler that changes playback state: it moves
 * currentTimer and currentEvnetPos and can set isStopped.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class TFatalSkillObject
{
	/// <summary>
	/// Shakes the camera of the first screen found, checked in this order: skill editor, battle,
	/// character info, mini character info. A CameraControl is added on first use and reused by
	/// later shakes. On the two character info screens it sits on SkillPreviewRoot rather than on
	/// the screen object. If none of the four screens exists, the event does nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoCameraShake(TFatalSkillEvent iEvent)
	{
		CameraControl cameraControl;
		if (MonoSingleton<UI_FatalSkillEdit>.IsExist)
		{
			cameraControl = MonoSingleton<UI_FatalSkillEdit>.Inst.gameObject.GetComponent<CameraControl>();
			if (cameraControl == null)
			{
				cameraControl = MonoSingleton<UI_FatalSkillEdit>.Inst.gameObject.AddComponent<CameraControl>();
			}
			cameraControl.Shake(iEvent.xPos, iEvent.yPos, iEvent.clipSpeed, iEvent.timeSpan);
		}
		else
		{
			if (MonoSingleton<UI_Battle>.IsExist)
			{
				cameraControl = MonoSingleton<UI_Battle>.Inst.gameObject.GetComponent<CameraControl>();
				if (cameraControl == null)
				{
					cameraControl = MonoSingleton<UI_Battle>.Inst.gameObject.AddComponent<CameraControl>();
				}
				cameraControl.Shake(iEvent.xPos, iEvent.yPos, iEvent.clipSpeed, iEvent.timeSpan);
			}
			else
			{
				if (MonoSingleton<UI_CharacterInfomation>.IsExist)
				{
					cameraControl = MonoSingleton<UI_CharacterInfomation>.Inst.SkillPreviewRoot.GetComponent<CameraControl>();
					if (cameraControl == null)
					{
						cameraControl = MonoSingleton<UI_CharacterInfomation>.Inst.SkillPreviewRoot.AddComponent<CameraControl>();
					}
					cameraControl.Shake(iEvent.xPos, iEvent.yPos, iEvent.clipSpeed, iEvent.timeSpan);
				}
				else
				{
					if (MonoSingleton<UI_CharacterInfomationMini>.IsExist)
					{
						cameraControl = MonoSingleton<UI_CharacterInfomationMini>.Inst.SkillPreviewRoot.GetComponent<CameraControl>();
						if (cameraControl == null)
						{
							cameraControl = MonoSingleton<UI_CharacterInfomationMini>.Inst.SkillPreviewRoot.AddComponent<CameraControl>();
						}
						cameraControl.Shake(iEvent.xPos, iEvent.yPos, iEvent.clipSpeed, iEvent.timeSpan);
					}
				}
			}
		}
	}

	/// <summary>
	/// Acts only on the battle screen and makes the same Shake call, with the same event fields, as
	/// DoCameraShake; no other camera call is made here.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoCameraMove(TFatalSkillEvent iEvent)
	{
		CameraControl cameraControl;
		if (MonoSingleton<UI_Battle>.IsExist)
		{
			cameraControl = MonoSingleton<UI_Battle>.Inst.gameObject.GetComponent<CameraControl>();
			if (cameraControl == null)
			{
				cameraControl = MonoSingleton<UI_Battle>.Inst.gameObject.AddComponent<CameraControl>();
			}
			cameraControl.Shake(iEvent.xPos, iEvent.yPos, iEvent.clipSpeed, iEvent.timeSpan);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoDisplayWeapon(TFatalSkillEvent currentEvent)
	{
		// DetermineControllers fills this new list by ref from mainChar; the list lives only for
		// this call.
		List<MecanimController> list = new List<MecanimController>();
		DetermineControllers(ref list, currentEvent.mainChar);
		for (int i = 0; i < list.Count; i++)
		{
			// Both the event's visible flag and its action value go to every selected character
			// unchanged.
			list[i].ShowWeapon(currentEvent.visible, currentEvent.action);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoFacing(TFatalSkillEvent iEvent)
	{
		List<MecanimController> list = new List<MecanimController>();
		DetermineControllers(ref list, iEvent.mainChar);
		// Action 0 sets facing to true, 1 sets it to false, and 2 flips each character's current
		// isFaceFront. Any other value leaves facing as it is. The second argument is false in all
		// three cases.
		switch (iEvent.action)
		{
		case 0:
		{
			for (int k = 0; k < list.Count; k++)
			{
				list[k].SetFacing(true, false);
			}
			break;
		}
		case 1:
		{
			for (int j = 0; j < list.Count; j++)
			{
				list[j].SetFacing(false, false);
			}
			break;
		}
		case 2:
		{
			for (int i = 0; i < list.Count; i++)
			{
				list[i].SetFacing(!list[i].isFaceFront(), false);
			}
			break;
		}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoConditionTimeJump(TFatalSkillEvent iEvent)
	{
		// Only action 0 has an effect, and only while needDash is false.
		switch (iEvent.action)
		{
		case 0:
			if (!needDash)
			{
				// Playback jumps to clipStart; the events the new time has passed are then skipped
				// so they do not fire.
				currentTimer = iEvent.clipStart;
				// The scan runs to the end of the list without stopping at the first later event,
				// so currentEvnetPos lands just past the last earlier-starting event. Example:
				// position 3, clipStart 2.0, events 3 to 5 starting at 1.0, 2.5 and 1.5: event 3
				// gives 4, event 4 is kept, and event 5 gives 6.
				for (int i = currentEvnetPos; i < eventList.Count; i++)
				{
					TFatalSkillEvent fatalSkillEvent = eventList[i];
					if (fatalSkillEvent.startTime < currentTimer)
					{
						// The first controller is checked only when an event is being skipped; if
						// it is null, playback is flagged stopped and the method returns at once.
						if (mecaControllers[0] == null)
						{
							isStopped = true;
							return;
						}
						currentEvnetPos = i + 1;
						justJumped = true;
					}
				}
			}
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoDisplayShadow(TFatalSkillEvent iEvent)
	{
		List<MecanimController> list = new List<MecanimController>();
		DetermineControllers(ref list, iEvent.mainChar);
		for (int i = 0; i < list.Count; i++)
		{
			// The same visible value is set on every selected character.
			list[i].shadowCodeOnOff = iEvent.visible;
		}
	}

	/// <summary>
	/// For each character, clones the left weapon when action is 0 and the right weapon otherwise,
	/// skipping characters without one. posEndChar sets the end point. With 0 it is relative to the
	/// caster. With 1 each target gets its own clone aimed relative to that target. With 2 the raw
	/// end point is flipped. With 3 each target gets a clone aimed at its original position. Other
	/// posEndChar values create nothing. moveType 1 moves the clone and 2 jumps it; other values
	/// leave it at the start point.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoWeaponProjectile(TFatalSkillEvent iEvent)
	{
		List<MecanimController> list = new List<MecanimController>();
		DetermineControllers(ref list, iEvent.mainChar);
		for (int i = 0; i < list.Count; i++)
		{
			GameObject weaponObject = null;
			if (iEvent.action == 0)
			{
				weaponObject = list[i].WeaponObjL;
			}
			else
			{
				weaponObject = list[i].WeaponObjR;
			}
			if (weaponObject == null)
			{
				continue;
			}
			if (iEvent.posEndChar == 0)
			{
				// Each clone is parented to the caster's world transform and removes itself after
				// timeSpan, through mTimeOutTime.
				GameObject gameObject = UnityEngine.Object.Instantiate(weaponObject);
				WeaponItem weaponItem = gameObject.AddComponent<WeaponItem>();
				weaponItem.transform.parent = list[i].mWorldTransform;
				// Only this case keeps the source weapon's world scale, converted into the
				// parent's local space; the other cases use unit scale.
				weaponItem.transform.localScale = list[i].mWorldTransform.InverseTransformVector(weaponObject.transform.lossyScale);
				weaponItem.mWorldTransform = list[i].mWorldTransform;
				weaponItem.mTimeOutTime = iEvent.timeSpan;
				weaponItem.mSortOrderOffset = iEvent.layerOffset;
				weaponItem.mSyncOrderWithPos = true;
				weaponItem.PositionLocal = list[i].GetRelativePosition(new Vector3(iEvent.xPos, iEvent.yPos, iEvent.zPos));
				weaponItem.transform.localRotation = Quaternion.Euler(list[i].GetRelativeRotation(new Vector3(iEvent.xRot, iEvent.yRot, iEvent.zRot)));
				Vector3 posEnd = list[i].GetRelativePosition(new Vector3(iEvent.xPosEnd, iEvent.yPosEnd, iEvent.zPosEnd));
				int moveType = iEvent.moveType;
				if (moveType == 1)
				{
					weaponItem.MoveTo(new TMoveTo(posEnd, iEvent.moveTime), DetermineEaseType(iEvent.moveEaseType), true);
				}
				else if (moveType == 2)
				{
					// clipStart is the extra JumpTo argument here; DoPlayEffect uses the same
					// field as jumpHeight.
					weaponItem.JumpTo(new TMoveTo(posEnd, iEvent.moveTime), iEvent.clipStart, DetermineEaseType(iEvent.moveEaseType));
				}
			}
			else if (iEvent.posEndChar == 1)
			{
				// Each target yields its own clone, so three targets produce three projectiles per
				// character.
				for (int j = 0; j < iEvent.effectTargetInfo.target.Count; j++)
				{
					GameObject gameObject2 = UnityEngine.Object.Instantiate(weaponObject);
					WeaponItem weaponItem2 = gameObject2.AddComponent<WeaponItem>();
					weaponItem2.transform.parent = list[i].mWorldTransform;
					weaponItem2.transform.localScale = Vector3.one;
					weaponItem2.mWorldTransform = list[i].mWorldTransform;
					weaponItem2.mTimeOutTime = iEvent.timeSpan;
					weaponItem2.mSortOrderOffset = iEvent.layerOffset;
					weaponItem2.mSyncOrderWithPos = true;
					weaponItem2.PositionLocal = list[i].GetRelativePosition(new Vector3(iEvent.xPos, iEvent.yPos, iEvent.zPos));
					weaponItem2.transform.localRotation = Quaternion.Euler(list[i].GetRelativeRotation(new Vector3(iEvent.xRot, iEvent.yRot, iEvent.zRot)));
					// Each target byte indexes mecaControllersByStand, and the end point is made
					// relative to that target's controller rather than the caster's.
					Vector3 relativePosition = mecaControllersByStand[(byte)iEvent.effectTargetInfo.target[j]].GetRelativePosition(new Vector3(iEvent.xPosEnd, iEvent.yPosEnd, iEvent.zPosEnd));
					int moveType = iEvent.moveType;
					if (moveType == 1)
					{
						weaponItem2.MoveTo(new TMoveTo(relativePosition, iEvent.moveTime), DetermineEaseType(iEvent.moveEaseType), true);
					}
					else if (moveType == 2)
					{
						weaponItem2.JumpTo(new TMoveTo(relativePosition, iEvent.moveTime), iEvent.clipStart, DetermineEaseType(iEvent.moveEaseType));
					}
				}
			}
			else if (iEvent.posEndChar == 2)
			{
				GameObject gameObject3 = UnityEngine.Object.Instantiate(weaponObject);
				WeaponItem weaponItem3 = gameObject3.AddComponent<WeaponItem>();
				weaponItem3.transform.parent = list[i].mWorldTransform;
				weaponItem3.transform.localScale = Vector3.one;
				weaponItem3.mWorldTransform = list[i].mWorldTransform;
				weaponItem3.mTimeOutTime = iEvent.timeSpan;
				weaponItem3.mSortOrderOffset = iEvent.layerOffset;
				weaponItem3.mSyncOrderWithPos = true;
				weaponItem3.PositionLocal = list[i].GetRelativePosition(new Vector3(iEvent.xPos, iEvent.yPos, iEvent.zPos));
				weaponItem3.transform.localRotation = Quaternion.Euler(list[i].GetRelativeRotation(new Vector3(iEvent.xRot, iEvent.yRot, iEvent.zRot)));
				Vector3 flipPosition = new Vector3(iEvent.xPosEnd, iEvent.yPosEnd, iEvent.zPosEnd);
				// The raw end point is flipped around the origin when the caster's StandPosIdx is
				// above 6; for index 6 or below it is passed as false.
				flipPosition = EffectManager.GetFlipPosition(Vector3.zero, flipPosition, list[i].StandPosIdx > 6);
				int moveType = iEvent.moveType;
				if (moveType == 1)
				{
					weaponItem3.MoveTo(new TMoveTo(flipPosition, iEvent.moveTime), DetermineEaseType(iEvent.moveEaseType), true);
				}
				else if (moveType == 2)
				{
					weaponItem3.JumpTo(new TMoveTo(flipPosition, iEvent.moveTime), iEvent.clipStart, DetermineEaseType(iEvent.moveEaseType));
				}
			}
			else if (iEvent.posEndChar == 3)
			{
				for (int k = 0; k < iEvent.effectTargetInfo.target.Count; k++)
				{
					GameObject gameObject4 = UnityEngine.Object.Instantiate(weaponObject);
					WeaponItem weaponItem4 = gameObject4.AddComponent<WeaponItem>();
					weaponItem4.transform.parent = list[i].mWorldTransform;
					weaponItem4.transform.localScale = Vector3.one;
					weaponItem4.mWorldTransform = list[i].mWorldTransform;
					weaponItem4.mTimeOutTime = iEvent.timeSpan;
					weaponItem4.mSortOrderOffset = iEvent.layerOffset;
					weaponItem4.mSyncOrderWithPos = true;
					weaponItem4.PositionLocal = list[i].GetRelativePosition(new Vector3(iEvent.xPos, iEvent.yPos, iEvent.zPos));
					weaponItem4.transform.localRotation = Quaternion.Euler(list[i].GetRelativeRotation(new Vector3(iEvent.xRot, iEvent.yRot, iEvent.zRot)));
					// Uses the target's original position instead of its current relative
					// position, unlike posEndChar 1.
					Vector3 relativeOriginalPosition = mecaControllersByStand[(byte)iEvent.effectTargetInfo.target[k]].GetRelativeOriginalPosition(new Vector3(iEvent.xPosEnd, iEvent.yPosEnd, iEvent.zPosEnd));
					int moveType = iEvent.moveType;
					if (moveType == 1)
					{
						weaponItem4.MoveTo(new TMoveTo(relativeOriginalPosition, iEvent.moveTime), DetermineEaseType(iEvent.moveEaseType), true);
					}
					else if (moveType == 2)
					{
						weaponItem4.JumpTo(new TMoveTo(relativeOriginalPosition, iEvent.moveTime), iEvent.clipStart, DetermineEaseType(iEvent.moveEaseType));
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays the event's effect (event type 2) at each main character, placed relative to it as in
	/// DoWeaponProjectile. Overwritable effects take the weapon's variant, as MMS preloads them.
	/// With a skillID the effect carries the hit on the event's targets (EffectInfo).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoPlayEffect(TFatalSkillEvent iEvent)
	{
		List<MecanimController> list = new List<MecanimController>();
		DetermineControllers(ref list, iEvent.mainChar);
		// Targets are copied once into a byte list that every TEffectPlayInfo built below shares.
		// A null target list gives an empty list.
		List<byte> targets = new List<byte>();
		if (iEvent.effectTargetInfo.target != null)
		{
			for (int j = 0; j < iEvent.effectTargetInfo.target.Count; j++)
			{
				targets.Add((byte)iEvent.effectTargetInfo.target[j]);
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			TEffectPlayInfo info = new TEffectPlayInfo(true);
			// Overwritable names are resolved against weaponEffectData for each character; the
			// on-hit name below follows the same rule.
			info.effectName = iEvent.isEffectOverwritable ? GFunction.GetOverwriteEffName(iEvent.effectName, weaponEffectData) : iEvent.effectName;
			info.skillId = (ushort)iEvent.skillID;
			info.lifeTime = iEvent.timeSpan;
			info.parent = list[i].mWorldTransform;
			info.world = list[i].mWorldTransform;
			// Start and end points both go through the caster's relative space, so an effect moves
			// within the caster's frame.
			info.startPos = list[i].GetRelativePosition(new Vector3(iEvent.xPos, iEvent.yPos, iEvent.zPos));
			info.startRot = list[i].GetRelativeRotation(new Vector3(iEvent.xRot, iEvent.yRot, iEvent.zRot));
			info.endPos = list[i].GetRelativePosition(new Vector3(iEvent.xPosEnd, iEvent.yPosEnd, iEvent.zPosEnd));
			info.posMoveType = iEvent.moveType;
			info.posEaseType = DetermineEaseType(iEvent.moveEaseType);
			info.posEaseTime = iEvent.moveTime;
			// clipStart is reused as the jump height and moveTime as the ease time, matching the
			// projectile JumpTo and MoveTo calls.
			info.jumpHeight = iEvent.clipStart;
			info.sortOffset = iEvent.layerOffset;
			info.SyncOrder = true;
			info.managerMecanim = list[i];
			// sourceIdx is the caster's stand position, which the effect pairs with targetIdxList.
			info.sourceIdx = list[i].StandPosIdx;
			info.targetIdxList = targets;
			info.isFatalSkill = isFatal;
			info.onHitEffectName = iEvent.isOnHitEffectOverwritable ? GFunction.GetOverwriteEffName(iEvent.onHitEffectName, weaponEffectData) : iEvent.onHitEffectName;
			// The on-hit position and rotation are passed as raw event values, not through the
			// caster's relative conversion as the start and end points are.
			info.onHitEffectStartPos = new Vector3(iEvent.onHitEffectxPos, iEvent.onHitEffectyPos, iEvent.onHitEffectzPos);
			info.onHitEffectStartRot = new Vector3(iEvent.onHitEffectXRot, iEvent.onHitEffectYRot, iEvent.onHitEffectZRot);
			info.onHitSoundId = iEvent.onHitSoundID;
			info.freezeTime = iEvent.freezeTime;
			EffectManager.PlayEft(info);
		}
	}
}
