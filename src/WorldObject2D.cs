/*
 * Places an object in a 2.5D view from a 3D logical position in which y drives draw order and z is
 * a height added to screen y. Each position setter keeps mPosIn3D (in mWorldTransform's space, or
 * world space if none is set) and the parent-local mPosIn3DLocal in step, then writes the
 * transform's local position. A change in y recomputes the sort order. Every position change then
 * notifies attached children, whose order is chained from mParent. Subclasses react through the
 * UpdateSortOrder and OnPositionChanged hooks.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;


public class WorldObject2D : MonoBehaviour
{
	public WorldObject2D mParent;

	/// <summary>
	/// Must be non-null before any position setter runs, since every setter walks this list.
	/// </summary>
	public List<WorldObject2D> mChildren;

	/// <summary>
	/// When false, the sort order is still computed, but UpdateSortOrder is not called on position
	/// changes.
	/// </summary>
	public bool mSyncOrderWithPos;

	public int mSortOrderOffset;

	protected int mCurrentSortOrder;

	protected Vector3 mPosIn3D;

	protected Vector3 mPosIn3DLocal;

	public Transform mWorldTransform;

	public Vector3 Position
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mPosIn3D;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Only a change in y affects sort order; x or z changes skip the recalculation.
			bool depthChanged = mPosIn3D.y != value.y;
			mPosIn3D = value;
			Vector3 iDefaultPos = CustomToDefault(mPosIn3D);
			mPosIn3DLocal = DefaultToCustom(base.transform.parent, iDefaultPos);
			// Height is folded into screen y, so local (1, 2, 3) is drawn at (1, 5, 0).
			base.transform.localPosition = new Vector3(mPosIn3DLocal.x, mPosIn3DLocal.y + mPosIn3DLocal.z, 0f);
			if (depthChanged)
			{
				// The order is recomputed before children are notified, so they read this object's
				// fresh value.
				CalculateSortOrder();
				if (mSyncOrderWithPos)
				{
					UpdateSortOrder();
				}
			}
			OnPositionChangedNotify();
		}
	}

	public Vector3 PositionLocal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mPosIn3DLocal;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			bool depthChanged = mPosIn3DLocal.y != value.y;
			mPosIn3DLocal = value;
			Vector3 iDefaultPos = CustomToDefault(base.transform.parent, mPosIn3DLocal);
			mPosIn3D = DefaultToCustom(iDefaultPos);
			base.transform.localPosition = new Vector3(mPosIn3DLocal.x, mPosIn3DLocal.y + mPosIn3DLocal.z, 0f);
			if (depthChanged)
			{
				CalculateSortOrder();
				if (mSyncOrderWithPos)
				{
					UpdateSortOrder();
				}
			}
			OnPositionChangedNotify();
		}
	}

	public Vector2 Position2D
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new Vector2(mPosIn3D.x, mPosIn3D.y);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			bool depthChanged = mPosIn3D.y != value.y;
			mPosIn3D.x = value.x;
			mPosIn3D.y = value.y;
			// With a parent, the point is taken into the parent's local space; without one, the
			// local position is copied from mPosIn3D as is.
			if (base.transform.parent != null)
			{
				Vector3 iCustomPos = CustomToDefault(mPosIn3D);
				mPosIn3DLocal = base.transform.parent.InverseTransformPoint(iCustomPos);
			}
			else
			{
				mPosIn3DLocal = mPosIn3D;
			}
			base.transform.localPosition = new Vector3(mPosIn3DLocal.x, mPosIn3DLocal.y + mPosIn3DLocal.z, 0f);
			if (depthChanged)
			{
				CalculateSortOrder();
				if (mSyncOrderWithPos)
				{
					UpdateSortOrder();
				}
			}
			OnPositionChangedNotify();
		}
	}

	public Vector2 Position2DLocal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new Vector2(mPosIn3DLocal.x, mPosIn3DLocal.y);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			bool depthChanged = mPosIn3DLocal.y != value.y;
			mPosIn3DLocal.x = value.x;
			if (depthChanged)
			{
				mPosIn3DLocal.y = value.y;
			}
			Vector3 iDefaultPos = CustomToDefault(base.transform.parent, mPosIn3DLocal);
			mPosIn3D = DefaultToCustom(iDefaultPos);
			base.transform.localPosition = new Vector3(mPosIn3DLocal.x, mPosIn3DLocal.y + mPosIn3DLocal.z, 0f);
			if (depthChanged)
			{
				CalculateSortOrder();
				if (mSyncOrderWithPos)
				{
					UpdateSortOrder();
				}
			}
			OnPositionChangedNotify();
		}
	}

	/// <summary>
	/// Changing height never touches sort order, because only y feeds CalculateSortOrder.
	/// </summary>
	public float Height
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mPosIn3D.z;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mPosIn3D.z = value;
			if (base.transform.parent != null)
			{
				Vector3 iCustomPos = CustomToDefault(mPosIn3D);
				mPosIn3DLocal = base.transform.parent.InverseTransformPoint(iCustomPos);
			}
			else
			{
				mPosIn3DLocal = mPosIn3D;
			}
			base.transform.localPosition = new Vector3(mPosIn3DLocal.x, mPosIn3DLocal.y + mPosIn3DLocal.z, 0f);
			OnPositionChangedNotify();
		}
	}

	public float HeightLocal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mPosIn3DLocal.z;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mPosIn3DLocal.z = value;
			Vector3 iCustomPos = CustomToDefault(base.transform.parent, mPosIn3DLocal);
			mPosIn3D = DefaultToCustom(iCustomPos);
			base.transform.localPosition = new Vector3(mPosIn3DLocal.x, mPosIn3DLocal.y + mPosIn3DLocal.z, 0f);
			OnPositionChangedNotify();
		}
	}

	public int CurrentSortOrder
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mCurrentSortOrder;
		}
	}

	/// <summary>
	/// Moves a world point into mWorldTransform's space; it returns the point unchanged when
	/// mWorldTransform is unset.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private Vector3 DefaultToCustom(Vector3 iDefaultPos)
	{
		if (mWorldTransform)
		{
			return mWorldTransform.InverseTransformPoint(iDefaultPos);
		}
		return iDefaultPos;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Vector3 CustomToDefault(Vector3 iCustomPos)
	{
		if (mWorldTransform)
		{
			return mWorldTransform.TransformPoint(iCustomPos);
		}
		return iCustomPos;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Vector3 DefaultToCustom(Transform iCustomRoot, Vector3 iDefaultPos)
	{
		if (iCustomRoot)
		{
			return iCustomRoot.InverseTransformPoint(iDefaultPos);
		}
		return iDefaultPos;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Vector3 CustomToDefault(Transform iCustomRoot, Vector3 iCustomPos)
	{
		if (iCustomRoot)
		{
			return iCustomRoot.TransformPoint(iCustomPos);
		}
		return iCustomPos;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CalculateSortOrder()
	{
		if (!mParent)
		{
			// A root object's order is -floor(localY*40) - 10000 + offset: local y 2.5 with offset
			// 0 gives -10100.
			mCurrentSortOrder = -Mathf.FloorToInt(mPosIn3DLocal.y * 40f) - 10000 + mSortOrderOffset;
			return;
		}
		// A child starts from its parent's current order, so a child at local y 0 with offset 1 is
		// ordered one above its parent.
		mCurrentSortOrder = mParent.CurrentSortOrder - Mathf.FloorToInt(mPosIn3DLocal.y * 40f) + mSortOrderOffset;
	}

	/// <summary>
	/// Called by the parent to recompute order even when this object's own y is unchanged; it does
	/// not pass the notice on to this object's own children.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void NotifyPositionChangedFromParent()
	{
		CalculateSortOrder();
		if (mSyncOrderWithPos)
		{
			UpdateSortOrder();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnPositionChangedNotify()
	{
		OnPositionChanged();
		for (int i = 0; i < mChildren.Count; i++)
		{
			if (mChildren[i])
			{
				mChildren[i].NotifyPositionChangedFromParent();
			}
			else
			{
				// Destroyed children are only logged here; OnDestroy removes them from their
				// parent through Detach.
				Debug.LogWarning("[NOTI] child destroyed but don't remove it.");
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Attach(WorldObject2D child)
	{
		// Duplicate attaches are ignored. Attaching only links the two, and the child's order is
		// not recomputed until the next position change.
		if (mChildren.Contains(child))
		{
			return;
		}
		mChildren.Add(child);
		child.mParent = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Detach(WorldObject2D child)
	{
		if (mChildren.Contains(child))
		{
			mChildren.Remove(child);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnDestroy()
	{
		if ((bool)mParent)
		{
			mParent.Detach(this);
		}
	}

	/// <summary>
	/// Hook for subclasses to apply mCurrentSortOrder; it is called only when mSyncOrderWithPos is
	/// set.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void UpdateSortOrder()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void OnPositionChanged()
	{
	}
}
