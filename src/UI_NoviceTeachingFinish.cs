/*
 * Shows a one-time completion screen. When shown, it loads three fixed textures and hides the OK
 * button, the completion picture and the particle effect. It then plays a sound and the effect,
 * and reveals the button and picture only once the effect has stopped. The caller passes a
 * callback through OpenNoviceTeachingFinish, and pressing OK runs that callback and then closes
 * and destroys the screen.
 */
using System;
using System.Collections;
using UnityEngine;

public class UI_NoviceTeachingFinish : UISingleton<UI_NoviceTeachingFinish>
{
    GameObject mOKBtn;
    UITexture mCompletePic;
    UITexture mCharacterPic;
    UITexture mWeaponPic;
    ParticleSystem mCompleteEff;
    Action mCloseEvt;

    private const int SE_COMPLETE         = 8;
    private const string NW_COMPLETE_PIC  = "NW099";
    private const string GET_CHARACTER_PIC = "CS20061";
    private const string GET_WEAPON_PIC    = "WS35514";

    /// <summary>
    /// Resets the screen to its pre-animation state each time it is shown. The texture loads run as
    /// separate coroutines, so they may finish after this returns.
    /// </summary>
    private void InitUI()
    {
        //완성 사진, 획득 캐릭터, 획득 무기
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mCompletePic, NW_COMPLETE_PIC));
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mCharacterPic, GET_CHARACTER_PIC));
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mWeaponPic, GET_WEAPON_PIC));

        GameObjectUtil.SetGobjActive(mOKBtn, false);

        GameObjectUtil.SetGobjActive(mCompletePic.gameObject, false);

        GameObjectUtil.SetGobjActive(mCompleteEff.gameObject, false);
    }

    IEnumerator PlayComplete()
    {
        MonoSingleton<AudioSys>.Inst.PlaySound(SE_COMPLETE);

        GameObjectUtil.SetGobjActive(mCompleteEff.gameObject, true);
        mCompleteEff.Play();

        // Checks once per frame. The OK button stays inactive until the effect stops, so the
        // screen cannot be closed while the effect is playing.
        while (mCompleteEff.isPlaying)
        {
            yield return null;
        }

        GameObjectUtil.SetGobjActive(mCompleteEff.gameObject, false);
        GameObjectUtil.SetGobjActive(mOKBtn, true);
        GameObjectUtil.SetGobjActive(mCompletePic.gameObject, true);
    }


    protected override void OnLoadComplete()
    {
        mOKBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "<Button> OK");

        mCompletePic = ComponentUtil.GetChildComponentByName<UITexture>(this.gameObject, "Image");

        mCharacterPic = ComponentUtil.GetChildComponentByName<UITexture>(GameObjectUtil.FindChildGameObjectByName(gameObject, "<image>New_Character"), 
                                                                        "Image");
        mWeaponPic = ComponentUtil.GetChildComponentByName<UITexture>(GameObjectUtil.FindChildGameObjectByName(gameObject, "<image>New_Weapon"),
                                                                        "Image");
        
        mCompleteEff = ComponentUtil.GetChildComponentByName<ParticleSystem>(this.gameObject, "cmp_GradeResult_NewRecord"); 

        AddBtnEvent(mOKBtn, "BtnCB", 0);
    }

    protected override void OnShow(bool isShow)
    {
        if(isShow)
        {
            InitUI();

            CoroutineManager.StartCoroutineEx(PlayComplete());
        }
    }
       
    public void OpenNoviceTeachingFinish(Action okEvt)
    {
        // The callback is stored before showing so it is in place before the OK button can be
        // pressed. A later call overwrites an earlier callback that has not run yet.
        mCloseEvt = okEvt;

        this.Show();
    }
       
    // The OK button's handler (OnLoadComplete binds it by this name).
    void BtnCB() { CloseUI(); }

    void CloseUI()
    {
        // The callback runs before the screen is torn down. With no callback, closing still goes
        // ahead.
        if(null != mCloseEvt)
        {
            mCloseEvt();
        }

        GameObjectUtil.SetGobjActive(mOKBtn, false);

        mCompletePic = null;

        mCompleteEff = null;

        mCloseEvt = null;

        UISingleton<UI_NoviceTeachingFinish>.CloseAndDestroy();
    }
}
