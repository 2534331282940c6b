/// <summary>
/// Plain value types for a player's ID, name, level and card, and a timestamped list of players;
/// each bool constructor ignores its argument and only sets defaults.
/// </summary>
public struct TRobPlayer
{
    public int playerID;//玩家ID
    public string name;//玩家昵称
    public ushort lv;//玩家等级
    public ushort cardID;//玩家当前使用的卡片ID

    public TRobPlayer(bool boolFlag)
    {

        playerID = 0;
        name = string.Empty;
        lv = 1;
        cardID = 0;
    }
}
public struct TRobPlayerList
{
    public double getTime;//获得玩家列表的时间
    public System.Collections.Generic.List<TRobPlayer> pList;
    public TRobPlayerList(bool boolFlag)
    {

        getTime = 0;
        // Allocating here matters because a default-constructed TRobPlayerList leaves pList null.
        pList = new System.Collections.Generic.List<TRobPlayer>();
    }
}
