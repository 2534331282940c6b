/*
 * Carries the settings for placing a character model: the character ID, the model name looked up
 * from it, a weapon ID, an optional parent object, a position, rotation and scale, a callback and
 * an optional byte array. Each constructor assigns every field, and any field a constructor is not
 * given falls back to zero position and rotation, unit scale, a null parent or callback, or weapon
 * 0. mWorldTransform and mSyncSortOrder always start as null and false but stay publicly writable.
 */
using UnityEngine;

public struct TModelInfo
{
	public Transform mWorldTransform;

	public bool mSyncSortOrder;

	private readonly ushort mCharID;

	private readonly string mModeName;

	private readonly int mWeaponID;

	private readonly GameObject mParentTarget;

	private readonly Vector3 mPosition;

	private readonly Vector3 mRotation;

	private readonly Vector3 mScale;

	private readonly System.Action<MecanimController> mSysAction;

	public byte[] mAtkOrder;

	public ushort CharID => mCharID;

	public string ModelName => mModeName;

	public int WeaponID => mWeaponID;

	public GameObject ParentTarget => mParentTarget;

	public Vector3 Position => mPosition;

	public Vector3 Rotation => mRotation;

	public Vector3 Scale => mScale;

	public System.Action<MecanimController> SysAction => mSysAction;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TModelInfo(ushort charID, ushort weaponID, GameObject parentTarget, Vector3 vPpos, Vector3 vRotation, Vector3 vScale, System.Action<MecanimController> sysAct, byte[] atkOrder = null)
	{
		mWorldTransform = null;
		mSyncSortOrder = false;
		mCharID = charID;
		// The model name is derived from charID here, so it always matches the ID passed in.
		mModeName = GFunction.GetCharModelName(charID);
		mWeaponID = weaponID;
		mParentTarget = parentTarget;
		mPosition = vPpos;
		mRotation = vRotation;
		mScale = vScale;
		mSysAction = sysAct;
		mAtkOrder = atkOrder;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TModelInfo(ushort charID, ushort weaponID, GameObject parentTarget, System.Action<MecanimController> sysAct, byte[] atkOrder = null)
	{
		mWorldTransform = null;
		mSyncSortOrder = false;
		mCharID = charID;
		mModeName = GFunction.GetCharModelName(charID);
		mWeaponID = weaponID;
		mParentTarget = parentTarget;
		mPosition = Vector3.zero;
		mRotation = Vector3.zero;
		mScale = Vector3.one;
		mSysAction = sysAct;
		mAtkOrder = atkOrder;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TModelInfo(ushort charID, ushort weaponID, GameObject parentTarget, byte standIdx, byte[] atkOrder = null)
	{
		mWorldTransform = null;
		mSyncSortOrder = false;
		mCharID = charID;
		mModeName = GFunction.GetCharModelName(charID);
		mWeaponID = weaponID;
		mParentTarget = parentTarget;
		// Stand indexes below STAND_OVER_FIELD pick a field position, and higher ones are rebased
		// to index the back array, so an index of STAND_OVER_FIELD + 1 reads POS_BACK_AY[1].
		Vector3 vector = ((standIdx < (byte)BattleConst.STAND_OVER_FIELD) ? MMS.POS_FIELD_AY[standIdx] : MMS.POS_BACK_AY[standIdx - (byte)BattleConst.STAND_OVER_FIELD]);
		mPosition = vector;
		float value = 0f;
		// Indexes below MAX_PEOPLE_NUM and those at or past STAND_OVER_FIELD are turned 180
		// degrees around Y, while indexes in between keep 0, so the two ranges face opposite ways.
		int num = ((standIdx < (byte)BattleConst.MAX_PEOPLE_NUM || standIdx >= (byte)BattleConst.STAND_OVER_FIELD) ? 180 : 0);
		mRotation = new Vector3(value, num);
		mScale = Vector3.one;
		// This constructor takes no callback, so SysAction is always null for models placed by
		// stand index.
		mSysAction = null;
		mAtkOrder = atkOrder;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TModelInfo(ushort charID, ushort weaponID, byte[] atkOrder = null)
	{
		mWorldTransform = null;
		mSyncSortOrder = false;
		mCharID = charID;
		mModeName = GFunction.GetCharModelName(charID);
		mWeaponID = weaponID;
		mParentTarget = null;
		mPosition = Vector3.zero;
		mRotation = Vector3.zero;
		mScale = Vector3.one;
		mSysAction = null;
		mAtkOrder = atkOrder;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TModelInfo(ushort charID, GameObject parentTarget, byte[] atkOrder = null)
	{
		mWorldTransform = null;
		mSyncSortOrder = false;
		mCharID = charID;
		mModeName = GFunction.GetCharModelName(charID);
		// No weapon is given here, so WeaponID is 0.
		mWeaponID = 0;
		mParentTarget = parentTarget;
		mPosition = Vector3.zero;
		mRotation = Vector3.zero;
		mScale = Vector3.one;
		mSysAction = null;
		mAtkOrder = atkOrder;
	}
}
