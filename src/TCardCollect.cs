/// <summary>
/// Plain data structs for a card collection: a story hint text tied to a character id, display
/// info, per-card setup with five unlock requirements, and per-npc bond and level progress. Each
/// bool constructor ignores its argument and only sets fields to starting values. The Clone methods
/// return independent copies, which matters only where an array is held, since a plain struct copy
/// shares the array.
/// </summary>
public struct StoryHintContent {
	public ushort charId;
	public string content;

	public StoryHintContent(bool Flag)
	{
		charId = 0;
		content = string.Empty;
	}
}

public struct TCardCollectDisplayInfo {
	public ushort charId;		//SP_CHARは、charIDのみ。抜けだしは、flagIdxのみが使用可能。
	public ushort flagIdx;
	public byte   isInvisible;	//SP_CHAR時は見えないのでその前提。

	public TCardCollectDisplayInfo(bool flag) {
		flagIdx     = 0;
		charId      = 0;
		isInvisible = 0;
	}

	public TCardCollectDisplayInfo Clone()
	{
		TCardCollectDisplayInfo info = new TCardCollectDisplayInfo(true);
		info.flagIdx     = this.flagIdx;
		info.charId      = this.charId;
		info.isInvisible = this.isInvisible;
		return info;
	}

	public bool IsInvisible()
	{
		// Any nonzero value counts, so both 1 and 2 return true.
		return isInvisible > 0;
	}
}

public struct TCardCollectInfo {
	public ushort charId;
	public ushort npcId;
	public ushort idx;
	public ushort birth;
	public byte   bgIdx;
	public uint   meetAVG;

	public TCardCollectUnlockNeed[] unlockInfo;

	public TCardCollectInfo(bool flag) {
		charId      = 0;
		npcId       = 0;
		idx         = 0;
		birth       = 0;
		bgIdx       = 0;
		meetAVG     = 0;

		unlockInfo  = new TCardCollectUnlockNeed[5];
	}

	public TCardCollectInfo Clone()
	{
		TCardCollectInfo info = new TCardCollectInfo(true);
		info.charId   = this.charId;
		info.npcId    = this.npcId;
		info.idx      = this.idx;
		info.birth    = this.birth;
		info.bgIdx    = this.bgIdx;
		info.meetAVG  = this.meetAVG;

		// Requires this.unlockInfo to hold at least five entries. A default-constructed value
		// leaves it null, so build the source through the bool constructor. The clone gets a fresh
		// array with fresh entries.
		for (int i = 0; i < 5; i++) {
			info.unlockInfo[i] = new TCardCollectUnlockNeed();
			info.unlockInfo[i].kizunaNeed = this.unlockInfo[i].kizunaNeed;
			info.unlockInfo[i].lvNeed     = this.unlockInfo[i].lvNeed;
			info.unlockInfo[i].stageId    = this.unlockInfo[i].stageId;
		}

		return info;
	}
}

public struct TCardCollectData {
	public ushort npcId;
	public byte   kizuna;
	public byte   lv;
	public TCardCollectData Clone()
	{
		TCardCollectData data = new TCardCollectData();
		data.npcId  = this.npcId;
		data.kizuna = this.kizuna;
		data.lv     = this.lv;
		return data;
	}
}
