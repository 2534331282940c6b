/*
 * Represents one stage event component: its id, grid position, visible and enable flags, state
 * list and an optional icon item whose alpha follows visibility. One Init builds it from stage
 * data (flag bits, states, counters), the other from a client block event, where evtType picks the
 * component type. The Visible setter snaps the icon alpha at once, while FadeVisible and FadeAlpha
 * tween it through DOTweentUtil. Clear drops the arrays and the image.
 */
using UnityEngine;
using DG.Tweening;

public class Com_StageEvtComp
{
	protected int mID;
	protected bool mVisible;
	protected bool mEnable;
	protected TPoint mNowPos;
	protected TStageEvtState[] mStateAy;
	protected TClientBlockEvt mBlkEvt;

	private BlockItem mCompImg;
	private EStageEvtCmpType mCompType;

	public ushort[] mCounterValAy;

	[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
	public void Init(int cmpID, TStageEvtComp cmpData, BlockItem compImg)
	{
		this.mID = cmpID;
		this.mCompImg = compImg;
		// The image is stored first so that these property setters can update its alpha; bit 0 of
		// blockFlag gives visibility and bit 1 gives enable.
		Visible = (GFunction.GetBit0_7(cmpData.blockFlag, 0) == 1);
		Enable = (GFunction.GetBit0_7(cmpData.blockFlag, 1) == 1);
		this.mNowPos.SetPos((int)cmpData.posX, (int)cmpData.posY);
		this.mStateAy = new TStageEvtState[(int)cmpData.compStateAy.Length];
		for (int i = 0; i < this.mStateAy.Length; i++)
		{
			// Each slot gets its own new state filled by Copy from the matching data entry, and
			// the array length follows cmpData.compStateAy.
			this.mStateAy[i] = new TStageEvtState(true);
			this.mStateAy[i].Copy(cmpData.compStateAy[i]);
		}
		this.mCompType = (EStageEvtCmpType)cmpData.compType;
		// Counters are copied only for Global components; for other types the field keeps its
		// current value, which is null on a new object.
		if (mCompType == EStageEvtCmpType.Global)
		{
			this.mCounterValAy = new ushort[(int)cmpData.praValAy.Length];
			System.Array.Copy(cmpData.praValAy, this.mCounterValAy, (int)this.mCounterValAy.Length);
		}
		if (mCompImg != null)
		{
			// A raw compType of 3 shows the reward box icon, and any other value shows the Chance
			// icon.
			if (cmpData.compType == 3)
			{
				this.mCompImg.imgIcon.spriteName = GFunction.GetEventIconName(EStageEvtKind.RewardBox);
			}
			else
			{
				this.mCompImg.imgIcon.spriteName = GFunction.GetEventIconName(EStageEvtKind.Chance);
			}
		}
	}

	[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
	public void Init(int cmpID, int posX, int posY, TClientBlockEvt blkEvt, BlockItem compImg)
	{
		mID = cmpID;
		mCompImg = compImg;

		// Since the image is already stored, this also sets the icon alpha to 0. This overload
		// leaves mStateAy unset.
		Visible = false;
		Enable = true;

		mNowPos.SetPos(posX, posY);

		mBlkEvt = blkEvt;

		// A type is chosen only when there is an image, except evtType 5 without one, which gives
		// Npc. For example, evtType 5 with an image gives Block, and evtType 4 without one leaves
		// mCompType unchanged.
		if (mCompImg != null)
		{
			if (mBlkEvt.evtType == 4)
			{
				mCompType = EStageEvtCmpType.RewardBox;
				mCompImg.imgIcon.spriteName = GFunction.GetEventIconName(EStageEvtKind.RewardBox);
			}
			else if (blkEvt.evtType == 6)
			{
				mCompType = EStageEvtCmpType.PlayerPK;
				mCompImg.imgIcon.spriteName = GFunction.GetEventIconName(EStageEvtKind.Chance);
			}
			else
			{
				mCompType = EStageEvtCmpType.Block;
				mCompImg.imgIcon.spriteName = GFunction.GetEventIconName(EStageEvtKind.Chance);
			}
		}
		else
		{
			if (blkEvt.evtType == 5)
			{
				mCompType = EStageEvtCmpType.Npc;
			}
		}
	}

	[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
	public void SetImg(EStageEvtKind iconKind)
	{
		// Any kind other than None reads mCompImg without a null check, so it needs an image.
		if (iconKind == EStageEvtKind.None)
			Visible = false;
		else
			mCompImg.imgIcon.spriteName = GFunction.GetEventIconName(iconKind);
	}

	[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
	public virtual void FadeVisible(bool isVisible, TweenCallback callBack)
	{
		// When the state already matches, the callback runs at once and no tween starts.
		if (mVisible == isVisible)
		{
			if (callBack != null)
				callBack();
			return;
		}

		// The flag changes before the tween ends, so Actable reports the new state for the whole
		// fade.
		mVisible = isVisible;

		if (mVisible)
		{
			DOTweentUtil.FadeAlpha(mCompImg.imgIcon, mCompImg.imgIcon.alpha
				, 1f, 0.5f, 0f, Ease.Linear, callBack);
		}
		else
		{
			DOTweentUtil.FadeAlpha(mCompImg.imgIcon, mCompImg.imgIcon.alpha
				, 0f, 0.5f, 0f, Ease.Linear, callBack);
		}
	}

	[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
	public void FadeAlpha(float fadeTo, TweenCallback callBack)
	{
		// mVisible is left unchanged, so Visible and Actable do not follow this fade.
		DOTweentUtil.FadeAlpha(mCompImg.imgIcon, mCompImg.imgIcon.alpha
			, fadeTo, 0.5f, 0f, Ease.Linear, callBack);
	}

	/// <summary>
	/// Shows the component again as its fields now stand, after they were set from outside.
	/// </summary>
	public virtual void UpdateAll()
	{
		// Setting the same value skips the block-alpha branch but snaps the icon back to 0 or 1,
		// which undoes a partial fade.
		Visible = mVisible;
	}

	[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
	public virtual void Clear()
	{
		// The position and block event are kept. After this the Visible setter skips the image,
		// but the fade methods and SetImg still need one.
		mStateAy = null;
		mCounterValAy = null;
		mCompImg = null;
	}

	public int ID
	{
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		get
		{
			return mID;
		}
		set
		{
			mID = value;
		}
	}

	public virtual bool Visible
	{
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		get
		{
			return mVisible;
		}
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		set
		{
			// Only a change from hidden to shown with an image clears the block image's alpha.
			if (mVisible == false && value == true && mCompImg != null)
				mCompImg.imgBlock.alpha = 0;

			mVisible = value;

			if (mCompImg != null)
				mCompImg.imgIcon.alpha = (value == false) ? 0 : 1;
		}
	}


	public bool Enable
	{
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		get
		{
			return mEnable;
		}
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		set
		{
			mEnable = value;
		}
	}

	public bool Actable
	{
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		get
		{
			return mEnable && mVisible;
		}
	}

	public ref TPoint NowPos
	{
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		get
		{
			// Callers can change the position in place through the returned reference.
			return ref mNowPos;
		}
	}

	public bool IsRndEvt
	{
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		get
		{
			// Any nonzero evtType counts as a random event.
			return (mBlkEvt.evtType != 0);
		}
	}

	public ref TClientBlockEvt BlkEvt
	{
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		get
		{
			// Writes through this reference change the stored event directly.
			return ref mBlkEvt;
		}
	}

	public TStageEvtState[] StateAy
	{
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		get
		{
			// This returns the stored array itself, which is null after Clear.
			return mStateAy;
		}
	}

	public EStageEvtCmpType CompType
	{
		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining) ]
		get
		{
			return mCompType;
		}
	}
}
