/*
 * Rebuilds the static stage table mStageDic from a binary stage data asset by reading one record
 * after another in a fixed field order. Each record has a header, open conditions and clear
 * settings, then one block per stage step. A step block holds partner data and map costs, then
 * main and static event components with their states, then events. Records whose ID is zero or
 * already present are logged and skipped. Parsing stops at the first read error, and the
 * downloading screen is advanced on every exit path.
 */
using System.Collections;
using UnityEngine;

public partial class GData
{
	public static IEnumerator LoadStageData()
	{
		// Each Get call consumes the next bytes of the packet, so reads must match the file layout
		// exactly; one added, removed or reordered read shifts every later value.
		PacketData packet = new PacketData();
		// count is reused for open conditions, then clear collect items, and finally holds the
		// number of stage steps.
		int count = 0;
		int compCount = 0;
		int praCount = 0;
		int subCount = 0;
		// The coroutine waits here until the asset is loaded into the packet.
		yield return packet.LoadTextAstData(GConst.FILE_NAME_STAGE_DATA);
		// The table is emptied before parsing, so an empty or failed file leaves no stages at all.
		mStageDic.Clear();
		if (packet.Size > 0)
		{
			// One pass per stage record; the loop ends only because each read advances Index.
			while (packet.Index < packet.Size)
			{
				TStageData stage = new TStageData(true);
				// dataVer decides whether the version-3 step fields are present further down.
				stage.dataVer = packet.Get<ushort>(false);
				stage.stageID = packet.Get<int>(false);
				stage.stageKind = packet.Get<byte>(false);
				stage.stageFlag = packet.Get<byte>(false);
				stage.stageLevel = packet.Get<ushort>(false);
				stage.energyCost = packet.Get<ushort>(false);
				stage.itemCost = packet.Get<TCommItemData>(stage.itemCost, false);
				stage.classLimitFlag = packet.Get<ushort>(false);

				// Open condition count is a single byte, so at most 255 conditions.
				count = packet.Get<byte>(false);
				for (int i = 0; i < count; i++)
				{
					// AddOpenCond must run first so that openCondAy[i] exists before it is filled.
					stage.AddOpenCond();
					stage.openCondAy[i].openCond = packet.Get<byte>(false);
					stage.openCondAy[i].openPraAy[0] = packet.Get<int>(false);
					stage.openCondAy[i].openPraAy[1] = packet.Get<int>(false);
				}

				stage.nextStageArea = packet.Get<ushort>(false);
				stage.clearTimes = packet.Get<byte>(false);
				// A nonzero clearTimes gives the step count directly and no collect list follows.
				// For example, 3 means three step blocks. With 0, a collect item list follows and
				// exactly one step block is read.
				if (stage.clearTimes != 0)
				{
					count = stage.clearTimes;
				}
				else
				{
					count = packet.Get<byte>(false);
					for (int i = 0; i < count; i++)
					{
						stage.AddClearCollItem();
						stage.clearCollectItemAy[i] = packet.Get<TCommItemData>(stage.clearCollectItemAy[i], false);
					}
					count = 1;
				}
				stage.clearReward = packet.Get<TCommItemData>(stage.clearReward, false);
				// SetStageStepAy sizes stageStepDataAy, and its Length drives how many step blocks
				// the next loop reads.
				stage.SetStageStepAy(count);

				for (int step = 0; step < stage.stageStepDataAy.Length; step++)
				{
					stage.stageStepDataAy[step].advMapID = packet.Get<int>(false);
					stage.stageStepDataAy[step].partnerCharID = packet.Get<ushort>(false);
					stage.stageStepDataAy[step].partnerLevel = packet.Get<byte>(false);
					stage.stageStepDataAy[step].partnerAI = packet.Get<ushort>(false);
					// From version 3 on, each step carries a terrain byte plus one byte per
					// reservedAy slot, so resizing reservedAy changes the expected layout.
					if (stage.dataVer >= 3)
					{
						stage.stageStepDataAy[step].terrianType = packet.Get<byte>(false);
						for (int i = 0; i < stage.stageStepDataAy[step].reservedAy.Length; i++)
						{
							stage.stageStepDataAy[step].reservedAy[i] = packet.Get<byte>(false);
						}
					}

					compCount = packet.Get<byte>(false);
					for (int i = 0; i < compCount; i++)
					{
						stage.stageStepDataAy[step].AddStepReward();
						stage.stageStepDataAy[step].stepRewardAy[i] = packet.Get<TCommItemData>(stage.stageStepDataAy[step].stepRewardAy[i], false);
					}

					// A step with advMapID 0 has no map. Only one main component is stored, and
					// the praValAy length set by AddMainEvtComp decides how many ushorts are read
					// before moving on to the next step.
					if (stage.stageStepDataAy[step].advMapID == 0)
					{
						stage.stageStepDataAy[step].AddMainEvtComp(0);
						for (int i = 0; i < stage.stageStepDataAy[step].mainEvtCompAy[0].praValAy.Length; i++)
						{
							stage.stageStepDataAy[step].mainEvtCompAy[0].praValAy[i] = packet.Get<ushort>(false);
						}
						continue;
					}

					// Background, move cost and quota fields exist only for steps that have a map.
					stage.stageStepDataAy[step].advBgID = packet.Get<int>(false);
					stage.stageStepDataAy[step].mapMoveCostAy[0] = packet.Get<ushort>(false);
					stage.stageStepDataAy[step].mapMoveCostAy[1] = packet.Get<ushort>(false);
					stage.stageStepDataAy[step].mapMoveQuotaAy[0] = packet.Get<ushort>(false);
					stage.stageStepDataAy[step].mapMoveQuotaAy[1] = packet.Get<ushort>(false);

					compCount = packet.Get<byte>(false);
					for (int comp = 0; comp < compCount; comp++)
					{
						stage.stageStepDataAy[step].AddMainEvtComp(comp);
						stage.stageStepDataAy[step].mainEvtCompAy[comp].posX = packet.Get<byte>(false);
						stage.stageStepDataAy[step].mainEvtCompAy[comp].posY = packet.Get<byte>(false);
						stage.stageStepDataAy[step].mainEvtCompAy[comp].compType = packet.Get<byte>(false);
						// Component parameters are ushorts with a byte count; praCount is then
						// reused below for the state count.
						praCount = packet.Get<byte>(false);
						stage.stageStepDataAy[step].mainEvtCompAy[comp].SetPraValAy(praCount);
						for (int i = 0; i < praCount; i++)
						{
							stage.stageStepDataAy[step].mainEvtCompAy[comp].praValAy[i] = packet.Get<ushort>(false);
						}
						stage.stageStepDataAy[step].mainEvtCompAy[comp].blockFlag = packet.Get<byte>(false);

						praCount = packet.Get<byte>(false);
						for (int state = 0; state < praCount; state++)
						{
							// Each state reads its type, a parameter list, a flag and a list of
							// block event indices, all with byte counts.
							stage.stageStepDataAy[step].mainEvtCompAy[comp].AddState();
							stage.stageStepDataAy[step].mainEvtCompAy[comp].compStateAy[state].stateType = packet.Get<byte>(false);
							subCount = packet.Get<byte>(false);
							stage.stageStepDataAy[step].mainEvtCompAy[comp].compStateAy[state].SetPraValAy(subCount);
							for (int i = 0; i < subCount; i++)
							{
								stage.stageStepDataAy[step].mainEvtCompAy[comp].compStateAy[state].praValAy[i] = packet.Get<ushort>(false);
							}
							stage.stageStepDataAy[step].mainEvtCompAy[comp].compStateAy[state].stateFlag = packet.Get<byte>(false);
							subCount = packet.Get<byte>(false);
							for (int i = 0; i < subCount; i++)
							{
								stage.stageStepDataAy[step].mainEvtCompAy[comp].compStateAy[state].AddEvtIdx();
								stage.stageStepDataAy[step].mainEvtCompAy[comp].compStateAy[state].blockEvtIdxAy[i].evtIdx = packet.Get<ushort>(false);
							}
						}
					}

					// Static components use the same layout as main components but are stored in
					// stageEvtCompAy.
					compCount = packet.Get<byte>(false);
					for (int comp = 0; comp < compCount; comp++)
					{
						stage.stageStepDataAy[step].AddStaticEvtComp();
						stage.stageStepDataAy[step].stageEvtCompAy[comp].posX = packet.Get<byte>(false);
						stage.stageStepDataAy[step].stageEvtCompAy[comp].posY = packet.Get<byte>(false);
						stage.stageStepDataAy[step].stageEvtCompAy[comp].compType = packet.Get<byte>(false);
						praCount = packet.Get<byte>(false);
						stage.stageStepDataAy[step].stageEvtCompAy[comp].SetPraValAy(praCount);
						for (int i = 0; i < praCount; i++)
						{
							stage.stageStepDataAy[step].stageEvtCompAy[comp].praValAy[i] = packet.Get<ushort>(false);
						}
						stage.stageStepDataAy[step].stageEvtCompAy[comp].blockFlag = packet.Get<byte>(false);

						praCount = packet.Get<byte>(false);
						for (int state = 0; state < praCount; state++)
						{
							stage.stageStepDataAy[step].stageEvtCompAy[comp].AddState();
							stage.stageStepDataAy[step].stageEvtCompAy[comp].compStateAy[state].stateType = packet.Get<byte>(false);
							subCount = packet.Get<byte>(false);
							stage.stageStepDataAy[step].stageEvtCompAy[comp].compStateAy[state].SetPraValAy(subCount);
							for (int i = 0; i < subCount; i++)
							{
								stage.stageStepDataAy[step].stageEvtCompAy[comp].compStateAy[state].praValAy[i] = packet.Get<ushort>(false);
							}
							stage.stageStepDataAy[step].stageEvtCompAy[comp].compStateAy[state].stateFlag = packet.Get<byte>(false);
							subCount = packet.Get<byte>(false);
							for (int i = 0; i < subCount; i++)
							{
								stage.stageStepDataAy[step].stageEvtCompAy[comp].compStateAy[state].AddEvtIdx();
								stage.stageStepDataAy[step].stageEvtCompAy[comp].compStateAy[state].blockEvtIdxAy[i].evtIdx = packet.Get<ushort>(false);
							}
						}
					}

					// The event count is a ushort, unlike the byte counts elsewhere, and event
					// parameters are read as int rather than ushort.
					compCount = packet.Get<ushort>(false);
					for (int evt = 0; evt < compCount; evt++)
					{
						stage.stageStepDataAy[step].AddEvent();
						stage.stageStepDataAy[step].stageEventAy[evt].evtType = packet.Get<byte>(false);
						praCount = packet.Get<byte>(false);
						stage.stageStepDataAy[step].stageEventAy[evt].SetPraValAy(praCount);
						for (int i = 0; i < praCount; i++)
						{
							stage.stageStepDataAy[step].stageEventAy[evt].praValAy[i] = packet.Get<int>(false);
						}
					}
				}

				// The record has already been read in full, so skipping it here keeps later
				// records aligned.
				if (mStageDic.ContainsKey(stage.stageID) || stage.stageID == 0)
				{
					UnityEngine.Debug.LogError("" + stage.stageID.ToString());
				}
				else
				{
					mStageDic.Add(stage.stageID, stage);
				}

				// The error flag is checked once per record; after it is set, the remaining bytes
				// are ignored.
				if (packet.IsGetError)
				{
					UnityEngine.Debug.LogError("");
					break;
				}
			}
		}
		// The packet is released before the loading flow continues, on success and on error alike.
		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}
}
