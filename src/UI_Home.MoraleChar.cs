/*
 * Loads the character for the home screen's morale scene and runs the timed start, success and end
 * phases of the skinship interaction. LoadMoraleChar tears down any earlier Live2D or T2D model.
 * If a card is set, it picks a coordinate and default expression by the character's kizuna, loads
 * the model and wraps it in an L2DCharacterizedModel kept in mSkinshipAi. The three effect
 * coroutines use mSkinshipAi and toggle mIsInSkinship, so a successful load must come first.
 * Success and end each send the morale-end protocol, 0 or 1, then wait on the server.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
    public enum EHomeScene
    {
        None,

        //maintown
        Main,
        Lounge,
        InfoCenter,
        Laboratory,
        Infirmary,
        MailRoom,

        //battle
        ConquerWar,
        RankWar,
        ExploreTeam,

        Morale,
        BountyMission,
    }

    /// <summary>
    /// Callers should run this to completion before starting any skinship effect, since those
    /// coroutines dereference mSkinshipAi.
    /// </summary>
    private IEnumerator LoadMoraleChar()
    {
        // Old models are released before the card check, so a zero CardID leaves no model loaded.
        // The Live2D unload starts as its own coroutine and is not awaited.
        if (null != mLive2DModelMorale)
        {
            mLive2DModelMorale.StopVoice();
            CoroutineManager.StartCoroutineEx(mLive2DModelMorale.SafeUnLoadAndDestroy(), false);
            mLive2DModelMorale = null;
        }

        if (null != mTouch2DModelMorale)
        {
            mTouch2DModelMorale.UnLoad();
            GameObject.Destroy(mTouch2DModelMorale.gameObject);
            mTouch2DModelMorale = null;
        }

        // The check is made after the ushort cast; a zero result ends the coroutine with both
        // model references null.
        if ((ushort)UI_Home.mMoraleChar.CardID == 0)
        {
            yield break;
        }

        TBattleCharData cdata = GFunction.GetBattleCharData((ushort)UI_Home.mMoraleChar.CardID);
        mMoraleData = GFunction.GetMoraleTalkData(cdata.live2DActionId);

        Vector2 d2m = Vector2.zero;
        int defaultExp = 0;

        TCardCollectData cdata2 = GFunction.GetCardCollectData((ushort)mMoraleChar.BattleData().npcID);
        // Walks coordList backwards, keeping each entry whose phaseLimit is at least kizuna and
        // stopping at the first one below it. With phaseLimits 10, 20, 30 and kizuna 15, index 2
        // and then index 1 are taken, and index 0 breaks, so the entry with 20 wins. If the last
        // entry already fails, d2m stays zero and defaultExp stays 0.
        for (int nIndex = mMoraleData.coordList.Count - 1; nIndex >= 0; nIndex--)
        {
            TChatCharCoordData chdata = mMoraleData.coordList[nIndex];
            if (chdata.phaseLimit < cdata2.kizuna)
            {
                break;
            }
            d2m = chdata.coord;

            //设置默认表情
            defaultExp = chdata.defaultExp;
        }

        ResObj modelResObj = new ResObj();
        string modelResName = GFunction.GetT2DCharPicName((ushort)UI_Home.mMoraleChar.CardID);
        // If loading yields no object, neither model is created, but the resource is still
        // released below.
        yield return MonoSingleton<RMS>.Inst.LoadEx(modelResName, modelResObj, null, null);

        if (modelResObj.loadedObj != null)
        {
            if (GFunction.ChkCharacterLive2D((ushort)UI_Home.mMoraleChar.CardID))
            {
                GameObject cloneObj = GameObject.Instantiate(modelResObj.loadedObj) as GameObject;
                mLive2DModelMorale = cloneObj.GetComponent<L2DModel>();
                yield return mLive2DModelMorale.Load(mLive2DRender, true);

                // Setting transform.parent keeps the world scale by changing the local scale, so
                // the prefab's local scale is saved and restored.
                Vector3 oldScale = mLive2DModelMorale.transform.localScale;
                mLive2DModelMorale.transform.parent = mLive2DRoot;
                mLive2DModelMorale.transform.localScale = oldScale;
                mLive2DModelMorale.transform.localPosition = new Vector3(-0.3f, 0, 0);
                mLive2DModelMorale.transform.localRotation = Quaternion.identity;
                mLive2DModelMorale.Visible = false;

                mSkinshipAi = mLive2DModelMorale.gameObject.AddComponent<L2DCharacterizedModel>();
                mIsT2D = false;
                mSkinshipAi.mModel = mLive2DModelMorale;
                mSkinshipAi.mExpEfParent = gameObject;
                mSkinshipAi.mLive2DCamera = mLive2DCamera;
                mSkinshipAi.mIsSkirt = mLive2DModelMorale.IsSkirt;
                mSkinshipAi.Init(d2m);

                // The default expression chosen by the kizuna loop goes in as the fourth argument.
                mLive2DModelMorale.PlayMotionQueue(0, 0, 0, defaultExp, 0);
            }
            else
            {
                GameObject cloneObj = GameObject.Instantiate(modelResObj.loadedObj) as GameObject;
                mTouch2DModelMorale = cloneObj.AddComponent<T2DModel>();
                mTouch2DModelMorale.transform.parent = mLive2DRoot;
                // The T2D object is deactivated before its Load runs and is not reactivated in
                // this method.
                GameObjectUtil.SetGobjActive(mTouch2DModelMorale.gameObject, false);
                yield return mTouch2DModelMorale.Load((ushort)UI_Home.mMoraleChar.CardID);

                mTouch2DModelMorale.transform.localScale = new Vector3(0.00025f, 0.00025f, 0.00025f);
                mTouch2DModelMorale.transform.localPosition = new Vector3(-0.3f, -0.12f, 0);
                mTouch2DModelMorale.transform.localRotation = Quaternion.identity;

                // Unlike the Live2D branch, mIsT2D is also set on the component, and its resources
                // are preloaded before the load finishes.
                mSkinshipAi = mTouch2DModelMorale.gameObject.AddComponent<L2DCharacterizedModel>();
                mIsT2D = true;
                mSkinshipAi.mIsT2D = true;
                mSkinshipAi.mT2DModel = mTouch2DModelMorale;
                mSkinshipAi.mExpEfParent = gameObject;
                mSkinshipAi.mLive2DCamera = mLive2DCamera;
                mSkinshipAi.Init(d2m);

                yield return mSkinshipAi.PreloadResource();
            }
        }

        // The loaded source is freed after cloning on every path past the card check, including a
        // failed load.
        modelResObj.DelObj();
    }

    private IEnumerator PlaySkinshipStartEffect()
    {
        GameObjectUtil.SetGobjActive(mSkinshipInfoRoot, true);
        GameObjectUtil.SetGobjActive(mSkinshipTimeLabel.gameObject, true);
        GameObjectUtil.SetGobjActive(mSkinshipSatisfyBar.gameObject, true);
        GameObjectUtil.SetGobjActive(mSkinshipStartEf.gameObject, true);
        MonoSingleton<AudioSys>.Inst.PlaySound(1001);

        // mIsInSkinship becomes true only after the 3-second start effect has been hidden.
        yield return new WaitForSeconds(3.0f);

        GameObjectUtil.SetGobjActive(mSkinshipStartEf.gameObject, false);

        mIsInSkinship = true;

        mSkinshipAi.OnStartSkinship();

        MonoSingleton<AudioSys>.Inst.PlayMusic(3);
    }

    private IEnumerator PlaySkinshipSuccessEffect()
    {
        // Interaction is stopped before the effect plays, so input during the 3-second effect is
        // no longer treated as skinship.
        mIsInSkinship = false;

        mSkinshipAi.OnEndSkinship();

        GameObjectUtil.SetGobjActive(mSkinshipSuccEf.gameObject, true);
        MonoSingleton<AudioSys>.Inst.PlaySound(1004);
        
        yield return new WaitForSeconds(3.0f);

        GameObjectUtil.SetGobjActive(mSkinshipSuccEf.gameObject, false);

        GameObjectUtil.SetGobjActive(mSkinshipInfoRoot, false);
        GameObjectUtil.SetGobjActive(mSkinshipTimeLabel.gameObject, false);
        GameObjectUtil.SetGobjActive(mSkinshipSatisfyBar.gameObject, false);

        SendMoraleEndProtocol(0);

        // Yields once per frame until the server reply arrives, so a caller waiting on this
        // coroutine resumes only after the end protocol completes.
        while(GFunction.IsWaitServer())
        {
            yield return true;
        }
    }

    private IEnumerator PlaySkinshipEndEffect()
    {
        mIsInSkinship = false;

        mSkinshipAi.OnEndSkinship();

        GameObjectUtil.SetGobjActive(mSkinshipEndEf.gameObject, true);
        MonoSingleton<AudioSys>.Inst.PlaySound(1005);

        yield return new WaitForSeconds(3.0f);

        GameObjectUtil.SetGobjActive(mSkinshipEndEf.gameObject, false);

        GameObjectUtil.SetGobjActive(mSkinshipInfoRoot, false);
        GameObjectUtil.SetGobjActive(mSkinshipTimeLabel.gameObject, false);
        GameObjectUtil.SetGobjActive(mSkinshipSatisfyBar.gameObject, false);

        // Same flow as the success path, but reports 1 instead of 0.
        SendMoraleEndProtocol(1);

        while (GFunction.IsWaitServer())
        {
            yield return true;
        }
    }
}
