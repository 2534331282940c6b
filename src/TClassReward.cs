/// <summary>
/// Pairs an integer parameter with an item; the flag constructor sets both up.
/// </summary>
public struct TClassReward {
  public int     parms;
  public TCommItemData commItem;

  public TClassReward(bool boolFlag) {
    parms    = 0;
    commItem = new TCommItemData(true);
  }
}
