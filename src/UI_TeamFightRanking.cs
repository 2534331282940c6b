/// <summary>
/// 组队战 成绩界面
/// </summary>
using UnityEngine;

/// <summary>
/// Result screen for a team fight, with nine player slots and nine matching background slots. Slots
/// are found by name on load and filled each time the screen is shown, ordered by damage. Clicking
/// the background either passes finish data on to UI_BattleFinish (win) or returns home (loss),
/// then destroys this screen.
/// </summary>
public class UI_TeamFightRanking : UISingleton<UI_TeamFightRanking>
{
    /// <summary>玩家预置体们</summary>
    private GameObject[] mPlayerObj = new GameObject[9];
    /// <summary>
    /// Parallel to mPlayerObj by index. A slot's background may be swapped for a clone of slot 0's
    /// when its damage ties with first place.
    /// </summary>
    private GameObject[] mBackObj = new GameObject[9];

    /// <summary>
    /// Set by openTeamFightRanking and read only when the background is clicked.
    /// </summary>
    private bool mIsWin;

    /// <summary>
    /// 设定全部人的信息
    /// </summary>
    private void setAllPlayerInfo()
    {
        // Sorting works on a separate array, so the order of GData.mConnectMemberInfo itself is
        // left unchanged.
        TConnectBattlePlayerInfo[] mPInfo = new TConnectBattlePlayerInfo[GData.mConnectMemberInfo.Length];

        //复制
        System.Array.Copy(GData.mConnectMemberInfo, mPInfo, GData.mConnectMemberInfo.Length);
        //排序
        System.Array.Sort(mPInfo, (TConnectBattlePlayerInfo x, TConnectBattlePlayerInfo y) => {

            //都没数据
            if (x.playerID <= 0 && y.playerID <= 0)
            {
                return 0;
            }
            //x没数据
            else if(x.playerID <= 0)
            {
                // Members with playerID <= 0 are empty seats and sort after every real player.
                return 1;
            }
            //y没数据
            else if(y.playerID <= 0)
            {
                return -1;
            }

            // The negated comparison orders damage from high to low. For example, damages 300, 500
            // and 100 sort as 500, 300, 100, so index 0 is first place.
            return -x.damage.CompareTo(y.damage);
        });

        //遍历结果
        for (int i = 0; i < mPInfo.Length; i++)
        {
            // The local player's slot uses their own role name and the leader card of their battle
            // team instead of the values in the member record.
            if (mPInfo[i].playerID == GData.mPlayerLoginInfo.playerID)
            {
                setPlayerObj(mPlayerObj[i], mPInfo[i].colorKind, GData.mRoleData.roleName, mPInfo[i].damage, GFunction.GetLeaderCardID(GData.mRoleData.BattleTeamUse));
            }
            else if(mPInfo[i].playerID > 0)
            {
                setPlayerObj(mPlayerObj[i], mPInfo[i].colorKind, mPInfo[i].playerName, mPInfo[i].damage, mPInfo[i].cardID);
            }
            else
            {
                //处理为空的没有上阵的队员
                clearPlayerObj(i);

                // Skips the tie check below, so an empty slot never receives the first-place
                // background.
                continue;
            }

            //第一名的特殊处理
            if (i != 0 && mPInfo[i].damage == mPInfo[0].damage)
            {
                //与第一名相同的话就要第一名的背景
                setPlayerBackAsFirst(i);
            }
        }
    }

    /// <summary>
    /// 预置体内容物赋予
    /// </summary>
    private void setPlayerObj(GameObject obj, int colorKind, string name, int damage, ushort cardID)
    {
        UILabel txt_name = obj.GetChildComponentByName<UILabel>("name");
        UILabel txt_damage = obj.GetChildComponentByName<UILabel>("damage");
        //とりあえず本人のものがわかるようにしたいので頭像にして
        GameObject headObj = GameObjectUtil.FindChildGameObjectByName(obj, "head");

        // Each child is optional; a missing label or head is skipped while the rest is still
        // filled. colorKind must be a valid index into CONNECT_COLOR.
        if (txt_name != null)
            txt_name.text = "[" + BattleConst.CONNECT_COLOR[colorKind] + name + "[-]]";

        if (txt_damage != null)
            txt_damage.text = "[" + BattleConst.CONNECT_COLOR[colorKind] + damage.ToString() + "[-]]";

        //カードID から頭像を設定
        if (headObj != null)
            GFunction.SetCharHead(headObj, cardID, true, false);
    }

    /// <summary>
    /// 清除玩家预置体
    /// </summary>
    private void clearPlayerObj(int objIdx)
    {
        // Hides both the player object and its background for an empty seat.
        GameObjectUtil.SetGobjActive(mPlayerObj[objIdx], false);
        GameObjectUtil.SetGobjActive(mBackObj[objIdx], false);
    }

    private void setPlayerBackAsFirst(int objIdx)
    {
        // Slot 0 is the clone source, so it must never be replaced.
        if (objIdx <= 0)
        {
            return;
        }

        // The position is read before the object is destroyed, so the clone can take its place.
        Vector3 pos = mBackObj[objIdx].transform.localPosition;

        //添加动画
        DestroyImmediate(mBackObj[objIdx]);

        mBackObj[objIdx] = Instantiate(mBackObj[0]);

        //移到第一名后面
        mBackObj[objIdx].transform.parent = mBackObj[0].transform.parent;

        // Assigning transform.parent keeps world scale, so local scale is reset to match the
        // original.
        mBackObj[objIdx].transform.localScale = Vector3.one;

        //不改变位置
        mBackObj[objIdx].transform.localPosition = pos;
    }

    /// <summary>
    /// 点击了背景
    /// </summary>
    private void clickedBackground(GameObject obj)
    {
        //战斗胜利
        if (mIsWin)
        {
            MonoSingleton<UI_BattleFinish>.Inst.Value_SetBattleFinishData(BattleSys.teamIdx, ConnectBattle.charExp, ConnectBattle.playerExp, 1, 3);
        }
        else
        {
            // On a loss, the screen goes straight home without reporting the battle result.
            ConnectBattle.returnHome(false);
        }

        // Runs in both branches, so the screen closes after any click.
        MonoSingleton<UI_TeamFightRanking>.DestroyInst();
    }
    #region 界面开闭
    /// <summary>
    /// 加载画面完了时的处理
    /// </summary>
    protected override void OnLoadComplete()
    {
        //初始化
        for (int i = 0; i < mPlayerObj.Length; i++)
        {
            mPlayerObj[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "player" + i);
        }

        for(int i = 0; i < mBackObj.Length; i++)
        {
            // Finds back0 to back8; the unnumbered child "back" is the click target.
            mBackObj[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "back" + i);
        }

        //返回UI界面
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(gameObject, "back")).onClick = clickedBackground;
    }

    /// <summary>
    /// 界面开闭
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // Slots are refilled every time the screen is shown, before the loading effect ends.
            setAllPlayerInfo();

            QuickLoadingEff.LoadingEnd();
        }
    }
    #endregion
    #region 公开用方法
    /// <summary>
    /// 界面开闭
    /// </summary>
    /// <param name="isWin">是否胜利 胜利的话点击离开后会报告组队战成绩吧</param>
    public void openTeamFightRanking(bool isWin)
    {
        // Stored before Show so the click handler can later pick the win or loss branch.
        mIsWin = isWin;
        Show(true);
    }

    #endregion
}
