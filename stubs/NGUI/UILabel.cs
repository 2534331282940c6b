// Stand-in for NGUI's UILabel: text laid out in the widget's box (plain metrics, see NGUIText), with the overflow rules.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	string mText = string.Empty;
	int mFontSize = 16;
	Overflow mOverflow = Overflow.ShrinkContent;
	Color mEffectColor = Color.black;

	bool mChanged = true;
	string mProcessedText = string.Empty;
	Vector2 mPrintedSize;
	readonly List<NGUIText.Glyph> mGlyphs = new List<NGUIText.Glyph>();
	int mLineHeight;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = string.Empty;
			if (mText == value) return;
			mText = value;
			mChanged = true;
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { if (mFontSize != value) { mFontSize = value; mChanged = true; } }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { if (mOverflow != value) { mOverflow = value; mChanged = true; } }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public string processedText
	{
		get { ProcessText(); return mProcessedText; }
	}

	public Vector2 printedSize
	{
		get { ProcessText(); return mPrintedSize; }
	}

	public override Vector2 localSize
	{
		get { ProcessText(); return base.localSize; }
	}

	protected override void OnResize()
	{
		if (mOverflow != Overflow.ResizeFreely) mChanged = true;
	}

	void ProcessText()
	{
		if (!mChanged) return;
		mChanged = false;
		int size = mFontSize;
		switch (mOverflow)
		{
			case Overflow.ResizeFreely:
				Layout(size, float.MaxValue, -1);
				mWidth = Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.x));
				mHeight = Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.y));
				break;
			case Overflow.ResizeHeight:
				Layout(size, mWidth, -1);
				mHeight = Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.y));
				break;
			case Overflow.ClampContent:
				Layout(size, mWidth, size > 0 ? mHeight / size : 0);
				break;
			default:
				// The font shrinks until the text fits the box.
				for (; ; --size)
				{
					Layout(size, mWidth, -1);
					if (size <= 1 || mPrintedSize.y <= mHeight) break;
				}
				break;
		}
	}

	void Layout(int size, float maxWidth, int maxLines)
	{
		mGlyphs.Clear();
		// The line height here is the font size itself, with no font metrics or line spacing,
		// unlike NGUI's UILabel.
		mLineHeight = size;
		mProcessedText = NGUIText.WrapText(mText, size, maxWidth, maxLines, mGlyphs, out mPrintedSize);
	}

	// The key of the [url=key]...[/url] link printed at a world position, or null.
	public string GetKeyAtPosition(Vector3 worldPos)
	{
		ProcessText();
		if (mLineHeight <= 0) return null;
		Vector3 local = transform.InverseTransformPoint(worldPos);
		float x = local.x + mWidth * 0.5f;
		float top = mHeight * 0.5f;
		int line = Mathf.FloorToInt((top - local.y) / mLineHeight);
		foreach (NGUIText.Glyph g in mGlyphs)
		{
			if (g.line != line || x < g.x0 || x >= g.x1) continue;
			int open = mText.LastIndexOf("[url=", g.index, System.StringComparison.Ordinal);
			if (open < 0) return null;
			int close = mText.IndexOf("[/url]", open, System.StringComparison.Ordinal);
			if (close >= 0 && close < g.index) return null;
			int start = open + 5;
			int end = mText.IndexOf(']', start);
			return end < 0 ? null : mText.Substring(start, end - start);
		}
		return null;
	}
}
