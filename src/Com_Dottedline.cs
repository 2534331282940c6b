/*
 * Stretches a UISprite from its own position to the mouse cursor every frame and turns it to face
 * the cursor. SetStartPos and SetStartLocalPos reset its length to zero and move its start point.
 * They call SetEvent first, so they work before Start has run.
 */
using UnityEngine;
using DG.Tweening;
using System.Xml.Serialization;

public class Com_Dottedline:MonoBehaviour {

    UISprite ThisSprite;
    Vector3 MousePos;
    Vector3 MPos;
    public float Lengh;
    bool SetReady = false;
    /// <summary>
    /// Caches the sprite lazily, and the flag makes repeat calls do nothing.
    /// </summary>
    void SetEvent()
    {
        if (SetReady)
            return;
        ThisSprite = this.GetComponent<UISprite>();
        SetReady = true;
    }
    void Start()
    {
        SetEvent();
    }

    void Update()
    {
        if(SetReady)
        {
            MousePos = UI_Battle.mMainCamera.ScreenToWorldPoint(Input.mousePosition);
            MPos = gameObject.transform.position;
            // Z is zeroed so depth adds nothing to the length or the direction.
            MousePos.z = 0;
            MPos.z = 0;
            // The world distance is turned into sprite units by the camera scale. For example, 2
            // world units with a lossyScale.x of 0.0025 gives 800.
            Lengh = Vector3.Magnitude(MousePos - MPos) / UI_Battle.mMainCamera.transform.lossyScale.x;
            if (Lengh > 10000)
                Lengh = 10000;
            // Moving the rect down by half its height keeps the line centred on its pivot.
            ThisSprite.SetRect(this.transform.localPosition.x, this.transform.localPosition.y - ThisSprite.localSize.y / 2, Lengh, ThisSprite.localSize.y);
            // Pointing the local x axis at the cursor aims the sprite's length there.
            this.transform.right = MousePos-MPos;
        }
        
    }
    /// <summary>
    /// 设置起始位置
    /// </summary>
    /// <param name="StartPos"></param>
    public void SetStartPos(Vector3 StartPos)
    {
        SetEvent();
        Lengh = 0;
        // A zero width hides the line until the next Update.
        ThisSprite.SetRect(this.transform.localPosition.x, this.transform.localPosition.y - ThisSprite.localSize.y / 2, Lengh, ThisSprite.localSize.y);
        this.transform.position = StartPos;
    }
    /// <summary>
    /// 设置起始位置
    /// </summary>
    /// <param name="StartLocalPos"></param>
    public void SetStartLocalPos(Vector3 StartLocalPos)
    {
        SetEvent();
        Lengh = 0;
        ThisSprite.SetRect(this.transform.localPosition.x, this.transform.localPosition.y - ThisSprite.localSize.y / 2, Lengh, ThisSprite.localSize.y);
        this.transform.localPosition = StartLocalPos;
    }
}
