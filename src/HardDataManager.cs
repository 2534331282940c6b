/// <summary>
/// The equipment slots a character's field data opens, by character id.
/// </summary>
public class HardFieldEquipmentUnlockData
{
	public ushort charId;
}

/// <summary>
/// Field data the client holds itself rather than reading from a table.
/// </summary>
public class HardDataManager
{
	public static readonly HardDataManager Instance = new HardDataManager();

	public HardFieldEquipmentUnlockData GetHardFieldEquipmentUnlockData(ushort charId)
	{
		return new HardFieldEquipmentUnlockData { charId = charId };
	}
}
