/*
 * Static loaders fill GData's NPC message, morale routine, activity stage and banner tables from
 * packed text assets, each as a coroutine-style enumerator that runs in two steps. The first
 * MoveNext creates a PacketData, starts LoadTextAstData and yields its result so the caller can
 * wait on it. The second MoveNext clears the target collection, reads records in order with
 * Get<T>, releases the packet and calls GoNext on the UI_Downloading singleton. Reads are
 * positional, so every field must be read in stream order, even ones that are thrown away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;
using X4vckRISblwYfhcLu1;

public partial class GData
{
	/// <summary>
	/// Returns a fresh enumerator each call; the caller must step it, for example as a coroutine,
	/// or nothing is loaded.
	/// </summary>
	public static IEnumerator LoadNpcMessageData() { return new LoadNpcMessageEnumerator(); }

	public static IEnumerator LoadMoraleRoutineData() { return new LoadMoraleRoutineEnumerator(); }

	public static IEnumerator LoadActivityData() { return new LoadActStageEnumerator(); }

	public static IEnumerator LoadBannerData() { return new LoadBannerEnumerator(); }

	/// <summary>
	/// Its fields hold the loop state across the yield between the load step and the parse step.
	/// </summary>
	private sealed class LoadNpcMessageEnumerator : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal PacketData packet;

		internal int messageKey;

		internal int count;

		internal int index;

		internal TNpcMessageData message;

		internal int stageId;

		internal byte stepId;

		internal string text;

		internal int state;

		internal object current;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool MoveNext()
		{
			// State is set to -1 before running a step, so an exception or a later call ends in
			// the default case instead of repeating a step.
			int previousState = state;
			state = -1;
			switch (previousState)
			{
			case 0:
				packet = new PacketData();
				current = packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(103272));
				state = 1;
				return true;
			case 1:
				// Clearing first means a reload replaces the old messages rather than adding to
				// them, and an empty asset leaves the dictionary empty.
				GData.mNpcMessageDic.Clear();
				if (packet.Size > 0)
				{
					messageKey = 0;
					// The record count comes first; each record is an int stage id, a byte step id
					// and a string.
					count = packet.Get<int>(false);
					for (index = 0; index < count; index++)
					{
						message = new TNpcMessageData(true);
						stageId = packet.Get<int>(false);
						stepId = packet.Get<byte>(false);
						text = packet.Get<string>(true);
						message.stageId = stageId;
						message.stepId = stepId;
						message.textStr = text;
						// Keys are a running counter from 0, not the stage id, so records that
						// share a stage id don't collide; for three records the keys are 0, 1 and
						// 2.
						GData.mNpcMessageDic.Add(messageKey, message);
						messageKey++;
					}
				}
				// The packet is cleared and dropped only after parsing, and GoNext follows on
				// every path through this step, including an empty asset.
				packet.Clear();
				packet = null;
				MonoSingleton<UI_Downloading>.Inst.GoNext();
				state = -1;
				return false;
			default:
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerHidden]
		public void Dispose()
		{
			state = -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed class LoadMoraleRoutineEnumerator : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal PacketData packet;

		internal int lastIndex;

		internal TChatRoutineData routine;

		internal uint coordCount;

		internal int coordIndex;

		internal TChatCharCoordData coord;

		internal uint itemCount;

		internal int groupIndex;

		internal int lastSubGroupId;

		internal int itemIndex;

		internal int subGroupId;

		internal TActionRoutineData group;

		internal TActionRoutineItem item;

		internal int state;

		internal object current;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool MoveNext()
		{
			int previousState = state;
			state = -1;
			switch (previousState)
			{
			case 0:
				packet = new PacketData();
				current = packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(103304));
				state = 1;
				return true;
			case 1:
				GData.mMoraleRoutineDataDic.Clear();
				if (packet.Size > 0)
				{
					// There is no record count; records are read until the read position reaches
					// Size, and lastIndex stops the loop if a pass leaves the position unchanged.
					lastIndex = -1;
					while (packet.Index < packet.Size)
					{
						if (lastIndex == packet.Index)
						{
							break;
						}
						lastIndex = packet.Index;
						routine = new TChatRoutineData(true);
						// A leading uint of each record is read and discarded to keep the position
						// aligned.
						packet.Get<uint>(false);
						routine.id = packet.Get<ushort>(false);
						routine.charId = packet.Get<ushort>(false);
						coordCount = packet.Get<uint>(false);
						for (coordIndex = 0; coordIndex < coordCount; coordIndex++)
						{
							coord = new TChatCharCoordData(true);
							coord.phaseLimit = packet.Get<byte>(false);
							// Each coordinate byte is offset by 100 and scaled by a tenth: 125
							// gives 2.5 and 90 gives -1.0, so the range is -10.0 to 15.5.
							coord.coord.x = (packet.Get<byte>(false) - 100) / 10f;
							coord.coord.y = (packet.Get<byte>(false) - 100) / 10f;
							coord.defaultExp = packet.Get<byte>(false);
							routine.coordList.Add(coord);
						}
						itemCount = packet.Get<uint>(false);
						// Consecutive items with the same nonzero subgroup id share one
						// TActionRoutineData; a new id opens a new group at the end of actionList.
						groupIndex = -1;
						lastSubGroupId = 0;
						for (itemIndex = 0; itemIndex < itemCount; itemIndex++)
						{
							// A subgroup id of 0 leaves groupIndex alone, so the item joins the
							// group used by the previous item.
							subGroupId = packet.Get<int>(false);
							if (subGroupId != 0)
							{
								if (subGroupId != lastSubGroupId)
								{
									group = new TActionRoutineData(true);
									group.subGroupId = subGroupId;
									routine.actionList.Add(group);
									groupIndex = routine.actionList.IndexOf(group);
								}
								else
								{
									// Reached when the id repeats, for example ids 5, 5, 7 give a
									// group for 5 holding two items, then a group for 7.
									group = routine.actionList[groupIndex];
								}
								lastSubGroupId = subGroupId;
							}
							item = new TActionRoutineItem(true);
							item.textId = packet.Get<int>(false);
							item.itemType = packet.Get<byte>(false);
							item.act = packet.Get<int>(false);
							item.emo = packet.Get<int>(false);
							item.actA = packet.Get<int>(false);
							item.emoA = packet.Get<int>(false);
							// Fractional values are stored as thousandths: a stored 1500 becomes
							// 1.5.
							item.blush = packet.Get<int>(false) / 1000f;
							item.eyeReflect = packet.Get<int>(false) / 1000f;
							item.yandere = packet.Get<int>(false) / 1000f;
							item.voice = packet.Get<int>(false);
							item.voiceStart = packet.Get<int>(false) / 1000f;
							item.voiceVol = packet.Get<int>(false) / 1000f;
							item.voicePitch = packet.Get<int>(false) / 1000f;
							item.time = packet.Get<int>(false) / 1000f;
							// Any nonzero byte marks the item as interruptible.
							item.isInteruptible = (packet.Get<byte>(false) > 0);
							// The item is added through groupIndex, which points at the group
							// chosen above.
							routine.actionList[groupIndex].routineItems.Add(item);
						}
						// When two records share an id, the first one read is kept and the later
						// one is skipped.
						if (!GData.mMoraleRoutineDataDic.ContainsKey(routine.id))
						{
							GData.mMoraleRoutineDataDic.Add(routine.id, routine);
						}
					}
				}
				packet.Clear();
				packet = null;
				MonoSingleton<UI_Downloading>.Inst.GoNext();
				state = -1;
				return false;
			default:
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerHidden]
		public void Dispose()
		{
			state = -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed class LoadActStageEnumerator : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal PacketData packet;

		internal int count;

		internal int index;

		internal TActStageData stage;

		internal int state;

		internal object current;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool MoveNext()
		{
			int previousState = state;
			state = -1;
			switch (previousState)
			{
			case 0:
				packet = new PacketData();
				current = packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(103328));
				state = 1;
				return true;
			case 1:
				// Activity stages are keyed by stageId; Dictionary.Add throws on a repeated stage
				// id.
				GData.mActStageDic.Clear();
				if (packet.Size > 0)
				{
					// Each record is an int stage id, a string icon name and a byte sort index,
					// followed by five ints and a ushort.
					count = packet.Get<int>(false);
					for (index = 0; index < count; index++)
					{
						stage = new TActStageData(true);
						stage.stageId = packet.Get<int>(false);
						stage.iconName = packet.Get<string>(true);
						stage.sortIdx = packet.Get<byte>(false);
						// These trailing values are read only to move past them to the next
						// record.
						packet.Get<int>(false);
						packet.Get<int>(false);
						packet.Get<int>(false);
						packet.Get<int>(false);
						packet.Get<int>(false);
						packet.Get<ushort>(false);
						GData.mActStageDic.Add(stage.stageId, stage);
					}
				}
				packet.Clear();
				packet = null;
				MonoSingleton<UI_Downloading>.Inst.GoNext();
				state = -1;
				return false;
			default:
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerHidden]
		public void Dispose()
		{
			state = -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed class LoadBannerEnumerator : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal PacketData packet;

		internal uint count;

		internal uint index;

		internal TBannerData banner;

		internal byte year;

		internal byte month;

		internal byte day;

		internal byte hour;

		internal byte minute;

		internal int state;

		internal object current;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool MoveNext()
		{
			int previousState = state;
			state = -1;
			switch (previousState)
			{
			case 0:
				packet = new PacketData();
				current = packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(34374));
				state = 1;
				return true;
			case 1:
				// Banners go into a list in stream order, so duplicates are kept.
				GData.mBannerData.Clear();
				if (packet.Size > 0)
				{
					// The count is unsigned, so the loop index is unsigned too.
					count = packet.Get<uint>(false);
					for (index = 0u; index < count; index++)
					{
						banner = new TBannerData(true);
						banner.id = packet.Get<ushort>(false);
						banner.bannerName = packet.Get<string>(true);
						banner.sortOrder = packet.Get<byte>(false);
						banner.functionType = packet.Get<byte>(false);
						banner.param1 = packet.Get<ushort>(false);
						banner.param2 = packet.Get<ushort>(false);
						banner.param3 = packet.Get<string>(true);
						// Dates are five bytes: year offset, month, day, hour and minute, with
						// seconds fixed at 0.
						year = packet.Get<byte>(false);
						month = packet.Get<byte>(false);
						day = packet.Get<byte>(false);
						hour = packet.Get<byte>(false);
						minute = packet.Get<byte>(false);
						// The year byte is added to 2000, so 24 gives 2024; a month or day of 0
						// makes DateTime throw ArgumentOutOfRangeException.
						banner.startTime = new DateTime(year + 2000, month, day, hour, minute, 0);
						year = packet.Get<byte>(false);
						month = packet.Get<byte>(false);
						day = packet.Get<byte>(false);
						hour = packet.Get<byte>(false);
						minute = packet.Get<byte>(false);
						// The end time uses the same five-byte layout read right after the start
						// time.
						banner.endTime = new DateTime(year + 2000, month, day, hour, minute, 0);
						GData.mBannerData.Add(banner);
					}
				}
				packet.Clear();
				packet = null;
				MonoSingleton<UI_Downloading>.Inst.GoNext();
				state = -1;
				return false;
			default:
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerHidden]
		public void Dispose()
		{
			state = -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed partial class LoadGuildFacilityEnumerator : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal PacketData packet;

		internal int count;

		internal ushort shortValue1;

		internal ushort shortValue2;

		internal int intValue1;

		internal int intValue2;

		internal byte byteValue;

		internal TGuildFacilityData facility;

		internal int index;

		internal int state;

		internal object current;
	}

	// The guild data load as an enumerator object: each step runs LoadGuildData one step further.
	private sealed partial class LoadGuildFacilityEnumerator
	{
		/// <summary>
		/// Created along with the enumerator; LoadGuildData is called once per instance.
		/// </summary>
		private readonly IEnumerator body = LoadGuildData();

		/// <summary>
		/// Each call forwards one step to the wrapped enumerator and copies its yielded value into
		/// current; when it ends, state becomes -1 and false is returned.
		/// </summary>
		public bool MoveNext()
		{
			if (!body.MoveNext())
			{
				state = -1;
				return false;
			}
			current = body.Current;
			return true;
		}

		object IEnumerator<object>.Current
		{
			get { return current; }
		}

		object IEnumerator.Current
		{
			get { return current; }
		}

		public void Dispose()
		{
			state = -1;
		}

		/// <summary>
		/// Reset is unsupported, as in the other loaders; a new enumerator is needed to load again.
		/// </summary>
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}
}
