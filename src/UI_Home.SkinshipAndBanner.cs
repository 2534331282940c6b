/*
 * Drives the home screen's skinship (touch interaction) mode and its rotating banner carousel.
 * HappyEffect and SetSweetPointEf place particle feedback over the Live2D model. DoSkinshipStart
 * hides the surrounding menus, and OnSkinshipEnd or DoSkinshipSuccCoroutine restore them. The
 * banner code has a fixed order: SetupBanner filters and sorts the banners and lays out the slots
 * and wrap clones. UpdateBanner then counts down each frame and calls OnAutoScrollBanner, while
 * tab clicks jump directly to a banner and restart the countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class UI_Home : UISingleton<UI_Home>
{
    /// <summary>
    /// A positive count emits that many happy particles at pos. Zero or a negative count emits
    /// -count particles from the other effect, so zero emits nothing visible but still may play a
    /// sound.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HappyEffect(Vector3 pos, int count)
    {
        if (count > 0)
        {
            mHappyEf.transform.localPosition = pos;
            mHappyEf.Emit(count);

            // Sound is throttled on unscaled real time so rapid calls do not stack: the happy
            // sound plays at most once per second, and the other sound at most once per half
            // second.
            if (Time.realtimeSinceStartup - mHappyEfSoundPlayTime > 1.0f)
            {
                mHappyEfSoundPlayTime = Time.realtimeSinceStartup;

                MonoSingleton<AudioSys>.Inst.PlaySound(1002);
            }
        }
        else
        {
            mNoEf.transform.localPosition = pos;
            mNoEf.Emit(-count);

            if (Time.realtimeSinceStartup - mNoEfSoundPlayTime > 0.5f)
            {
                mNoEfSoundPlayTime = Time.realtimeSinceStartup;

                MonoSingleton<AudioSys>.Inst.PlaySound(1003);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnHappyEfSoundStop()
    {
        
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnNoEfSoundStop()
    {
        
    }

    /// <summary>
    /// pos is in the Live2D camera's world space. It is mapped through shared viewport coordinates
    /// into the 2D UI camera's world space, then into this transform's local space so the effect
    /// overlays the same screen point.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSweetPointEf(bool on, Vector3 pos)
    {
        Vector3 viewportPos = mLive2DCamera.WorldToViewportPoint(pos);
        Vector3 newPos = NGUIUtil.CameraFor2DUI.ViewportToWorldPoint(viewportPos);
        newPos = transform.InverseTransformPoint(newPos);

        mSkinshipSweetPointEf.transform.localPosition = newPos;

        GameObjectUtil.SetGobjActive(mSkinshipSweetPointEf.gameObject, on);

        // Clearing on hide removes particles already emitted, rather than only deactivating the
        // object.
        if (!on)
        {
            mSkinshipSweetPointEf.Clear();
        }
    }

    /// <summary>
    /// Enters skinship mode by locking the start button, setting a 30-second timer, and hiding the
    /// top bar, bottom bar, left menu and help button. OnSkinshipEnd reverses each of these UI
    /// changes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoSkinshipStart()
    {
        mMoraleStartBtn.enabled = false;

        GFunction.UI_SetButtonMask(mMoraleStartBtn.gameObject, false);

        mSkinshipTimer = 30.0f;

        mCurrentSelection1 = 1;

        SetLeftMenu1Display(false);

        MonoSingleton<UI_MainTop>.Inst.Show(false);

        MonoSingleton<UI_MainBottom>.Inst.Show(false);

        GameObjectUtil.SetGobjActive(mSkinshipHelpBtn.gameObject, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private IEnumerator DoSkinshipStartCoroutine()
    {
        DoSkinshipStart();

        yield return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnSkinshipEnd()
    {
        mMoraleStartBtn.enabled = true;

        GFunction.UI_SetButtonMask(mMoraleStartBtn.gameObject, true);

        SetLeftMenu1Display(true);

        MonoSingleton<UI_MainTop>.Inst.Show(true);

        MonoSingleton<UI_MainBottom>.Inst.Show(true);

        GameObjectUtil.SetGobjActive(mSkinshipHelpBtn.gameObject, true);

        TBattleCharData battleData = mMoraleChar.BattleData();

        var cardNew = GFunction.GetCardCollectData((ushort)battleData.npcID);

        Vector2 coord = Vector2.zero;

        int exp = 0;

        // Walks from the last entry backward and stops at the first entry whose phaseLimit is
        // below the card's kizuna. For example, with phaseLimits [1,3,5] and kizuna 2, entries 2
        // and 1 are taken in turn, so entry 1's coord and exp win. If the last entry's limit is
        // already below kizuna, coord stays zero and exp stays 0.
        if (mMoraleData.coordList.Count > 0)
        {
            for (int i = mMoraleData.coordList.Count - 1; i >= 0; i--)
            {
                var data = mMoraleData.coordList[i];

                if (data.phaseLimit < cardNew.kizuna)
                {
                    break;
                }

                coord = data.coord;

                exp = data.defaultExp;
            }
        }

        MonoSingleton<AudioSys>.Inst.PlayMusic(2);

        // The AI is reset with the chosen coord before the model starts its motion queue and
        // random idle.
        mSkinshipAi.Init(coord);

        if (mLive2DModelMorale != null)
        {
            mLive2DModelMorale.PlayMotionQueue(0, 0, 0, exp, 0);

            mLive2DModelMorale.PlayRandomIdle();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private IEnumerator DoSkinshipEndCoroutine()
    {
        OnSkinshipEnd();

        yield return null;
    }

    /// <summary>
    /// When the AI reports SUCC, its state is cleared, the morale motion is awaited, and the AI
    /// restarts at the zero coord. The menus and start button are restored in every case.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private IEnumerator DoSkinshipSuccCoroutine()
    {
        if (mSkinshipAi.CurrentState == SkinshipAiState.SUCC)
        {
            mSkinshipAi.Clear();
            
            yield return mLive2DModelMorale.PlayMotion2(MorMotionGroup.MOR_MOTION_MORALE);
            
            mSkinshipAi.Init(Vector2.zero);
            
            yield return null;
        }
        
        GFunction.UI_SetButtonMask(mMoraleStartBtn.gameObject, true);
        
        SetLeftMenu1Display(true);
        
        MonoSingleton<UI_MainBottom>.Inst.Show(true);
        
        MonoSingleton<UI_MainTop>.Inst.Show(true);
        
        mMoraleStartBtn.enabled = true;

        yield return null;
    }

    /// <summary>
    /// Orders banners by ascending sortOrder. List.Sort is not stable, so banners with equal
    /// sortOrder have no guaranteed relative order.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private int SortBanner(TBannerData a, TBannerData b)
    {
        if (a.sortOrder < b.sortOrder)
        {
            return -1;
        }
        
        if (a.sortOrder > b.sortOrder)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Rebuilds the active banner list from scratch on every call, and the root stays hidden for
    /// novices or when nothing is live. The slot and tab arrays need at least as many entries as
    /// there are active banners.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetupBanner()
    {
        if (mBannerDataList == null)
        {
            mBannerDataList = new List<TBannerData>();   
        }
        else
        {
            mBannerDataList.Clear();
        }

        if (GData.mIsNovice)
        {
            GameObjectUtil.SetGobjActive(mBannerRoot, false);
            
            return;   
        }

        DateTime currentTime = GFunction.GetServerLocalTime();

        for (int i = 0; i < GData.mBannerData.Count; i++)
        {
            TBannerData data = GData.mBannerData[i];

            // A banner is active when startTime <= server time < endTime, so it disappears exactly
            // at endTime.
            if (data.startTime <= currentTime)
            {
                if (data.endTime > currentTime)
                {
                    mBannerDataList.Add(GData.mBannerData[i]);
                }
            }
        }

        mBannerDataList.Sort(SortBanner);
        
        mCurrentBannerCount = mBannerDataList.Count;

        ResetBannerTimer();

        if (mCurrentBannerCount == 0)
        {
            GameObjectUtil.SetGobjActive(mBannerRoot, false);

            return;
        }

        GameObjectUtil.SetGobjActive(mBannerRoot, true);

        int center;

        // Both branches equal integer n/2. Tabs are spaced 18 units apart with an offset of (-76,
        // 1). For example, n=3 gives center 1 and tab x values -94, -76, -58.
        if (mCurrentBannerCount % 2 == 0)
        {
            center = mCurrentBannerCount / 2;
        }
        else
        {
            center = (mCurrentBannerCount - 1) / 2;
        }

        for (int i = 0; i < mCurrentBannerCount; i++)
        {
            mBannerScrollViewContentAy[i].transform.parent = mBannerScrollView.transform;

            mBannerTabAy[i].transform.localPosition = new Vector3(18 * (i - center), 0, 0) + new Vector3(-76f, 1, 0);

            GameObjectUtil.SetGobjActive(mBannerTabAy[i].gameObject, true);
            
            UITexture texture = mBannerScrollViewContentAy[i];
            
            TBannerData data = mBannerDataList[i];
            
            CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(texture, data.bannerName));   
        }

        // Unused slots are moved out from under the scroll view so centering and scrolling ignore
        // them, and their tabs are hidden.
        for (int i = mCurrentBannerCount; i < mBannerTabAy.Length; i++)
        {
            mBannerScrollViewContentAy[i].transform.parent = mBannerScrollView.transform.parent;

            GameObjectUtil.SetGobjActive(mBannerTabAy[i].gameObject, false);
        }

        // The right wrap sits one 240-unit slot past the last banner and shows the first banner,
        // while the left wrap shows the last banner. Scrolling past either end therefore looks
        // continuous.
        mBannerScrollViewContentRightWrap.transform.localPosition = new Vector3(240 * mCurrentBannerCount, 0, 0);

        UITexture leftWrap = mBannerScrollViewContentLeftWrap;
        
        TBannerData lastData = mBannerDataList[mBannerDataList.Count - 1];
    
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(leftWrap, lastData.bannerName));

        UITexture rightWrap = mBannerScrollViewContentRightWrap;

        TBannerData firstData = mBannerDataList[0];
    
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(rightWrap, firstData.bannerName));

        mCurrentBannerIdx = 0;
    }

    /// <summary>
    /// Counts down each frame, but not while the scroll view is moving. When the timer reaches zero
    /// it is reset to 6 seconds before the auto-scroll runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateBanner()
    {
        if (mCurrentBannerCount <= 0) return;

        if (mBannerDataList == null) return;

        if (mIsBannerScrollViewMoving) return;
        
        if (mAutoScrollTimer > 0.0f)
        {
            mAutoScrollTimer -= Time.deltaTime;

            if (mAutoScrollTimer <= 0.0f)
            {
                ResetBannerTimer();

                OnAutoScrollBanner();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ResetBannerTimer()
    {
        mAutoScrollTimer = 6;
    }

    /// <summary>
    /// mCurrentBannerCount must be above zero, because the modulo by zero would throw; UpdateBanner
    /// checks this before calling. Moving right from the last banner (for example, n=3 and index 2)
    /// gives idx 0 but targetIdx 3, so the view centers on the right wrap clone instead of jumping
    /// back.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnAutoScrollBanner(bool toRight = true)
    {
        int idx = -1;

        int targetIdx = -1;
        
        if (toRight)
        {
            idx = (mCurrentBannerIdx + 1) % mCurrentBannerCount;

            if (idx == 0)
            {
                targetIdx = mCurrentBannerCount;
            }
            else
            {
                targetIdx = idx;
            }
        }
        else
        {
            idx = (((mCurrentBannerIdx - 1) + mCurrentBannerCount) % mCurrentBannerCount);

            if (idx == mCurrentBannerCount)
            {
                targetIdx = -1;
            }
            else
            {
                targetIdx = idx;
            }
        }

        if (idx == -1)
        {
            return;
        }
        
        mCurrentBannerIdx = idx;

        SetTabDisplayOn(idx);

        // Banner colliders are disabled for the duration of the programmatic scroll.
        for (int i = 0; i < mBannerScrollViewContentAy.Length; i++)
        {
            mBannerScrollViewContentColliderAy[i].enabled = false;
        }

        if (targetIdx < 0)
        {
            mIsWrap = true;
            mBannerScrollView.GetComponent<UICenterOnChild>().CenterOn(mBannerScrollViewContentLeftWrap.transform);
        }
        else if (targetIdx < mCurrentBannerCount)
        {
            mBannerScrollView.GetComponent<UICenterOnChild>().CenterOn(mBannerScrollViewContentAy[targetIdx].transform);
        }
        else
        {
            mIsWrap = true;
            mBannerScrollView.GetComponent<UICenterOnChild>().CenterOn(mBannerScrollViewContentRightWrap.transform);
        }
    }
    
    /// <summary>
    /// Finds which tab was clicked by object identity. It restarts the 6-second countdown so
    /// auto-scroll does not fire right after a manual choice.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClickBannerTab(GameObject obj)
    {
        ResetBannerTimer();
        
        int selectIdx = -1;
        
        for (int i = 0; i < mBannerTabAy.Length; i++)
        {
            if (mBannerTabAy[i].gameObject == obj)
            {
                selectIdx = i;

                break;
            }
        }

        if (selectIdx != -1)
        {
            mCurrentBannerIdx = selectIdx;
            
            SetBannerCenterOn(selectIdx);

            SetTabDisplayOn(selectIdx);
        }
    }

    /// <summary>
    /// Ignores indexes outside the active banners, so a hidden tab slot cannot be centered.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetBannerCenterOn(int idx)
    {
        if (idx < 0)
        {
            return;
        }
        
        if (idx >= mCurrentBannerCount)
        {
            return;
        }
        
        mBannerScrollView.GetComponent<UICenterOnChild>().CenterOn(mBannerScrollViewContentAy[idx].transform);
    }
}
