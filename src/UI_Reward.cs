/*
 * Shows a pop-up with one or two reward items, taken from two static slots that callers fill
 * before the screen is shown. The static setters copy or assign item data into those slots and
 * store an optional follow-up action. OnShow lays out the items and plays a bounce-in scale tween,
 * and the mask collider stays disabled until that tween finishes. Clicking the mask plays the
 * tween in reverse; when it ends, the screen hides, clears the second slot and runs the stored
 * action once.
 */
using UnityEngine;
using System;

public class UI_Reward : UISingleton<UI_Reward>
{
    private BoxCollider mCollider;
    private GameObject mRewardObj1;
    private GameObject mRewardObj2;
    private TweenScale mTweenScale;
    private GameObject mEffObj;


    /// <summary>
    /// The slots are static, so the setters work before the screen instance is loaded, and the
    /// values persist between shows. The second slot counts as empty when its itemKind is 0.
    /// </summary>
    private static TCommItemData mReward1;
    private static TCommItemData mReward2;
    static UI_Reward()
    {
        mReward1 = new TCommItemData(true);
        mReward2 = new TCommItemData(true);
        mCallBack = null;
    }


    private void OpenUITween()
    {
        mTweenScale.method = UITweener.Method.BounceIn;
        mTweenScale.SetOnFinished(OnEnableCollider);
        // Keeping the mask disabled while the open tween plays stops a click from starting the
        // close before the open finishes.
        mCollider.enabled = false;
        mTweenScale.PlayForward();
    }

    private void OnEnableCollider()
    {
        mCollider.enabled = true;
        GameObjectUtil.SetGobjActive(mEffObj, true);
    }
    private void CloseUITween()
    {
        mTweenScale.method = UITweener.Method.EaseOut;
        mTweenScale.SetOnFinished(OnCloseUI);
        mCollider.enabled = false;
        mTweenScale.PlayReverse();
        // The effect is hidden when the close starts, not when the reverse tween ends.
        GameObjectUtil.SetGobjActive(mEffObj, false);
    }

    private static Action mCallBack;
    private void OnCloseUI()
    {
        UI_NoviceTeaching.CheckNovice((int)CommonEnum.emNoviceStep.EXPLORE_REWARD2, (int)CommonEnum.emNoviceStep.EXPLORE_READ_MISSION);

        // Cleared before running so the follow-up fires once per close and does not carry into
        // a later pop-up.
        Action callBack = mCallBack;
        mCallBack = null;

        // With its kind reset to 0, the next show displays a single item unless SetReward2 is
        // called again. mReward1 is not reset, so it keeps its last value.
        mReward2.itemKind = 0;

        Show(false);

        if (callBack != null)
        {
            callBack();
        }
    }

    private void BtnOkClick()
    {
        CloseUITween();
        // The explore screen is refreshed at click time, before the close tween has finished.
        if (UISingleton<UI_Explore>.ExistAndVisible)
        {
            MonoSingleton<UI_Explore>.Inst.UpdateUI();
        }
    }

    protected override void OnLoadComplete()
    {

        mRewardObj1 = GameObjectUtil.FindChildGameObjectByName(gameObject, "Item_Reward");
        mRewardObj2 = GameObjectUtil.FindChildGameObjectByName(gameObject, "Item_Reward2");
        GameObjectUtil.SetGobjActive(mRewardObj2, false);

        mCollider = ComponentUtil.GetChildComponentByName<BoxCollider>(gameObject, "Mask");
        mEffObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Effect_GuiJiao");
        GameObjectUtil.SetGobjActive(mEffObj, false);

        AddBtnEvent(mCollider.gameObject, "BtnOkClick");
        // The tween is looked up under "Ani" by the resource name, so that child must carry the
        // same name.
        mTweenScale = ComponentUtil.GetChildComponentByName<TweenScale>(gameObject, "Ani/" + ResName);
    }


    protected override void OnShow(bool isShow)
    {
        if (!isShow)
        {
            return;
        }

        GFunction.SetReward(mRewardObj1, mReward1, true);

        // For example, with itemKind 0 the second item is hidden and the first sits at x 0;
        // otherwise the first moves to x -110 beside the second.
        if (mReward2.itemKind == 0)
        {
            GameObjectUtil.SetGobjActive(mRewardObj2, false);
            TransformUtil.SetLocalPositionX(mRewardObj1.transform, 0);
        }
        else
        {
            GFunction.SetReward(mRewardObj2, mReward2, true);
            GameObjectUtil.SetGobjActive(mRewardObj2, true);
            TransformUtil.SetLocalPositionX(mRewardObj1.transform, -110);
        }

        GameObjectUtil.SetGobjActive(mEffObj, false);
        OpenUITween();
    }



    public static void SetCallBack(Action callBack)
    {
        mCallBack = callBack;
    }

    public static void SetReward1(TCommItemData rewardItem)
    {
        mReward1.Copy(rewardItem);
    }

    public static void SetReward1(byte rewardKind, byte rewardRarity, int rewardPra1, int rewardPra2)
    {
        mReward1.itemKind = rewardKind;
        mReward1.itemRarity = rewardRarity;
        // This overload writes only the first two entries of itemPraAy; any other fields in the
        // slot keep their earlier values.
        mReward1.itemPraAy[0] = rewardPra1;
        mReward1.itemPraAy[1] = rewardPra2;
    }
    public static void SetReward2(TCommItemData rewardItem)
    {
        mReward2.Copy(rewardItem);
    }

    public static void SetReward2(byte rewardKind, byte rewardRarity, int rewardPra1, int rewardPra2)
    {
        mReward2.itemKind = rewardKind;
        mReward2.itemRarity = rewardRarity;
        mReward2.itemPraAy[0] = rewardPra1;
        mReward2.itemPraAy[1] = rewardPra2;
    }


}

/// <summary>
/// The tutorial step that closing this screen passes on: the explore teaching (205) goes from the
/// first reward to reading the mission (step 526).
/// </summary>
public static class CommonEnum
{
    public enum emNoviceStep
    {
        EXPLORE_REWARD2 = 205,
        EXPLORE_READ_MISSION = 526
    }
}
