using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Parameters for spawning an effect; construct with the bool constructor to get usable defaults
/// rather than all-zero fields.
/// </summary>
public struct TEffectPlayInfo
{
    public string   effectName;         // effect name.
    public ushort   skillId;            // skill id.
    public float    lifeTime;           // effect life time. ( sec )
    public Transform  parent;           // create postion base. ( parents )
    public Vector3  startPos;           // create postion.
    public Vector3  endPos;             // end position.
    public int      posMoveType;        // move type ( 0:fixed, 1: line, 2: jump )
    public Ease     posEaseType;        // position ease type.
    public float    posEaseTime;        // determine use journey, duration;.
    public float    jumpHeight;
    public Vector3  startRot;           // Start Rotation.
    public Vector3  startScale;         // Start Scale.
    public ERenderLayer rLayer;         // Render Layer index. <0 < unit layer < stage layer
    public bool     isAddPanel;
    public int      sortOffset;         // Add Sort Offset.
    public bool     SyncOrder;          // Sync Unit Order
    public Transform world;             // world transform.
    /// <summary>
    /// Setting a parent here keeps sorting in sync with it.
    /// </summary>
    public WorldObject2D  realParent;       // 요기에 부모를 넣으면 소팅을 동기화 시킴
    public MecanimController managerMecanim;

    public float    scale;              // skill effect scale.
    public float    speed;              // skill effect speed.
    public byte     sourceIdx;          // effect play cid
    public List<byte> targetIdxList;     // effect play target cids;
    public bool     isFatalSkill;
    public string onHitEffectName;
    public Vector3 onHitEffectStartPos;
    public Vector3 onHitEffectEndPos;
    public Vector3 onHitEffectStartRot;
    public Vector3 onHitEffectStartScale;
    /// <summary>
    /// Sound ID.
    /// </summary>
    public int onHitSoundId;  // 사운드 ID
    /// <summary>
    /// Time frozen on hit.
    /// </summary>
    public float freezeTime;        // hit 시 멈춰지는 시간


    /// <summary>
    /// The argument is ignored; it exists only because a struct cannot declare a parameterless
    /// constructor.
    /// </summary>
    public TEffectPlayInfo(bool iBool)
    {
        effectName = string.Empty;
        onHitEffectName = string.Empty;

        parent = null;
        realParent = null;
        world = null;
        managerMecanim = null;

        startPos            = Vector3.zero;
        endPos              = Vector3.zero;
        onHitEffectStartPos = Vector3.zero;
        onHitEffectEndPos   = Vector3.zero;
        startRot            = Vector3.zero;
        onHitEffectStartRot = Vector3.zero;
        // Scales default to one rather than zero so an effect is not invisible when left unset.
        startScale          = Vector3.one;
        onHitEffectStartScale = Vector3.one;
        sourceIdx           = 0;

        // Left null; callers must supply a list before it is passed to SetEffectInfo, which
        // iterates it.
        targetIdxList       = null;

        skillId = 0;
        lifeTime = 0;
        posMoveType = 0;
        posEaseType = Ease.Linear;
        posEaseTime = 0.0f;
        isAddPanel          = true;
        isFatalSkill        = false;
        // Scale and speed default to 1 so SetScale and SetSpeed leave the effect unchanged.
        scale               = 1.0f;
        speed               = 1.0f;
        sortOffset          = 0;
        SyncOrder           = false;
        rLayer              = ERenderLayer.Shadow;
        jumpHeight = 0;
        onHitSoundId        = 0;
        freezeTime          = 0;
    }
}
