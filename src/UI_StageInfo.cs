/*
 * Shows the per-step and total food and water costs and a level string for one stage, in a panel
 * that slides in and out. A stage id is set through OpenStageInfo or SetMedalData. OnShow then
 * slides the panel to the origin, fades in the dark mask and fills the labels from that stage's
 * data. Tapping the mask slides the panel away, destroys it and unlocks UI_Explore if that screen
 * is showing.
 */
using DG.Tweening;
using UnityEngine;
using System.Timers;
using Ray = UnityEngine.Ray;
using System.Runtime.CompilerServices;
#pragma warning disable 1591
#pragma warning disable 1572
#pragma warning disable 1573

/// <summary>
/// 探索地图 关卡信息界面
/// </summary>
public class UI_StageInfo : UISingleton<UI_StageInfo>
{

    //开启该界面时会将该值赋为对应关卡的ID
    private int mStageId;

    private UILabel mWaterTotalL;//消耗水的总量
    private UILabel mFoodTotalL;//消耗食物的总量
    private UILabel mMoveWaterL;//每步消耗水的量
    private UILabel mMoveFoodL;//每步消耗食物的量
    private UILabel mMapTypeL;//地图险恶程度
    private Transform mMoveTrans;//移动节点
    private UISprite mImgBlackBack;//黑色背景


    private void ShowUI()
    {
        DOTweentUtil.LocalMove(mMoveTrans, new Vector3(0, 0), 0.2f, Ease.OutSine);
        DOTweentUtil.FadeAlpha(mImgBlackBack, 0.4f, 0.2f);
    }



    private void SetStageInfo()
    {
        // stageData is read before the map check, but a stage without a map fills no labels, so
        // they keep whatever they showed before.
        TStageData stageData = GFunction.GetStageData(mStageId);

        //加载地图信息
        if (!GFunction.ChkStageHasMap(mStageId))
        {
            return;
        }

        int mStage = 0;
        if (GData.mStageDic[mStageId].clearTimes > 0)
        {
            //首通后按当前状态读取数据
            mStage = GFunction.GetStageState(mStageId);
        }

        //步数体力消耗
        int moveFood = stageData.stageStepDataAy[mStage].mapMoveCostAy[0];
        // In both arrays index 0 is food and index 1 is water, matching the labels filled below.
        int moveWater = stageData.stageStepDataAy[mStage].mapMoveCostAy[1];
        //步数总消耗
        int foodTotal = stageData.stageStepDataAy[mStage].mapMoveQuotaAy[0];
        int waterTotal = stageData.stageStepDataAy[mStage].mapMoveQuotaAy[1];
        //险恶等级
        int level = stageData.stageStepDataAy[mStage].terrianType;

        mMoveFoodL.text = moveFood.ToString();
        mMoveWaterL.text = moveWater.ToString();
        mFoodTotalL.text = foodTotal.ToString();
        mWaterTotalL.text = waterTotal.ToString();
        // The level picks a common string by offset; for example, level 3 reads string 50803.
        mMapTypeL.text = GFunction.GetCommStr(50800 + level);
    }

    private void CloseStageInfo()
    {
        // Closing and unlocking run in the tween's completion callback, after the 0.2 s slide to x
        // 800, while the mask fades out alongside.
        DOTweentUtil.LocalMove(mMoveTrans, new Vector3(800, 0), 0.2f, Ease.InSine,()=>
        {
            UISingleton<UI_StageInfo>.CloseAndDestroy();
            if (UI_Explore.ExistAndVisible)
            {
                MonoSingleton<UI_Explore>.Inst.UnLock();
            }
        });
        DOTweentUtil.FadeAlpha(mImgBlackBack, 0, 0.2f);

    }


    protected override void OnLoadComplete()
    {
        mMoveTrans = GameObjectUtil.FindChildGameObjectByName(gameObject, "move").transform;

        //body背景
        GameObject mTLT = GameObjectUtil.FindChildGameObjectByName(gameObject, "TL_T");
        //body TL
        GameObject mTL = GameObjectUtil.FindChildGameObjectByName(gameObject, "TL");

        mWaterTotalL =
            GameObjectUtil.FindChildGameObjectByName(mTLT, "L_water").GetComponent<UILabel>();
        mFoodTotalL =
            GameObjectUtil.FindChildGameObjectByName(mTLT, "L_food").GetComponent<UILabel>();
        mMoveFoodL =
            GameObjectUtil.FindChildGameObjectByName(mTL, "L_food").GetComponent<UILabel>();
        mMoveWaterL =
            GameObjectUtil.FindChildGameObjectByName(mTL, "L_water").GetComponent<UILabel>();
        mMapTypeL =
            GameObjectUtil.FindChildGameObjectByName(gameObject, "L_mapType").GetComponent<UILabel>();
        mImgBlackBack =
            GameObjectUtil.FindChildGameObjectByName(gameObject, "mask").GetComponent<UISprite>();
        GameObject mask_White = GameObjectUtil.FindChildGameObjectByName(gameObject, "mask");

        // The handler is named by a string, so renaming CloseStageInfo means changing this string
        // too. mask_White is the same "mask" object as the sprite above.
        AddBtnEvent(mask_White, "CloseStageInfo", 0);
    }

    protected override void OnShow(bool isShow)
    {

        // Hiding does nothing here, so the labels refresh only when the panel is shown.
        if (!isShow)
        {
            return;
        }
        ShowUI();
        SetStageInfo();
    }



    // Takes the stage being played as the one the panel shows.
    public System.Collections.IEnumerator SetMedalData()
    {
        // Because this is an iterator, this line runs only when the caller starts enumerating, not
        // when the method is called.
        mStageId = GStageMgr.StageID;
        yield break;
    }

    // Shows the stage's food and water again.
    public void UpdateResAy()
    {
        SetStageInfo();
    }

    //打开该界面的方法
    public void OpenStageInfo(int stageId)
    {
        mStageId = stageId;
        // mStageId is set before Show, so a refresh started by showing reads this stage.
        Show(true);
    }
}
