using System;
using System.Linq;

/// <summary>
/// One timed event in a scene. Action fields and position fields share the struct; eventType
/// decides which group applies, and the unused group stays at its default.
/// </summary>
[System.Serializable()]
public struct TFatalSkillEvent
{
	public int	eventId;                    // 이벤트 고유ID

	public int	eventType;				    // 이벤트 타입
	//0 : Action    액션진행
	//1 : PosMove     움직이기


	public float	startTime; 			    // 시작 시간

	public float	timeSpan; 			    // 지속 시간

	// Action
	public string clipName;			// 동작 신경 Motion 이름 
	public int	  action;				// 동작명
	public int	  mainChar;				// 동작 메인 캐릭터 
	public int	  targetChar;			// 타겟 캐릭터

	public int	  targetType;			// 타겟 타입 - 0 : 위치, 1 : 캐릭터, 2 : 아군, 3 : 적군
	public int	  targetTypeParam;		// 타겟 타입 파라미터

	public int      effectID;           // 효과 이펙트 ID  
	public string	effectName;		    // 효과 이펙트.

	public bool	isEffectOverwritable;  // 스크립트 임시 이펙트 덮어쓰기

	public int    skillID;              // 프리펩 이펙트 스킬ID. skillID 와 effectname 이 동시 존재할 시 skillID 우선

	public float  xPos;					// X 위치
	public float  yPos;					// Y 위치
	public float  zPos;					// Z 위치

	public float  xRot;					// X 회전
	public float  yRot;					// Y 회전
	public float  zRot;					// Z 회전

	public float  clipStart;			// 동작 시작
	public float  clipEnd;				// 동작 끝
	public float  clipSpeed;			// 동작 속도

	public bool   visible;				// 보이기
	public bool   loop;					// 루프여부
	public int    onHitEffectID;        // 타격 이펙트
	public string onHitEffectName;	    // 타격 이펙트

	public bool	isOnHitEffectOverwritable;  // 스크립트 임시 타격이펙트 덮어쓰기

	public float  onHitEffectxPos;		// 타격 이펙트 X 위치
	public float  onHitEffectyPos;		// 타격 이펙트 Y 위치
	public float  onHitEffectzPos;		// 타격 이펙트 Z 위치

	public float  onHitEffectXRot;		// 타격 이펙트 X 회전
	public float  onHitEffectYRot;		// 타격 이펙트 Y 회전
	public float  onHitEffectZRot;		// 타격 이펙트 Z 회전

	public int    onHitSoundID;         // 타격음 ID


	// Position

	public int	  posEndChar;			// 타겟 캐릭터
	public int	  posEndType;			// 최종위치 타입 -0 : 위치, 1 : 캐릭터, 2 : 아군, 3 : 적군

	public float  xPosEnd;				// X 최종 위치
	public float  yPosEnd;				// Y 최종 위치
	public float  zPosEnd;				// Z 최종 위치

	public float  xScale;				// X 스케일
	public float  yScale;				// Y 스케일
	public float  zScale;				// Z 스케일

	public int	  moveType;	    // 이동타입 - 0 : 바로, 1 : 시간, 2: 모드
	public int	  moveEaseType;   // 이징타입

	public float  moveTime;			// 이동시간
	public int    layerType;        // 캐릭터 표시 타입 - 앞에서 표시.앞채로 날라가는 공격 모션등 - 208

	public int    layerOffset;        // 어느 말 앞에서 표시할지 - 208

	public float freezeTime;				// 프리징 타임. 낮을수록 오래얼어있음 예기치못한 문제 발생 가능
	public TSkillEffInfo effectTargetInfo;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void Copy(ref TFatalSkillEvent from, ref TFatalSkillEvent to)
	{
		to.eventId = from.eventId;
		to.startTime = from.startTime;
		to.timeSpan = from.timeSpan;
		to.eventType = from.eventType;
		to.clipName = from.clipName;
		to.action = from.action;
		to.mainChar = from.mainChar;
		to.targetChar = from.targetChar;
		to.targetType = from.targetType;
		to.targetTypeParam = from.targetTypeParam;
		to.effectID = from.effectID;
		to.effectName = from.effectName;
		to.isEffectOverwritable = from.isEffectOverwritable;
		to.skillID = from.skillID;
		to.xPos = from.xPos;
		to.yPos = from.yPos;
		to.zPos = from.zPos;
		to.xRot = from.xRot;
		to.yRot = from.yRot;
		to.zRot = from.zRot;
		to.clipStart = from.clipStart;
		to.clipEnd = from.clipEnd;
		to.clipSpeed = from.clipSpeed;
		to.visible = from.visible;
		to.loop = from.loop;
		to.onHitEffectID = from.onHitEffectID;
		to.onHitEffectName = from.onHitEffectName;
		to.isOnHitEffectOverwritable = from.isOnHitEffectOverwritable;
		to.onHitEffectxPos = from.onHitEffectxPos;
		to.onHitEffectyPos = from.onHitEffectyPos;
		to.onHitEffectzPos = from.onHitEffectzPos;
		to.onHitEffectXRot = from.onHitEffectXRot;
		to.onHitEffectYRot = from.onHitEffectYRot;
		to.onHitEffectZRot = from.onHitEffectZRot;
		to.onHitSoundID = from.onHitSoundID;
		to.posEndChar = from.posEndChar;
		to.posEndType = from.posEndType;
		to.xPosEnd = from.xPosEnd;
		to.yPosEnd = from.yPosEnd;
		to.zPosEnd = from.zPosEnd;
		to.xScale = from.xScale;
		to.yScale = from.yScale;
		to.zScale = from.zScale;
		to.moveType = from.moveType;
		to.moveEaseType = from.moveEaseType;
		to.moveTime = from.moveTime;
		to.layerType = from.layerType;
		to.layerOffset = from.layerOffset;
		to.freezeTime = from.freezeTime;
		to.effectTargetInfo = from.effectTargetInfo;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static TFatalSkillEvent ConvertFromEdit(TFatalSkillEventEdit from)
	{
		// Starting from default means any field not assigned below ends up 0, false or null.
		TFatalSkillEvent result = default(TFatalSkillEvent);
		result.eventId = from.eventId;
		result.startTime = from.startTime;
		result.timeSpan = from.timeSpan;
		result.eventType = from.eventType;
		result.clipName = from.clipName;
		result.action = from.action;
		result.mainChar = from.mainChar;
		result.targetChar = from.targetChar;
		result.targetType = from.targetType;
		result.targetTypeParam = from.targetTypeParam;
		result.effectID = from.effectID;
		result.effectName = from.effectName;
		result.isEffectOverwritable = from.isEffectOverwritable;
		result.skillID = from.skillID;
		result.xPos = from.xPos;
		result.yPos = from.yPos;
		result.zPos = from.zPos;
		result.xRot = from.xRot;
		result.yRot = from.yRot;
		result.zRot = from.zRot;
		result.clipStart = from.clipStart;
		result.clipEnd = from.clipEnd;
		result.clipSpeed = from.clipSpeed;
		result.visible = from.visible;
		result.loop = from.loop;
		result.onHitEffectID = from.onHitEffectID;
		result.onHitEffectName = from.onHitEffectName;
		result.isOnHitEffectOverwritable = from.isOnHitEffectOverwritable;
		result.onHitEffectxPos = from.onHitEffectxPos;
		result.onHitEffectyPos = from.onHitEffectyPos;
		result.onHitEffectzPos = from.onHitEffectzPos;
		result.onHitEffectXRot = from.onHitEffectXRot;
		result.onHitEffectYRot = from.onHitEffectYRot;
		result.onHitEffectZRot = from.onHitEffectZRot;
		result.onHitSoundID = from.onHitSoundID;
		result.posEndChar = from.posEndChar;
		result.posEndType = from.posEndType;
		result.xPosEnd = from.xPosEnd;
		result.yPosEnd = from.yPosEnd;
		result.zPosEnd = from.zPosEnd;
		result.xScale = from.xScale;
		result.yScale = from.yScale;
		result.zScale = from.zScale;
		result.moveType = from.moveType;
		result.moveEaseType = from.moveEaseType;
		result.moveTime = from.moveTime;
		result.layerType = from.layerType;
		result.layerOffset = from.layerOffset;
		result.freezeTime = from.freezeTime;
		// The editor's target effect info is never carried over; every converted event gets a
		// fresh TSkillEffInfo(true) in its place, while Copy keeps the source's value.
		result.effectTargetInfo = new TSkillEffInfo(true);
		return result;
	}
}
