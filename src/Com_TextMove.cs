/*
 * Scrolls an NGUI label sideways inside its parent UIPanel when its text is too long. SetStart
 * runs once and clips the panel to MaxText characters wide. CheckTextCount uses the byte length to
 * decide whether to scroll. While TextRun is set, Update calls TextMoveA once per MoveSpeed
 * countdown, and TextMoveA slides the label left and wraps it back.
 */
using UnityEngine;
using System.Text;

public class Com_TextMove : MonoBehaviour
{
    private UILabel _Text;
	const int MaxText = 13;
	const int EndSpaceCount = 0;
	const int MoveSpace = 105;
    /// <summary>
    /// 이동 후 대기 시간
    /// </summary>
	const float MoveSpeed = 0.01f;
    /// <summary>
    /// 리셋한ㅇ후 스타트 대기시간
    /// </summary>
	public const float ReseatRunTimmer = 1.0f;
    /// <summary>
    /// 텍스트 시작 
    /// </summary>
	public bool TextRun;
    /// <summary>
    /// 대기 시간 
    /// </summary>
	public float Timmer;
    /// <summary>
    /// 총 글자 수 
    /// </summary>
	public int Count;
    /// <summary>
    /// 캐릭터 사이즈 
    /// </summary>
	public float TextSize;

	bool SetReady = false;

    void Start()
    {
        SetStart();
    }
	void SetStart()
    {
		if(SetReady == false){
			_Text = GetComponent<UILabel>();
			CheckTextCount();
	        TextSize = GetComponent<UILabel>().fontSize;
	        ((UIPanel)transform.parent.GetComponent<UIPanel>()).baseClipRegion = new Vector4(0, 0, TextSize * MaxText, TextSize * 1.5f);
	        ((UIPanel)transform.parent.GetComponent<UIPanel>()).clipOffset = new Vector2(TextSize * MaxText / 2, 0);
			SetReady = true;
		}
    }

    void Update()
    {
        if (TextRun)
        {
            if (Timmer < 0)
            {
                TextMoveA();
                Timmer = MoveSpeed;
            }
            else
            {
                // At 60 fps, Timmer goes from 0.01 to about -0.007 after one frame, so a step
                // happens every other frame.
                Timmer -= Time.deltaTime;
            }
        }
    }

    public void SetText(string Text)
    {
		if(SetReady == false){
			SetStart();
		}
        _Text.text = Text;
		CheckTextCount();
    }

    public void TextMoveA()
    {
        Vector3 pos;
        pos = transform.localPosition;
        // For Count 30 and TextSize 20, once x drops below -320 the label jumps to x=280, just
        // past the right edge.
        if(pos.x < ((Count + 2) * TextSize * 0.5f) * -1)
        {
            transform.localPosition = new Vector3(TextSize * 14, 0f, 0f);
        }

        transform.localPosition -= Vector3.right * MoveSpace * Time.deltaTime;
    }

    /// <summary>
    /// 바이트 수가 기준 미만이면 텍스트를 멈추고, 이상이면 텍스트를 움직인다
    /// </summary>
	void CheckTextCount()
	{
		byte[] str = System.Text.Encoding.Default.GetBytes (_Text.text);
		Count = str.Length;
		// The threshold is 26 bytes in Encoding.Default, so a character that encodes to several
		// bytes counts more than once.
		if (Count < MaxText * 2)
		{
			TextRun = false;
			gameObject.transform.localPosition = Vector3.zero;
		}
		else
		{
			TextRun = true;
			gameObject.transform.localPosition = Vector3.right * TextSize/2;	
		}
	}

    /// <summary>
    /// Puts the label back at zero and delays the next step by ReseatRunTimmer. TextRun is left
    /// unchanged.
    /// </summary>
    public void Reseat()
    {
        transform.localPosition = Vector3.zero;
        Timmer = ReseatRunTimmer;
    }
}
