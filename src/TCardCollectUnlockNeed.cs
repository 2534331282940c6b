/// <summary>
/// Unlock requirement: a stage id plus byte lvNeed and kizunaNeed thresholds.
/// </summary>
public struct TCardCollectUnlockNeed
{
    public uint stageId;
    public byte lvNeed;
    public byte kizunaNeed;
}
