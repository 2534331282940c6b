/*
 * Groups runtime data for map blocks, battle event parameters and character animations. A
 * TCharAniData owns an array of TMotionData, and each TMotionData owns an array of TMotionEvent.
 * Both arrays start empty and are grown or shrunk by the SetMotion methods, which keep the
 * existing entries and build the new ones through the bool constructors.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BlockItem{
    public GameObject   blockObj;
    public Transform    blkTrans;
    public UISprite     imgBlock;
    public UISprite     imgIcon;
    public UISprite     imgGnd;
    public UISprite     imgMove;
    public TweenAlpha   imgMoveTween;
    public UITexture    imgCmp;
    public Com_MapCmp   mapCmp;
    public string       mobKey;
    public bool         isVisible;

	/// <summary>
	/// Only mobKey is set, to an empty string; the Unity and UI references stay null and isVisible
	/// stays false until they are assigned.
	/// </summary>
	public BlockItem(bool boolFlag){
		mobKey = string.Empty;
	}
}

#region 戰鬥用

/// <summary>戰鬥事件參數</summary>
public struct TProcEvt{
    public int      procType;
    public int      procPra1;
    public int      procPra2;

    public TCommItemData itemData;

	/// <summary>開始初始化</summary>
	/// <param name="boolFlag"></param>
	public TProcEvt (bool boolFlag)
	{
		procType 	= 0;
		procPra1 	= 0;
		procPra2 	= 0;
		// itemData is built through its own bool constructor instead of being left at its default
		// value.
		itemData	= new TCommItemData(true);
	}
}
#endregion

#region 動畫相關

/// <summary>動畫主參數</summary>
[System.Serializable]
public class TCharAniData{
    public ushort       charID;
    public ushort       modelID;
    public byte         motionNum;
    public TMotionData[] motionDataAy;

	public TCharAniData(bool boolFlag){
		Clear();
	}

	/// <summary>初始化</summary>
	public void Clear(){
		charID 			= 0;
		modelID 		= 0;
		motionNum 		= 0;
		// An empty array rather than null lets SetMotionDataAy read Length right after
		// construction or after Clear.
		motionDataAy 	= new TMotionData[0];
	}
    
    /// <summary>配置新記憶體, 自動保留舊值</summary>
    /// <param name="newSize"></param>
	public void SetMotionDataAy( int newSize ){
		if(newSize != motionDataAy.Length){
			int oldSize = motionDataAy.Length;
			System.Array.Resize( ref motionDataAy , newSize );
			for(int i = oldSize; i < newSize; i++){
				motionDataAy[i]	= new TMotionData(true);
			}
		}
	}
}

/// <summary>動作檔資料, 1檔1動作(待機,攻擊,啊啊啊,待機....</summary>
[System.Serializable]
public struct TMotionData{
    /// <summary>暫時全位址 "Assets/Live2DAni/Item/Model.anim"</summary>
    public string       clipName;           //動作名稱
    /// <summary>考慮做刪畫面動作用</summary>
    public ushort       voiceID;            //語音參數, voice.xml編號
    /// <summary>可加速播放動作</summary>
    public float        aniSpeed;           //動作速度
    /// <summary>兩畫面間補差時間</summary>
    public float        transDuration;      //與上1動作過渡時間
    
    public byte         eventNum;           //部分資料不重複鍵值
    
    public TMotionEvent[]  eventAy;
    
	/// <summary>開始初始化</summary>
	/// <param name="boolFlag"></param>
	public TMotionData (bool boolFlag)
	{
		clipName 		= string.Empty;
		voiceID 		= 0;
		aniSpeed 		= 0;
		transDuration 	= 0;
		eventNum 		= 0;
		eventAy			= new TMotionEvent[0];
	}
    
    /// <summary>配置新記憶體, 自動保留舊值</summary>
    /// <param name="newSize"></param>
	public void SetMotionEventAy( int newSize ){
		if(newSize != eventAy.Length){
			int oldSize = eventAy.Length;
			System.Array.Resize( ref eventAy , newSize );
			for(int i = oldSize; i < newSize; i++){
				eventAy[i]	= new TMotionEvent(true);
			}
		}
	}    
}

/// <summary>動畫事件日誌<summary>
[System.Serializable]
public struct TMotionEvent{
    /// <summary>觸發時間</summary>
    public float        normalizeTime;

    //effSub
    /// <summary>附加效果參數 ccafID.xml</summary>
    public ushort       effID;          //特效條件(由角色出發至目標範圍內之怪物, forward& 施法者身上範圍內)
    public ushort       skillID;        //觸發技能
    public ushort       soundID;        //發出聲音

    //損傷用
    public byte         posKind;
    public float        posX;
    public float        posY;
    public bool         isPlayed;

	/// <summary>開始初始化</summary>
	/// <param name="boolFlag"></param>
	public TMotionEvent (bool boolFlag)
	{
		normalizeTime 	= 0;
		effID 			= 0;
		skillID 		= 0;
		soundID 		= 0;
		posKind 		= 0;
		posX 			= 0;
		posY 			= 0;
		isPlayed 		= false;
	}    
}
#endregion
