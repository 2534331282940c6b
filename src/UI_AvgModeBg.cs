/*
 * Runs the background layer of a scripted scene: actor portraits, the background picture, camera
 * effects and particle effects. Actors are preloaded into mActorList, and script commands address
 * them by IDs offset by 10, so ID 10 is list index 0 and IDs below 10 are ignored. Camera effects
 * usually lock UI_AvgMode and run an out-phase through CameraEff or VibrateEff; DoPlayCameraEffEnd
 * then runs the matching in-phase, whose callback calls CommGoNext to advance the script.
 * OnLoadComplete must run first, because it finds the anchors, camera, template and background
 * material that the other methods use.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;


/// <summary>
/// Singleton UI holding the scene objects; its fields are filled in OnLoadComplete, and Close
/// empties them again.
/// </summary>
public class UI_AvgModeBg : UISingleton<UI_AvgModeBg>
{
    //=========== 人物管理 ===================
    //人物列表
    BetterList<Com_AvgActorController> mActorList = new BetterList<Com_AvgActorController>();
    //临时Image图片
    GameObject mTempImgChar;
    //===========背景图 ================
    GameObject mAvgBg;
    //背景贴图
    Material mAvgBgMaterial;

//=========== 粒子特效 ===================
    EffectPos mEffPos;

    //===========相机变化 ===================
    Camera mAvgCamera;

    /// <summary>
    /// Added to the AVG camera in OnLoadComplete; every Live2D actor loads against this one
    /// renderer.
    /// </summary>
    L2DRender mAvgL2DRender;

    /// <summary>
    /// Colour shared between the out-phase and the in-phase of Flash, Fade, FlashEX and
    /// VenetianBlind, so the fade back uses the same colour.
    /// </summary>
    Color mTempClr;
    /// <summary>
    /// FlashEX fade time in seconds, used for both the fade out and the fade in, with
    /// mFlashEXContinueTime as the hold between them.
    /// </summary>
    float mFlashEXFadeTime;
    float mFlashEXContinueTime;

    //曲线
    public AnimationCurve[] mTweenCurveAy;


//——————————————————————————————————Public——————————————————————————————————————
    //预读单个立绘
    public IEnumerator PreLoadActor(ushort charID)
    {
        // Loads the portrait resource; if loading fails an empty GameObject named "char" plus the
        // ID is still added, so later actors keep their list indexes.
        ResObj pResLoad = new ResObj();
        string pResName = GFunction.GetCharPicName(charID);
        yield return MonoSingleton<RMS>.Inst.LoadEx(pResName, pResLoad, null, null);

        GameObject pPicObj = null;
        if (pResLoad.loadedObj != null)
        {
            // Live2D actors instantiate the prefab and wait for the model to load; others clone
            // the UITexture template and take the loaded texture.
            if (GFunction.ChkCharacterLive2D(charID))
            {
                pPicObj = GameObject.Instantiate(pResLoad.loadedObj) as GameObject;
                yield return pPicObj.GetComponent<L2DModel>().Load(mAvgL2DRender, false);
            }
            else
            {
                pPicObj = Instantiate(mTempImgChar);
                UITexture pTexture = pPicObj.GetComponent<UITexture>();
                pTexture.mainTexture = pResLoad.loadedObj as Texture;
            }
        }
        else
        {
            pPicObj = new GameObject("char" + charID);
        }

        //归一化
        Vector3 pScale = pPicObj.transform.localScale;
        // Assigning transform.parent keeps the world transform and so changes localScale;
        // restoring the saved value keeps the object's own scale under the new parent.
        pPicObj.transform.parent = mTempImgChar.transform.parent;
        pPicObj.transform.localScale = pScale;

        // Every actor starts at the left off-screen anchor, which OnLoadComplete must already have
        // found.
        pPicObj.transform.localPosition = Com_AvgActorController.mPosLOut.localPosition;

        //朝向默认为右
        pPicObj.transform.localRotation = Quaternion.Euler(0, 0, 0);

        Com_AvgActorController pController = pPicObj.AddComponent<Com_AvgActorController>();
        pController.Init(charID);

        // Add order defines the script ID: the third actor added answers to ID 12.
        mActorList.Add(pController);

        yield break;
    }

	//显像
	public void SetPeopleShow(int actorID, int showKind , int showPos)
	{
        DoSetPeopleShow(actorID, showKind, showPos);
	}

	//谈话
	public void SetPeopleTalk(int actorID, float talkTime)
	{
		// ID 10+n selects index n; IDs below 10 become -1, which matches no index, so every placed
		// actor is set silent. Example: ID 11 makes index 1 talk and the rest stop.
		if (actorID >= 10)
			actorID -= 10;
		else
			actorID = -1;

		for (int i = 0 ; i < mActorList.Count ; i++)
		{
			// Actors whose position is -1 are left untouched.
			if (mActorList[i].mActorPos == -1)	continue;

			if (i != actorID)				//自己的头像全关
			{
				mActorList[i].SetCharTalk(false, talkTime);
				continue;
			}

			mActorList[i].SetCharTalk(true,talkTime);
		}
	}

    //设置人物的表情
    public void SetPeopleEmotion(int[] praAy)
    {
        DoSetPeopleEmotion(praAy);
    }

    //人物运动.
    public void SetPeopleMovement(int actorID, int actID, int actPra, int playTime, int nextCmdTime)
    {
        DeSetPeopleMovement(actorID, actID, actPra, playTime, nextCmdTime);
    }

    public void SetL2DPeopleSpParts(int actorID, int spParts, int setVal)
    {
        DoSetL2DPeopleSpParts(actorID, spParts, setVal);
    }

    //改变背景图片
    public void ChangeBgPic(int picID, int cameraEffID)
    {
        // While another camera effect runs, the picture is swapped at once with no transition and
        // CommGoNext is not called here.
        if (MonoSingleton<CameraEff>.Inst.IsEffing)
        {
            DoChangeBgPic(picID);
            return;
        }

        // With no current picture there is nothing to fade from, so the first background appears
        // directly and the script advances at once.
        if (mAvgBgMaterial.mainTexture == null)//如果UI显示图片为空直接切换图片，不进行转场过渡
        {
            DoChangeBgPic(picID);
            MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
        }
        else
        {
            //转场特效
            EAvgCameraEff pCameraEffID = (EAvgCameraEff)cameraEffID;
            // Fade and VenetianBlind hand DoChangeBgPic and both IDs to CameraEff as the callback
            // of the out-effect; the matching in-effect lives in the two-argument DoChangeBgPic.
            switch (pCameraEffID)
            {
                case EAvgCameraEff.Fade:                //淡出淡入
                    MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0, DoChangeBgPic, picID, cameraEffID);
                    break;

                case EAvgCameraEff.VenetianBlind:                //百叶窗效果
                    MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.VenetianBlindOut, 1.5f, DoChangeBgPic, picID, cameraEffID);
                    break;

                default:
                    // Any other ID swaps and advances at once; the switch inside DoChangeBgPic
                    // matches neither case, so no in-effect plays.
                    DoChangeBgPic(picID, cameraEffID);                       //如果没有走下面的过渡特效,直接切换
                    break;
            }
        }
    }

    //相机效果
    public void PlayCameraEff(int[] praAy)
    {
        // praAy[0] is the effect ID; praAy[1..3] are read as R, G, B only when the array has at
        // least four entries, otherwise they stay 0. Shake and vibrate reuse them as strength and
        // milliseconds.
        int pCameraEffID = praAy[0];
        float pDuration;
        float pFToColorR = 0, pFToColorG = 0, pFToColorB = 0;
        VibrateEff pVibrateEff;

        if (praAy.Length >= 4)
        {
            pFToColorR = praAy[1];
            pFToColorG = praAy[2];
            pFToColorB = praAy[3];
        }

        switch ((EAvgCameraEff)pCameraEffID)
        {
            case EAvgCameraEff.ScreenShake:                //晃动
                MonoSingleton<UI_AvgMode>.Inst.Lock();

                pVibrateEff = NGUITools.AddMissingComponent<VibrateEff>(mAvgCamera.gameObject);
                pVibrateEff.SetParamsForCamera();

                // Duration is G in milliseconds and the second argument R/100. Example: [id, 50,
                // 800, 0] gives 0.8 s and 0.5; DoPlayCameraEffEnd then advances.
                pVibrateEff.SetShakeDuration(pFToColorG / 1000f, pFToColorR / 100f, DoPlayCameraEffEnd, pCameraEffID);
                break;

            case EAvgCameraEff.ScreenVibrate:                //震动
                MonoSingleton<UI_AvgMode>.Inst.Lock();

                pVibrateEff = NGUITools.AddMissingComponent<VibrateEff>(mAvgCamera.gameObject);
                pVibrateEff.SetParamsForCamera();

                pVibrateEff.SetVibrateSwitch(pFToColorR / 100f);

                // G of 0 or less falls back to 1.3 s. Invoke finds DoScreenVibrateSlowEnd by its
                // string name, so renaming that method breaks this path.
                pDuration = pFToColorG <= 0 ? 1.3f : pFToColorG / 1000f;

                Invoke("DoScreenVibrateSlowEnd",pDuration);
                break;

            case EAvgCameraEff.Flash:                      //闪光
                // Components 0–255 are scaled to 0–1; the fade out takes 0.5 s here, and the fade
                // in takes 0.3 s in DoPlayCameraEffEnd.
                mTempClr = new Color(pFToColorR / 255.0f, pFToColorG / 255.0f, pFToColorB / 255.0f);

                MonoSingleton<UI_AvgMode>.Inst.Lock();
                MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.FadeOut, 0.5f, mTempClr, DoPlayCameraEffEnd, pCameraEffID);
                break;

            case EAvgCameraEff.ScreenVibrateContinue:       //持续震动
                MonoSingleton<UI_AvgMode>.Inst.Lock();

                pVibrateEff = NGUITools.AddMissingComponent<VibrateEff>(mAvgCamera.gameObject);
                pVibrateEff.SetParamsForCamera();

                pVibrateEff.SetVibrateSwitch(pFToColorR / 100f);
                // The vibration is left running and the script advances immediately.
                DoPlayCameraEffEnd(pCameraEffID);
                break;
                
            case EAvgCameraEff.Fade:           //渐变效果
                mTempClr = new Color(pFToColorR / 255.0f, pFToColorG / 255.0f, pFToColorB / 255.0f);

                MonoSingleton<UI_AvgMode>.Inst.Lock();
                MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.FadeOut, 0.0f, mTempClr, DoPlayCameraEffEnd, pCameraEffID);
                break;

            case EAvgCameraEff.FlashEX:                     //扩展闪光
                // The colour comes from the single value praAy[1], which leaves G and B free for
                // timings. Example: [id, c, 200, 500] fades out over 0.2 s, holds 0.5 s, then
                // fades in over 0.2 s.
                mTempClr = GFunction.GetColorFromRGB(praAy[1]);

                MonoSingleton<UI_AvgMode>.Inst.Lock();

                mFlashEXFadeTime = pFToColorG / 1000f;
                mFlashEXContinueTime = pFToColorB / 1000f;

                MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.FadeOut, mFlashEXFadeTime, mTempClr, DoPlayCameraEffEnd, pCameraEffID);
                break;

            case EAvgCameraEff.VenetianBlind:  // 百叶窗效果
                mTempClr = new Color(pFToColorR / 255.0f, pFToColorG / 255.0f, pFToColorB / 255.0f);

                MonoSingleton<UI_AvgMode>.Inst.Lock();
                MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.VenetianBlindOut, 1.5f, mTempClr, DoPlayCameraEffEnd, pCameraEffID);
                break;

            default:
                // Unknown IDs advance without locking.
                MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
                break;
        }
    }

    //播放粒子特效
    public void PlayParticleEff(int effID)
    {
        // 0 ends the current particle effect; any other value plays that effect at the centre
        // anchor, where mEffPos was found.
        if (effID == 0)
        {
            mEffPos.EndEff();
        }
        else
        {
            mEffPos.PlayEff(effID);
        }
    }

    //得到人物的位置
    public int GetActorPos(int actorID)
    {
        // Returns -1 for IDs below 10 or outside the list, otherwise the actor's stage position.
        if (actorID < 10)
            return -1;

        actorID -= 10;

        if (GFunction.ChkIdxInBetterList(actorID, mActorList))
        {
            return mActorList[actorID].mActorPos;
        }
        return -1;
    }


	
//——————————————————————————————————Private——————————————————————————————————————
    //生命周期------------------------------
	protected override void OnLoadComplete()
    {
		base.OnLoadComplete();
        
//=========== Actor ===================
        Com_AvgActorController.mPosLOut = GameObject.Find( ResName + "/WeiRoot/mPosLOut").transform;
        Com_AvgActorController.mPosROut = GameObject.Find( ResName + "/WeiRoot/mPosROut").transform;
        Com_AvgActorController.mActorPosAy[0] = GameObject.Find( ResName + "/WeiRoot/mPosL").transform;
        Com_AvgActorController.mActorPosAy[1] = GameObject.Find( ResName + "/WeiRoot/mPosC").transform;
        Com_AvgActorController.mActorPosAy[2] = GameObject.Find( ResName + "/WeiRoot/mPosR").transform;

//=========== Particle Logic ===================
        mEffPos = Com_AvgActorController.mActorPosAy[1].GetComponent<EffectPos>();

//=========== Camera Logic ===================
        mAvgCamera = ComponentUtil.GetComponent<Camera>( ResName + "/AVG_Camera");
        mAvgL2DRender = mAvgCamera.gameObject.AddComponent<L2DRender>();

        mTempImgChar = GameObject.Find( ResName + "/WeiRoot/CMImgChar");

//=========== BG Tex ===================
        mAvgBg = GameObject.Find( ResName + "/AVG_BackGround");
        MeshRenderer pMainRdr = mAvgBg.GetComponent<MeshRenderer>();
        // Renderer.material gives this renderer its own material instance, so texture swaps touch
        // only this background.
        mAvgBgMaterial = pMainRdr.material;

        //加载参数
        Com_HotTweenCurve pHotTween = ComponentUtil.GetComponent<Com_HotTweenCurve>(ResName);

        // The tween curves are taken from the Com_HotTweenCurve component on the root object.
        mTweenCurveAy = pHotTween.mTweenEaseCurveAy;

        SetUpScale();
    }

//——————————————————————————————————事件——————————————————————————————————————

    //设定人物变化
	void DoSetPeopleShow(int actorID,int showKind, int showPos)
    {
        if (actorID < 10)
        {
            return;
        }

        // An invalid position is rejected before the ID shift, and nothing is shown.
        if (!Com_AvgActorController.CheckShowPos(showPos))
        {
            return;
        }

        actorID -= 10;

        if (GFunction.ChkIdxInBetterList(actorID, mActorList))
        {
            mActorList[actorID].Show((ECharShowKind)showKind, showPos);
        }
	}

    //改变背景图片
    void DoChangeBgPic(int picId, int cameraEffId)
    {
        // Swaps, advances, then plays the in-effect with a null callback, so the script never
        // waits on the fade in.
        DoChangeBgPic(picId);

        MonoSingleton<UI_AvgMode>.Inst.CommGoNext();

        //转场特效
        EAvgCameraEff pCameraEffID = (EAvgCameraEff)cameraEffId;
        switch (pCameraEffID)
        {
            case EAvgCameraEff.Fade:                //淡出淡入
                MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0, null);
                break;

            case EAvgCameraEff.VenetianBlind:                //百叶窗效果
                MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.VenetianBlindIn, 1.5f, null);
                break;
        }
    }

    //改变背景图片
    public void DoChangeBgPic(int picID)
	{
        UnityEngine.Object pDataObj = null;
        string pFileName = GFunction.GetBgPicFileName(picID);

        // The texture changes only if RMSPreLoadMgr already holds the file; otherwise the previous
        // background stays.
        if (RMSPreLoadMgr.ChkResObj(pFileName))
        {
            pDataObj = RMSPreLoadMgr.GetResObj(pFileName);
            mAvgBgMaterial.mainTexture = pDataObj as Texture;
        }
    }

    //播放CameraEffEnd
    void DoPlayCameraEffEnd(int cameraEffId)
    {
        // Dispatches the in-phase for each effect ID; each path ends in CommGoNext, either
        // directly or through a later callback.
        EAvgCameraEff pCameraEffID = (EAvgCameraEff)cameraEffId;
        switch (pCameraEffID)
        {
            case EAvgCameraEff.ScreenShake:
            case EAvgCameraEff.ScreenVibrate:
            case EAvgCameraEff.ScreenVibrateContinue:
                MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
                break;

            case EAvgCameraEff.Flash:
                // Fades back in over 0.3 s in the same colour, then advances.
                MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.FadeIn, 0.3f, mTempClr, MonoSingleton<UI_AvgMode>.Inst.CommGoNext, 0);
                break;
            case EAvgCameraEff.FlashEX:
                // Holds the flash colour for mFlashEXContinueTime seconds before DoFlashEXEnd
                // fades back in.
                Invoke("DoFlashEXEnd", mFlashEXContinueTime);
                break;
            case EAvgCameraEff.Fade:
                MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.FadeIn, 0, mTempClr, MonoSingleton<UI_AvgMode>.Inst.CommGoNext, 0);
                break;
            
            case EAvgCameraEff.VenetianBlind:                //百叶窗效果
                MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.VenetianBlindIn, 1.5f,mTempClr, MonoSingleton<UI_AvgMode>.Inst.CommGoNext, 0);
                break;

            default:
                MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
                break;
        }
    }

    //双闪结束
    void DoFlashEXEnd()
    {
        // Fades in over the same time the flash used to fade out, then advances.
        MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.FadeIn, mFlashEXFadeTime, mTempClr, MonoSingleton<UI_AvgMode>.Inst.CommGoNext, 0);
    }

    //慢震动结束
    void DoScreenVibrateSlowEnd()
    {
        // Ramps the vibration switch to 0.5 and gives DoPlayCameraEffEnd to the vibration as its
        // end callback.
        VibrateEff pVibrateEff = mAvgCamera.gameObject.GetComponent<VibrateEff>();
        if (pVibrateEff != null)        //慢慢震动结束了
        {
            pVibrateEff.SetVibrateSwitch(0.5f, DoPlayCameraEffEnd, 4);
        }
    }

    //设置人物表情
    void DoSetPeopleEmotion(int[] praAy)
    {
        // praAy[0] is the actor ID; the whole array is passed on to PlayAni.
        int actorID = praAy[0];
        if (actorID < 10)
            return;

        actorID -= 10;

        if (GFunction.ChkIdxInBetterList(actorID, mActorList))
            mActorList[actorID].PlayAni(praAy);
    }

    //运动
    void DeSetPeopleMovement(int actorID, int actID, int actPra, int playTime, int nextCmdTime)
    {
        if (actorID < 10)
            return;

        actorID -= 10;

        if (GFunction.ChkIdxInBetterList(actorID, mActorList))
            mActorList[actorID].PlayMovement(actID, actPra, playTime, nextCmdTime);
    }


    //设置人物部件变化
    void DoSetL2DPeopleSpParts(int actorID, int spParts, int setVal)
    {
        if (actorID < 10)
            return;

        actorID -= 10;

        if (GFunction.ChkIdxInBetterList(actorID, mActorList))
            mActorList[actorID].SetSpParts(spParts, setVal);
    }

    //清理所有avg的物体
    void ClearAvgObjects()
    {
        //清背景图
        if (mAvgBgMaterial != null)
        {
            // A null texture makes the next ChangeBgPic take the direct path with no transition.
            mAvgBgMaterial.mainTexture = null;
        }

        //清人物
        for (int i=0;i<mActorList.Count;i++)
        {
            // Each actor's GameObject is destroyed; the list is cleared after the loop so indexes
            // stay valid while iterating.
            Destroy(mActorList[i].gameObject);
        }

        mActorList.Clear();

        // Removing VibrateEff stops any continuous vibration from carrying into the next scene.
        VibrateEff pVibrateEff = mAvgCamera.gameObject.GetComponent<VibrateEff>();
        if (pVibrateEff != null)
        {
            pVibrateEff.DestroySelf();
        }
    }

    //人物归一化
    void SetUpScale()
    {
        // Fixed scale of 320 on all three axes for the whole scene root.
        gameObject.transform.localScale = new Vector3(320f, 320f, 320f); 

        // Same x and width as the 2D UI camera, 0.617 of its height, and y shifted by this
        // camera's current y fraction. Example: UI rect (0, 0, 1, 1) with own y 0.2 gives y 0.2
        // and height 0.617.
        mAvgCamera.rect = new Rect(NGUIUtil.CameraFor2DUI.rect.x,
            NGUIUtil.CameraFor2DUI.rect.y + mAvgCamera.rect.y * NGUIUtil.CameraFor2DUI.rect.height,
            NGUIUtil.CameraFor2DUI.rect.width,
            NGUIUtil.CameraFor2DUI.rect.height * 0.617f);

    }

//——————————————————————————————————回调——————————————————————————————————————
    public void Close()
    {
        // Objects are cleared before the UI is hidden, so the next opening starts with no actors
        // and no background.
        ClearAvgObjects();

        Show(false);
    }
}
