/*
 * Fills a tip frame with a title and message and wires its YesButton. StartSet finds the Title,
 * Content and YesButton children by name, and it runs on every Update. Each SetData calls StartSet
 * first if it has not run yet, so the frame works before its first Update. Two overloads only hide
 * the frame on click. The three-argument overload sends the click through onFinish, then hides the
 * frame, and returns the component so the caller can set onFinish.
 */
using UnityEngine;

public class Com_TipFrameControl : MonoBehaviour
{
    private UILabel _Title;
    private UILabel _Content;
    private GameObject YesButton;

    public delegate void Finish(GameObject AA);
    /// <summary>
    /// 버튼을 눌렀을때 실행될 함수 
    /// </summary>
    public Finish onFinish;
    /// <summary>
    /// 스타트 에서 오브젝트들을 잡아왔는지
    /// </summary>
    private bool SetReady;

    void Start()
    {
    }

    void Update()
    {
        StartSet();
    }
    void StartSet()
    {
        _Title = GameObjectUtil.FindChildGameObjectByName(gameObject, "Title").GetComponent<UILabel>();
        _Content = GameObjectUtil.FindChildGameObjectByName(gameObject, "Content").GetComponent<UILabel>();
        YesButton = GameObjectUtil.FindChildGameObjectByName(gameObject, "YesButton");
        SetReady = true;
    }

    public void SetData(string Title, string Content)
    {
        if (SetReady == false)
        {
            StartSet();
        }

        _Title.text = (Title);
        _Content.text = (Content);
        // Assigning onClick replaces any earlier handler, so the last SetData call decides what
        // the button does.
        UIEventListener.Get(YesButton).onClick = YesButtonOnclick;
    }

    public Com_TipFrameControl SetData(string Title, string Content, bool AA)
    {
        if (SetReady == false)
        {
            StartSet();
        }
        _Title.text = Title;
        _Content.text = Content;
        UIEventListener.Get(YesButton).onClick = TestTouch;
        // Returns the first Com_TipFrameControl on this object.
        return gameObject.GetComponent<Com_TipFrameControl>();
    }

    public void SetData(string Content)
    {
        if (SetReady == false)
        {
            StartSet();
        }
        // This overload always uses the fixed title "SYSTEM".
        _Title.text = "SYSTEM";
        _Content.text = (Content);
        UIEventListener.Get(YesButton).onClick = YesButtonOnclick;
    }


    /// <summary>
    /// 예 
    /// </summary>
    void YesButtonOnclick(GameObject AA)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// onFinish receives this frame's object, not the button that was clicked. If onFinish is null,
    /// the frame is just hidden.
    /// </summary>
    void TestTouch(GameObject AA)
    {
        if (onFinish != null)
        {
            onFinish(gameObject);
        }
        gameObject.SetActive(false);
    }
}
