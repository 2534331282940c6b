/*
 * Shows the result screen after a defence battle and counts its point labels from before-battle
 * values to after-battle values. setDefenceFinishBeforeBattle must run first and stores the
 * starting totals in static fields. openDefenceFinishAfterBattle then stores the end values,
 * removes the battle UI and shows the screen, and OnShow starts three DOTween label tweens. A
 * touch while any tween runs only jumps the labels to their final text. A touch after all tweens
 * end calls returnDefencePage, which destroys this screen and requests the defence page from the
 * server.
 */
#region Using
using UnityEngine;

using DG.Tweening;
#endregion

public class UI_DefenceFinish : UISingleton< UI_DefenceFinish >
{
    private const float TWEEN_TIME = 1.0f;

    private UILabel mBattlePointLabel;
    private UILabel mTotalPointLabel;
    private UILabel mSelfPointLabel;
    private UILabel mRewardPointLabel;
    private GameObject mRewardObj;

    private int mBattlePoint;
    private DG.Tweening.Tweener mBattleTween;

    /// <summary>
    /// Static, so the value set before the battle survives returnDefencePage destroying the
    /// instance and is still there when a new instance opens.
    /// </summary>
    private static int mTotalStartPoint = 0;
    private int mTotalEndPoint;
    private DG.Tweening.Tweener mTotalTween;

    private static int mSelfStartPoint = 0;
    private int mSelfEndPoint;
    private DG.Tweening.Tweener mSelfTween;

    private int mRewardPoint;
    private TCommItemData mReward;

    /// <summary>
    /// The loaded screen: LoadUI clones it under this object and names the clone ResName.
    /// </summary>
    private GameObject ResObject
    {
        get { return GameObjectUtil.FindChildGameObjectByName(gameObject, ResName); }
    }


    /// <summary>
    /// Each label gets its start text first so the first frame is right, and the tween then
    /// rewrites it with the same prefix and suffix, so the format never changes mid-run.
    /// </summary>
    private void openDefenceFinish()
    {
        mBattlePointLabel.text = mBattlePoint.ToString();
        // Counts down from the battle points to zero, e.g. 120 runs to 0 over one second, while
        // the total and self labels below count up.
        mBattleTween = DOTweentUtil.LabelNumRun(mBattlePointLabel, mBattlePoint, 0, TWEEN_TIME, null, 0, DG.Tweening.Ease.Linear, string.Empty, string.Empty);

        mTotalPointLabel.text = GFunction.GetCommStr(130001) + mTotalStartPoint.ToString() + Consts.G_NEXT_LINE_STR + GFunction.GetCommStr(130003);
        mTotalTween = DOTweentUtil.LabelNumRun(mTotalPointLabel, mTotalStartPoint, mTotalEndPoint, TWEEN_TIME, null, 0, DG.Tweening.Ease.Linear, GFunction.GetCommStr(130001), Consts.G_NEXT_LINE_STR + GFunction.GetCommStr(130003));

        mSelfPointLabel.text = GFunction.GetCommStr(130002) + mSelfStartPoint.ToString() + Consts.G_NEXT_LINE_STR + GFunction.GetCommStr(130003);
        mSelfTween = DOTweentUtil.LabelNumRun(mSelfPointLabel, mSelfStartPoint, mSelfEndPoint, TWEEN_TIME, null, 0, DG.Tweening.Ease.Linear, GFunction.GetCommStr(130002), Consts.G_NEXT_LINE_STR + GFunction.GetCommStr(130003));

        // Zero or negative reward points show a separate string instead of the formatted amount.
        if ( mRewardPoint > 0 )
        {
            mRewardPointLabel.text = string.Format( GFunction.GetCommStr(130004), mRewardPoint );
        }
        else
        {
            mRewardPointLabel.text = GFunction.GetCommStr(130016);
        }

        GFunction.SetReward(mRewardObj, mReward);
    }

    private void touchScreen(UnityEngine.GameObject obj)
    {
        // Any one tween still running stops all three; Kill(false) leaves each label at its
        // current value, so the final text is written by hand and matches the tween's prefix and
        // suffix.
        if (mBattleTween.IsPlaying() || mTotalTween.IsPlaying() || mSelfTween.IsPlaying())
        {
            mBattleTween.Kill(false);
            // Zero is where the battle tween ends.
            mBattlePointLabel.text = 0.ToString();

            mTotalTween.Kill(false);
            mTotalPointLabel.text = GFunction.GetCommStr(130001) + mTotalEndPoint.ToString() + Consts.G_NEXT_LINE_STR + GFunction.GetCommStr(130003);

            mSelfTween.Kill(false);
            mSelfPointLabel.text = GFunction.GetCommStr(130002) + mSelfEndPoint.ToString() + Consts.G_NEXT_LINE_STR + GFunction.GetCommStr(130003);

            return;     // 还没加载完成
        }

        returnDefencePage();
    }

    protected override void OnLoadComplete()
    {
        GameObject resObj = ResObject;

        mBattlePointLabel = ComponentUtil.GetChildComponentByName<UILabel>(resObj, "mBattlePointLabel");
        mTotalPointLabel = ComponentUtil.GetChildComponentByName<UILabel>(resObj, "mTotalPointLabel");
        mSelfPointLabel = ComponentUtil.GetChildComponentByName<UILabel>(resObj, "mSelfPointLabel");
        mRewardPointLabel = ComponentUtil.GetChildComponentByName<UILabel>(resObj, "mRewardPointLabel");
        mRewardObj = GameObjectUtil.FindChildGameObjectByName(resObj, "mRewardObj");

        // The touch target is found under this whole object rather than under the loaded screen;
        // assigning onClick replaces any earlier handler.
        resObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "mTouchBack");
        UIEventListener.Get(resObj).onClick = touchScreen;
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            QuickLoadingEff.LoadingEnd();
            openDefenceFinish();
        }
    }

    public static void setDefenceFinishBeforeBattle(int totalPoint, int selfPoint)
    {
        mTotalStartPoint = totalPoint;
        mSelfStartPoint = selfPoint;
    }

    public void openDefenceFinishAfterBattle(int battlePoint, int totalPoint, int selfPoint, int rewardPoint, TCommItemData rewardData)
    {
        mBattlePoint = battlePoint;
        mTotalEndPoint = totalPoint;
        mSelfEndPoint = selfPoint;
        mRewardPoint = rewardPoint;
        mReward = rewardData;

        // The battle UI is destroyed before this screen is shown.
        MonoSingleton<UI_Battle>.DestroyInst();
        Show(true);
    }

    /// <summary>
    /// Does nothing while a server reply is pending, so repeated touches cannot send duplicate
    /// requests.
    /// </summary>
    public static void returnDefencePage()
    {
        if ( GFunction.IsWaitServer() )
        {
            return;
        }

        if( UISingleton< UI_DefenceFinish >.ExistAndVisible )
        {
            MonoSingleton<UI_DefenceFinish>.DestroyInst();
        }

        QuickLoadingEff.LoadingStart();

        PacketData packet = new PacketData();

        // The request carries only the current defence id, and StartWaitServer is given the same
        // ids and packet as the send.
        packet.Push( UI_Defence.defenceID );
        packet.SendMsg( (byte)NET_SC_ID.SC_DEFENCE, (byte)NET_SC_SUB_ID.DEFENCE_MAIN_RES, false );

        GData.mSODSocket.StartWaitServer( (byte)NET_SC_ID.SC_DEFENCE, (byte)NET_SC_SUB_ID.DEFENCE_MAIN_RES, packet );
    }
}

/// <summary> Main kind of the defence page request. </summary>
public enum NET_SC_ID : byte
{
    SC_DEFENCE = 19
}

/// <summary> Sub kind of the defence page request; its reply opens the page (SODProtocol.NetMsg_019_004). </summary>
public enum NET_SC_SUB_ID : byte
{
    DEFENCE_MAIN_RES = 4
}
