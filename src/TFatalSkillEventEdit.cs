/*
 * Editor form of one timed event inside a fatal skill. It carries timing, animation-clip control,
 * effect spawning with position and rotation offsets, an on-hit effect and sound, end-position
 * tween and layer settings, a description and two working fields. Copy overwrites every field of
 * an existing value from another. ConvertToEdit builds a new value from the runtime
 * TFatalSkillEvent, copying the same fields by name, except that the description is emptied and
 * execute is set to true. Both methods list the fields by hand, so any new field must be added to
 * each of them.
 */
using System;
using System.Linq;

[Serializable]
public struct TFatalSkillEventEdit 
{
    // イベント共通パラメータ
	public	int			eventId;		// イベントID
	public	int			eventType;		// イベント種別
	/// <summary>
	/// startTime and timeSpan are unchecked floats; a negative or zero span passes through both
	/// methods unchanged.
	/// </summary>
	public	float		startTime;		// 始まる時間
	public	float		timeSpan;		// イベント経過時間

    // エフェクト変更用
    public	string		clipName;		    // AnimationClip名
    /// <summary>
    /// action is a plain int; nothing here checks it against the listed codes 0 to 6.
    /// </summary>
    public	int			action;			    // MessageAction名0=Play,1=Stop,2=Pause,3=PlayForward,4=Resume,5=Live2DMode,6=Live2DModelの番号
    /// <summary>
    /// mainChar is stored as an index, and nothing here checks it against the length of the owning
    /// skill's charAy.
    /// </summary>
    public	int			mainChar;		    // メインキャラのインデックス

    // エフェクト生成用
    public	int			targetChar;			// バトル中でのエフェクトの生成位置となるキャラ
    public	int			targetType;			// オフセットを適応させる位置
    public	int			targetTypeParam;	// targetTypeの割合を入れる

    public	int			effectID;			// エフェクトID
	public	string		effectName;		    // fxの名前
	public	bool		isEffectOverwritable;	// 上書き優先か否か

    public	int			skillID;		    // Cut-in用スキルID

    // エフェクトオフセット
    public	float		xPos;
	/// <summary>
	/// Offsets of the spawned effect, followed by the clip range values; clipStart, clipEnd and
	/// clipSpeed are plain floats with no range check anywhere in this struct.
	/// </summary>
	public	float		yPos;
	public	float		zPos;
	public	float		xRot;
	public	float		yRot;
	public	float		zRot;
	public	float		clipStart;
	public	float		clipEnd;
	public	float		clipSpeed;
	public	bool		visible;			// エフェクトが表示されるか否か
	public	bool		loop;				// ループして欲しい場合はTrue

    // 被ダメージ時エフェクト
    public int		onHitEffectID;
    /// <summary>
    /// The on-hit block repeats the main effect's id, name, overwrite flag, position and rotation.
    /// The position suffixes are lowercase (xPos) and the rotation suffixes capitalised (XRot), and
    /// both methods must spell them exactly.
    /// </summary>
    public string	onHitEffectName;
    public bool		isOnHitEffectOverwritable;	// 上書き優先か否か
    public float	onHitEffectxPos;
    public float	onHitEffectyPos;
    public float	onHitEffectzPos;
    public float	onHitEffectXRot;
    public float	onHitEffectYRot;
    public float	onHitEffectZRot;


    // 被ダメージ時SE
    public int		onHitSoundID;

    // エフェクト終了位置オフセット
    public int		posEndChar;
    /// <summary>
    /// End-position offset settings; the three scale fields sit in this block as well and are
    /// copied verbatim like the rest.
    /// </summary>
    public int		posEndType;
    public float	xPosEnd;
    public float	yPosEnd;
    public float	zPosEnd;
    public float	xScale;
    public float	yScale;
    public float	zScale;

    // エフェクト終了位置Tween設定
    public int		moveType;
    /// <summary>
    /// moveType and moveEaseType are plain ints and moveTime is a float, all copied without
    /// validation.
    /// </summary>
    public int		moveEaseType;
    public float	moveTime;

    /// <summary>
    /// layerType and layerOffset are copied verbatim by both methods, with no range check.
    /// </summary>
    public int		layerType;
    public int		layerOffset;

    // 説明
    public string	comment;


    // --- スクリプトで自身が使用する変数 ---
    public bool		execute;			// 実行されたら True
    /// <summary>
    /// Grouped as the script's own working state, yet Copy carries both execute and freezeTime
    /// across, and ConvertToEdit copies freezeTime while forcing execute.
    /// </summary>
    public float	freezeTime;			// 時間を止める


    /// <summary>
    /// コピー
    /// </summary>
    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]
    
    public static void Copy(ref TFatalSkillEventEdit from, ref TFatalSkillEventEdit to) 
    {
        // 全部コピー

        to.eventId                  = from.eventId;
        // Fields are assigned one at a time, so a field left out of this list keeps whatever the
        // destination already held. Strings such as clipName and comment are shared by reference,
        // which is harmless because strings are immutable.
        to.eventType                = from.eventType;
        to.startTime                = from.startTime;
        to.timeSpan                 = from.timeSpan;

        to.clipName                 = from.clipName;
        to.action                   = from.action;
        to.mainChar                 = from.mainChar;

        to.targetChar               = from.targetChar;
        to.targetType               = from.targetType;
        to.targetTypeParam          = from.targetTypeParam;
        
        to.effectID                 = from.effectID;
        to.effectName               = from.effectName;
        to.isEffectOverwritable     = from.isEffectOverwritable;

        to.skillID                  = from.skillID;

        to.xPos                     = from.xPos;
        to.yPos                     = from.yPos;
        to.zPos                     = from.zPos;
        to.xRot                     = from.xRot;
        to.yRot                     = from.yRot;
        to.zRot                     = from.zRot;
        to.clipStart                = from.clipStart;
        to.clipEnd                  = from.clipEnd;
        to.clipSpeed                = from.clipSpeed;
        to.visible                  = from.visible;
        to.loop                     = from.loop;

        to.onHitEffectID            = from.onHitEffectID;
        to.onHitEffectName          = from.onHitEffectName;
        to.isOnHitEffectOverwritable= from.isOnHitEffectOverwritable;
        to.onHitEffectxPos          = from.onHitEffectxPos;
        to.onHitEffectyPos          = from.onHitEffectyPos;
        to.onHitEffectzPos          = from.onHitEffectzPos;
        to.onHitEffectXRot          = from.onHitEffectXRot;
        to.onHitEffectYRot          = from.onHitEffectYRot;
        to.onHitEffectZRot          = from.onHitEffectZRot;

        to.onHitSoundID             = from.onHitSoundID;

        to.posEndChar               = from.posEndChar;
        to.posEndType               = from.posEndType;
        to.xPosEnd                  = from.xPosEnd;
        to.yPosEnd                  = from.yPosEnd;
        to.zPosEnd                  = from.zPosEnd;
        to.xScale                   = from.xScale;
        to.yScale                   = from.yScale;
        to.zScale                   = from.zScale;

        to.moveType                 = from.moveType;
        to.moveEaseType             = from.moveEaseType;
        to.moveTime                 = from.moveTime;

        to.layerType                = from.layerType;
        to.layerOffset              = from.layerOffset;

        to.comment                  = from.comment;

        to.execute                  = from.execute;
        to.freezeTime               = from.freezeTime;

    }

    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]


    public static TFatalSkillEventEdit ConvertToEdit(TFatalSkillEvent from)
    {
        // 変換後の変数
        TFatalSkillEventEdit to = new TFatalSkillEventEdit();

        // 全部コピー

        to.eventId                  = from.eventId;
        // Same field list as Copy but read from TFatalSkillEvent; a field left out here stays at
        // its default in the new value.
        to.eventType                = from.eventType;
        to.startTime                = from.startTime;
        to.timeSpan                 = from.timeSpan;

        to.clipName                 = from.clipName;
        to.action                   = from.action;
        to.mainChar                 = from.mainChar;

        to.targetChar               = from.targetChar;
        to.targetType               = from.targetType;
        to.targetTypeParam          = from.targetTypeParam;
        
        to.effectID                 = from.effectID;
        to.effectName               = from.effectName;
        to.isEffectOverwritable     = from.isEffectOverwritable;

        to.skillID                  = from.skillID;

        to.xPos                     = from.xPos;
        to.yPos                     = from.yPos;
        to.zPos                     = from.zPos;
        to.xRot                     = from.xRot;
        to.yRot                     = from.yRot;
        to.zRot                     = from.zRot;
        to.clipStart                = from.clipStart;
        to.clipEnd                  = from.clipEnd;
        to.clipSpeed                = from.clipSpeed;
        to.visible                  = from.visible;
        to.loop                     = from.loop;

        to.onHitEffectID            = from.onHitEffectID;
        to.onHitEffectName          = from.onHitEffectName;
        to.isOnHitEffectOverwritable= from.isOnHitEffectOverwritable;
        to.onHitEffectxPos          = from.onHitEffectxPos;
        to.onHitEffectyPos          = from.onHitEffectyPos;
        to.onHitEffectzPos          = from.onHitEffectzPos;
        to.onHitEffectXRot          = from.onHitEffectXRot;
        to.onHitEffectYRot          = from.onHitEffectYRot;
        to.onHitEffectZRot          = from.onHitEffectZRot;

        to.onHitSoundID             = from.onHitSoundID;

        to.posEndChar               = from.posEndChar;
        to.posEndType               = from.posEndType;
        to.xPosEnd                  = from.xPosEnd;
        to.yPosEnd                  = from.yPosEnd;
        to.zPosEnd                  = from.zPosEnd;
        to.xScale                   = from.xScale;
        to.yScale                   = from.yScale;
        to.zScale                   = from.zScale;

        to.moveType                 = from.moveType;
        to.moveEaseType             = from.moveEaseType;
        to.moveTime                 = from.moveTime;

        to.layerType                = from.layerType;
        to.layerOffset              = from.layerOffset;
        
        // The runtime event's description is not read; every converted event starts with an empty
        // comment.
        to.comment                  = string.Empty;

        // Not taken from the runtime event: every converted event starts with execute set to true,
        // unlike Copy, which keeps the source's flag.
        to.execute                  = true;
        to.freezeTime               = from.freezeTime;

        return to;

    }


}
