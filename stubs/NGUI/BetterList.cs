// Stand-in for NGUI's BetterList<T>, with the members this client's copy of it has (Count, Append, FindIndex).
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T>
{
	public delegate int CompareFunc(T left, T right);

	T[] mBuffer;
	int mSize;

	public int Count { get { return mSize; } }

	public T this[int i]
	{
		get
		{
			if ((uint)i >= (uint)mSize) throw new ArgumentOutOfRangeException("i");
			return mBuffer[i];
		}
		set
		{
			if ((uint)i >= (uint)mSize) throw new ArgumentOutOfRangeException("i");
			mBuffer[i] = value;
		}
	}

	public void Add(T item)
	{
		if (mBuffer == null) mBuffer = new T[8];
		else if (mSize == mBuffer.Length) Array.Resize(ref mBuffer, mSize * 2);
		mBuffer[mSize++] = item;
	}

	// With unique, an item the list holds already is not added again.
	public void Add(T item, bool unique)
	{
		if (unique && Contains(item)) return;
		Add(item);
	}

	// Adds every element of a collection that is a T; a dictionary gives its values.
	public void Append(object items)
	{
		IEnumerable all = items is IDictionary dic ? dic.Values : items as IEnumerable;
		if (all == null) return;
		foreach (object o in all)
			if (o is T t) Add(t);
	}

	public bool Contains(T item)
	{
		return IndexOf(item) != -1;
	}

	int IndexOf(T item)
	{
		EqualityComparer<T> eq = EqualityComparer<T>.Default;
		for (int i = 0; i < mSize; ++i)
			if (eq.Equals(mBuffer[i], item)) return i;
		return -1;
	}

	public int FindIndex(Predicate<T> compare)
	{
		for (int i = 0; i < mSize; ++i)
			if (compare(mBuffer[i])) return i;
		return -1;
	}

	public void RemoveAt(int index)
	{
		if ((uint)index >= (uint)mSize) return;
		--mSize;
		Array.Copy(mBuffer, index + 1, mBuffer, index, mSize - index);
		mBuffer[mSize] = default(T);
	}

	// Keeps the buffer for reuse.
	public void Clear()
	{
		if (mBuffer != null) Array.Clear(mBuffer, 0, mSize);
		mSize = 0;
	}

	// Drops the buffer too.
	public void Release()
	{
		mSize = 0;
		mBuffer = null;
	}

	// Stable: items that compare equal keep their order.
	public void Sort(CompareFunc comparer)
	{
		for (int i = 1; i < mSize; ++i)
		{
			T item = mBuffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(mBuffer[j], item) > 0)
			{
				mBuffer[j + 1] = mBuffer[j];
				--j;
			}
			mBuffer[j + 1] = item;
		}
	}
}
