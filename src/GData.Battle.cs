public partial class GData
{
	public static StorySetting mStorySetting = new StorySetting();
	public static HUI mHUI = new HUI();
}

/// <summary> The settings of the battle being played. </summary>
public class StorySetting
{
	/// <summary>
	/// The battle data of each wave (wave 1 at 0): the battle's own data, with the wave's first
	/// monster as its preview and the wave's monster count.
	/// </summary>
	public TBattleData[] mBData
	{
		get
		{
			TBattleData[] waveData = new TBattleData[BattleSys.battleWave.Count];
			for (int i = 0; i < waveData.Length; i++)
			{
				waveData[i] = BattleSys.battleData;
				if (BattleSys.battleWave[i].monsterList.Count > 0)
					waveData[i].previewMonsterID = BattleSys.battleWave[i].monsterList[0].monsterID;
				waveData[i].badguy = (byte)BattleSys.battleWave[i].monsterList.Count;
			}
			return waveData;
		}
	}
}

/// <summary> The boxes that the battle opens by name. </summary>
public class HUI
{
	public BattleExhausted mBattleExhausted = new BattleExhausted();
}

/// <summary>
/// Shown when a battle is lost with no revive potion left: the shortage message, carrying the
/// wave's preview monster and how many of its enemies are shown.
/// </summary>
public class BattleExhausted
{
	public void doOpen(ushort previewMonsterID, int badguyNum)
	{
		MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(111007, null, previewMonsterID, badguyNum);
	}
}
