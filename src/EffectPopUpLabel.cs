/*
 * Shows a short-lived label that rises from a point on a parent UI object and fades out, such as a
 * reward gain or loss. PreLoadRewardLbl caches the prefab once in a static field, and
 * PlayPopUpLabel then instantiates it under the parent and stores the text and rise height on the
 * new component. Unity calls Start later, which finds the child widgets and runs Play, so values
 * set right after creation are already in place. Update destroys the object once EFF_TIME has run
 * out, and so does disabling it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class EffectPopUpLabel : MonoBehaviour
{
    private UILabel mLblPlusStr;
    private UILabel mLblMinusStr;
    private UISprite mImgRwd;
    private Transform mObjTrans;

    /// <summary>
    /// Length of both the rise and the lifetime, so the move tween and the object end together.
    /// </summary>
    private const float EFF_TIME = 1f;
    private const float FADE_TIME = 0.7f;
    /// <summary>
    /// Elapsed time, passed by ref to GFunction.ChkTimeOut each frame.
    /// </summary>
    private float mOverTime;
    private float mPopHeight;

    private string mShowStr;
    private string mShowPicName;
    private bool mIsAdd;
    private bool mIsPlay;

    /// <summary>
    /// Prefab shared by all pop-ups. It stays null until PreLoadRewardLbl finishes, and while it is
    /// null PlayPopUpLabel creates nothing.
    /// </summary>
    public static Object mPopUpLblObj = null;


    void Start()
    {
        mLblPlusStr = GameObjectUtil.FindChildGameObjectByName(gameObject, "LblPlusReward").GetComponent<UILabel>();
        mLblMinusStr = GameObjectUtil.FindChildGameObjectByName(gameObject, "LblMinusReward").GetComponent<UILabel>();
        mImgRwd = GameObjectUtil.FindChildGameObjectByName(gameObject, "ImgReward").GetComponent<UISprite>();
        mObjTrans = transform;

        Play();
    }

    void Update()
    {
        if (mIsPlay)
        {
            if (GFunction.ChkTimeOut(ref mOverTime, Time.deltaTime, EFF_TIME))
            {
                GameObject.Destroy(gameObject);
            }
        }
    }

    void OnDisable()
    {
        // Disabling the pop-up, for example by hiding its parent, removes it instead of leaving it
        // half played.
        GameObject.Destroy(gameObject);
    }

    private void Play()
    {
        UILabel lblReward;

        //UILabelの対象を決める
        if (mIsAdd)
        {
            lblReward = mLblPlusStr;
        }
        else
        {
            lblReward = mLblMinusStr;
        }

        // Both labels are emptied so only the chosen one shows text. The fade below acts only on
        // that label.
        mLblPlusStr.text = string.Empty;
        mLblMinusStr.text = string.Empty;

        //わちゃわちゃする
        DOTweentUtil.LocalMove(mObjTrans, new Vector3(mObjTrans.localPosition.x, mObjTrans.localPosition.y + mPopHeight), EFF_TIME, DG.Tweening.Ease.Linear);

        //フェード
        DOTweentUtil.FadeAlpha(lblReward, 1f, 0f, 0.5f, FADE_TIME, DG.Tweening.Ease.Linear);

        lblReward.text = mShowStr;
        mImgRwd.spriteName = mShowPicName;

        mIsPlay = true;
    }

    //=============================================
    //static
    //=============================================
    /// <summary>
    /// PopUpLabel事前ロード
    /// </summary>
    static public IEnumerator PreLoadRewardLbl()
    {
        // Loads at most once. Later calls find the cached prefab and end at once.
        if (mPopUpLblObj == null)
        {
            ResObj resObj = new ResObj();
            yield return RMS.Inst.LoadEx("model/ui/pop_up_label_obj", resObj, null, null);

            //popUpLbl
            mPopUpLblObj = resObj.loadedObj;
            resObj.DelObj();
        }
    }

    /// <summary>
    /// ちょっとずつ上がっていくやつ
    /// </summary>
    static public GameObject PlayPopUpLabel(ECommItmKind itemKind, int itemPra1, int addVal, GameObject parentObj, float offsetX = 0f, float offsetY = 0f, float popHeight = 100f)
    {
        if (parentObj != null)
        {
            string str = addVal.ToString();
            bool isAdd = false;

            // Zero counts as a gain: 5 gives "+5" and 0 gives "+0", while -3 keeps its own sign as
            // "-3" and goes to the minus label.
            if (addVal >= 0)
            {
                isAdd = true;
                str = "+" + str;
            }

            // When the prefab has not been preloaded this returns null, and nothing is set up.
            EffectPopUpLabel effObj = PlayPopUpLabel(str, parentObj, offsetX, offsetY, popHeight);

            if (effObj != null)
            {
                effObj.mIsAdd = isAdd;
                // These are set after creation but before Start runs, so Play reads them.
                effObj.mShowPicName = GFunction.GetRewardPicName((byte)itemKind, itemPra1, true);
            }
        }

        return null;
    }

    /// <summary>
    /// ちょっとずつ上がっていくやつ
    /// </summary>
    static public EffectPopUpLabel PlayPopUpLabel(string showStr, GameObject parentObj, float offsetX = 0f, float offsetY = 0f, float popHeight = 100f)
    {
        if (parentObj != null && mPopUpLblObj != null)
        {
            GameObject effObj = Instantiate(mPopUpLblObj) as GameObject;

            EffectPopUpLabel popUpLbl = effObj.GetComponent<EffectPopUpLabel>();

            //位置を再設定
            effObj.transform.parent = parentObj.transform;
            // After reparenting, the label sits at the offset in the parent's local space, and its
            // rotation and scale are reset so it takes the parent's frame.
            effObj.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
            effObj.transform.localEulerAngles = Vector3.zero;
            effObj.transform.localScale = Vector3.one;

            popUpLbl.mShowStr = showStr;
            popUpLbl.mPopHeight = popHeight;

            return popUpLbl;
        }

        return null;
    }
}
