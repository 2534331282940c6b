/*
 * Runs a settings menu that ties two volume sliders and two on/off volume switches to the audio
 * system's BGM and SE volumes, and a notification toggle to a saved player preference.
 * OnLoadComplete finds each control by name under the "Image_ProfileFrame" child, registers press,
 * drag and click handlers, and then calls ReStart_MenuSetting. OnShow repeats that call each time
 * the menu is shown, so the sliders and labels reflect the current values. Both the slider
 * handlers and the switch clicks write into AudioSys and keep the matching switch label in step,
 * showing "OFF" exactly when that volume equals zero.
 */
using UnityEngine;
using System.Collections;

public class UI_SystemSetting : UISingleton<UI_SystemSetting>
{
    GameObject Menu;

    /// <summary>
    /// Inverts the stored IsNotifyOFF preference, so true means notifications are on; the setter
    /// writes the negation back.
    /// </summary>
    public static bool PushMsgFlag
    {
        get { return !GPlayerPrefs.IsNotifyOFF; }
        set { GPlayerPrefs.IsNotifyOFF = !value; }
    }

    public static bool MailSkipFlag
    {
        get { return GPlayerPrefs.Setting_SkipMail; }
        set { GPlayerPrefs.Setting_SkipMail = value; }
    }

    /// <summary>
    /// Reads both volumes from AudioSys into the sliders and switch labels, and copies both
    /// preference flags into the button structs. It uses Menu and the cached controls, so
    /// OnLoadComplete must have run first.
    /// </summary>
    private void ReStart_MenuSetting()
    {
        GameObjectUtil.SetGobjActive(Menu, true);
        mSoundControl_BGMSlider.GetComponent<UISlider>().value = MonoSingleton<AudioSys>.Inst.BGMVol;

        mSoundControl_SESlider.GetComponent<UISlider>().value = MonoSingleton<AudioSys>.Inst.SEVol;
        if(MonoSingleton<AudioSys>.Inst.BGMVol == 0f)
        {
            mSoundControl_BGMSwitch.GetComponentInChildren<UILabel>().text = "OFF";
        }
        else
        {
           mSoundControl_BGMSwitch.GetComponentInChildren<UILabel>().text = "ON";
        }
        if( MonoSingleton<AudioSys>.Inst.SEVol == 0f)
        {
            mSoundControl_SESwitch.GetComponentInChildren<UILabel>().text = "OFF";
        }
        else
        {
            mSoundControl_SESwitch.GetComponentInChildren<UILabel>().text = "ON";
        }
        mNoticeButton.flagcheck = PushMsgFlag;
        mNoticeButton.label.text = ButtonLabel(mNoticeButton.flagcheck);
        mSkipMailGet.flagcheck = MailSkipFlag;
        mSkipMailGet.label.text = ButtonLabel(mSkipMailGet.flagcheck);
    }

    /// <summary>
    /// Waits until the end of the current frame before reading the slider. The value applied is
    /// then the one the slider holds after this frame's input, not the one it held when the press
    /// event fired.
    /// </summary>
    IEnumerator DoChangeVol(GameObject AA)
    {
        yield return new WaitForEndOfFrame();

        // The names must match the ones looked up in OnLoadComplete; any other object is ignored.
        if (AA.name == "CCB_Setting_BGMVolBar_X2")
        {
            SetVol(AA.GetComponent<UISlider>().value, true);
        }
        else if (AA.name == "CCB_Setting_SEVolBar_X2")
        {
            SetVol(AA.GetComponent<UISlider>().value, false);
        }
    }

    /// <summary>
    /// A true ChangeKind targets BGM and false targets SE. The label is chosen from the value read
    /// back from AudioSys: for example, 0 gives "OFF" and 0.01 gives "ON".
    /// </summary>
    void SetVol(float VolSize, bool ChangeKind)
    {
        if (ChangeKind)
        {
            MonoSingleton<AudioSys>.Inst.BGMVol = VolSize;
            if(MonoSingleton<AudioSys>.Inst.BGMVol == 0)
            {
                mSoundControl_BGMSwitch.GetComponentInChildren<UILabel>().text = "OFF";
            }
            else
            {
                mSoundControl_BGMSwitch.GetComponentInChildren<UILabel>().text = "ON";
            }

        }
        else
        {
            MonoSingleton<AudioSys>.Inst.SEVol = VolSize;
            if(MonoSingleton<AudioSys>.Inst.SEVol == 0)
            {
                mSoundControl_SESwitch.GetComponentInChildren<UILabel>().text = "OFF";
            }
            else
            {
                mSoundControl_SESwitch.GetComponentInChildren<UILabel>().text = "ON";
            }
        }
    }

    string ButtonLabel(bool flag)
    {
        return flag ? "ON" : "OFF";
    }

    /// <summary>
    /// This runs on every drag event. The drag delta is not used; only the slider's current value
    /// is applied.
    /// </summary>
    void OnDrag_ChangeVol( GameObject ThisGameObject, Vector2 DropMove)
    {
        if (ThisGameObject.name == "CCB_Setting_BGMVolBar_X2")
        {
            SetVol( ThisGameObject.GetComponent<UISlider>().value, true);
        }
        else if (ThisGameObject.name == "CCB_Setting_SEVolBar_X2")
        {
            SetVol( ThisGameObject.GetComponent<UISlider>().value, false);
        }
    }

    /// <summary>
    /// Swi is true on press-down and false on release, so only press-down starts the deferred read.
    /// </summary>
    void OnPress_ChangeSoundVal(GameObject AA, bool Swi)
    {
        if (Swi == true) StartCoroutine(DoChangeVol(AA));
    }

    /// <summary>
    /// A zero volume jumps to 0.5, and any nonzero volume drops to 0. For example, BGM at 0.8 goes
    /// to 0 and "OFF" on one click, then to 0.5 on the next, not back to 0.8. The slider is set
    /// explicitly because writing AudioSys does not move it.
    /// </summary>
    void OnClick_VolSwitchControl(GameObject ThisGameObject)
    {
        if (ThisGameObject.name == "CCB_Setting_BGMSwitch_X2")
        {
            if (MonoSingleton<AudioSys>.Inst.BGMVol == 0)
            {
                MonoSingleton<AudioSys>.Inst.BGMVol = 0.5f;
                ThisGameObject.GetComponentInChildren<UILabel>().text = "ON";
                mSoundControl_BGMSlider.GetComponent<UISlider>().value = 0.5f;
            }
            else
            {
                MonoSingleton<AudioSys>.Inst.BGMVol = 0.0f;
                ThisGameObject.GetComponentInChildren<UILabel>().text = "OFF";
                mSoundControl_BGMSlider.GetComponent<UISlider>().value = 0;
            }
        }
        else if (ThisGameObject.name == "CCB_Setting_SESwitch_X2")
        {
            
            if (MonoSingleton<AudioSys>.Inst.SEVol == 0)
            {
                MonoSingleton<AudioSys>.Inst.SEVol = 0.5f;
                ThisGameObject.GetComponentInChildren<UILabel>().text = "ON";
                mSoundControl_SESlider.GetComponent<UISlider>().value = 0.5f;
               
            }
            else
            {
                MonoSingleton<AudioSys>.Inst.SEVol = 0;
                ThisGameObject.GetComponentInChildren<UILabel>().text = "OFF";
                mSoundControl_SESlider.GetComponent<UISlider>().value = 0;
                
            }
        }
    }
    /// <summary>
    /// Flips the cached flag first, then saves and relabels from it, so the label and the stored
    /// preference always agree.
    /// </summary>
    private void OnClick_PushMsgButton(GameObject AA)
    {
        mNoticeButton.flagcheck = !mNoticeButton.flagcheck;
        PushMsgFlag = mNoticeButton.flagcheck;
        mNoticeButton.label.text = ButtonLabel(mNoticeButton.flagcheck);
    }

    private void OnClick_MailSkipButton(GameObject AA)
    {
        mSkipMailGet.flagcheck = !mSkipMailGet.flagcheck;
        mSkipMailGet.label.text = ButtonLabel(mSkipMailGet.flagcheck);
        MailSkipFlag = mSkipMailGet.flagcheck;
    }


    GameObject mSoundControl_BGMSlider;
    GameObject mSoundControl_SESlider;
    GameObject mSoundControl_BGMSwitch;
    GameObject mSoundControl_SESwitch;

    /// <summary>
    /// Groups a toggle's object, its label and its cached state. ReStart_MenuSetting overwrites
    /// flagcheck from preferences whenever the menu is shown.
    /// </summary>
    struct OnOffButton
    {
        public GameObject obj;
        public UILabel label;
        public bool flagcheck;

        public OnOffButton(bool flag)
        {
            obj = null;
            label = null;
            flagcheck = false;
        }
    }
    OnOffButton mNoticeButton;
    OnOffButton mSkipMailGet;



    protected override void OnLoadComplete()
    {
        // Every control lookup below searches under Menu, so the sliders, switches and buttons
        // must be descendants of this child.
        Menu = GameObjectUtil.FindChildGameObjectByName(gameObject, "Image_ProfileFrame");

        mSoundControl_BGMSlider = GameObjectUtil.FindChildGameObjectByName(Menu, "CCB_Setting_BGMVolBar_X2");
        mSoundControl_SESlider = GameObjectUtil.FindChildGameObjectByName(Menu, "CCB_Setting_SEVolBar_X2");
        mSoundControl_BGMSwitch = GameObjectUtil.FindChildGameObjectByName(Menu, "CCB_Setting_BGMSwitch_X2");
        mSoundControl_SESwitch = GameObjectUtil.FindChildGameObjectByName(Menu, "CCB_Setting_SESwitch_X2");    

            mNoticeButton = new OnOffButton(true);
            mNoticeButton.obj = GameObjectUtil.FindChildGameObjectByName(Menu, "CCB_Setting_PushMsgButton_X2");
            // The on/off text sits on the button's child named "Background", not on the button
            // itself.
            mNoticeButton.label = GameObjectUtil.FindChildGameObjectByName(mNoticeButton.obj, "Background").GetComponent<UILabel>();

        mSkipMailGet = new OnOffButton(true);
        mSkipMailGet.obj = GameObjectUtil.FindChildGameObjectByName(Menu, "CCB_Setting_MailSkipButton_X2");
        mSkipMailGet.label = GameObjectUtil.FindChildGameObjectByName(mSkipMailGet.obj, "Background").GetComponent<UILabel>();
        // Hides the mail-skip button's parent object, so that control is not visible in the menu.
        GameObjectUtil.SetGobjActive(mSkipMailGet.obj.transform.parent.gameObject, false);
                
        // The sliders get both press and drag handlers, so a value set by pressing without
        // dragging is applied as well as one set by dragging.
        UIEventListener.Get(mSoundControl_BGMSlider).onPress = OnPress_ChangeSoundVal;
        UIEventListener.Get(mSoundControl_SESlider).onPress = OnPress_ChangeSoundVal;
        UIEventListener.Get(mSoundControl_BGMSlider).onDrag = OnDrag_ChangeVol;
        UIEventListener.Get(mSoundControl_SESlider).onDrag = OnDrag_ChangeVol;            
        UIEventListener.Get(mSoundControl_BGMSwitch).onClick = OnClick_VolSwitchControl; 
        UIEventListener.Get(mSoundControl_SESwitch).onClick = OnClick_VolSwitchControl; 

            UIEventListener.Get(mNoticeButton.obj).onClick = OnClick_PushMsgButton;

        UILabel mycnfo = GameObjectUtil.FindChildGameObjectByName(gameObject, "CCB_Setting_Version_X2").GetComponent<UILabel>();
        mycnfo.text = GFunction.GetCommStr(91000);

        ReStart_MenuSetting();
    }


    /// <summary>
    /// Refreshes only when the menu is being shown; hiding it does nothing.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow) 
            ReStart_MenuSetting();
    }
}
