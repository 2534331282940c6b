// Stand-in for NGUI's NGUIText: the inline symbols of label text, and a plain text layout (no font here).
using System.Collections.Generic;
using UnityEngine;

public static class NGUIText
{
	// If text holds a symbol at index ([b], [-], [url=...], [ff8000], ...), moves index past it and returns true.
	public static bool ParseSymbol(string text, ref int index)
	{
		if (text == null || index < 0 || index + 2 >= text.Length || text[index] != '[') return false;
		int close = text.IndexOf(']', index + 1);
		if (close < 0) return false;
		string inner = text.Substring(index + 1, close - index - 1);
		bool known;
		switch (inner)
		{
			case "-":
			case "b": case "i": case "u": case "s": case "c":
			case "/b": case "/i": case "/u": case "/s": case "/c":
			case "sub": case "sup": case "/sub": case "/sup":
			case "/url":
				known = true;
				break;
			default:
				known = inner.StartsWith("url=") ||
					((inner.Length == 2 || inner.Length == 6 || inner.Length == 8) && IsHex(inner));
				break;
		}
		if (!known) return false;
		index = close + 1;
		return true;
	}

	static bool IsHex(string s)
	{
		foreach (char c in s)
			if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))) return false;
		return true;
	}

	// One printed character: its index in the source text, its line and its x span from the line start.
	internal struct Glyph
	{
		public int index;
		public int line;
		public float x0, x1;
	}

	// A character is half the font size wide, a wide (CJK) one the full size; a line is the font size high.
	internal static float Advance(char c, int size)
	{
		return c < 0x2E80 ? size * 0.5f : size;
	}

	// Lays text out in lines no wider than maxWidth, breaking at spaces (which become the line break) or inside
	// a word that does not fit (a line break is inserted). Returns the printed text.
	internal static string WrapText(string text, int size, float maxWidth, int maxLines, List<Glyph> glyphs, out Vector2 printed)
	{
		var lines = new List<List<KeyValuePair<int, float>>>();
		var cur = new List<KeyValuePair<int, float>>();
		float width = 0f;
		int lastSpace = -1;
		for (int i = 0; i < text.Length; ++i)
		{
			int next = i;
			if (ParseSymbol(text, ref next))
			{
				for (; i < next; ++i) cur.Add(new KeyValuePair<int, float>(i, 0f));
				--i;
				continue;
			}
			char c = text[i];
			if (c == '\n')
			{
				lines.Add(cur);
				cur = new List<KeyValuePair<int, float>>();
				width = 0f;
				lastSpace = -1;
				continue;
			}
			float w = Advance(c, size);
			if (width + w > maxWidth && width > 0f)
			{
				if (c == ' ')
				{
					lines.Add(cur);
					cur = new List<KeyValuePair<int, float>>();
					width = 0f;
					lastSpace = -1;
					continue;
				}
				if (lastSpace >= 0)
				{
					var tail = cur.GetRange(lastSpace + 1, cur.Count - lastSpace - 1);
					cur.RemoveRange(lastSpace, cur.Count - lastSpace);
					lines.Add(cur);
					cur = tail;
					width = 0f;
					foreach (var g in tail) width += g.Value;
				}
				else
				{
					lines.Add(cur);
					cur = new List<KeyValuePair<int, float>>();
					width = 0f;
				}
				lastSpace = -1;
			}
			if (c == ' ') lastSpace = cur.Count;
			cur.Add(new KeyValuePair<int, float>(i, w));
			width += w;
		}
		lines.Add(cur);
		if (maxLines >= 0 && lines.Count > maxLines) lines.RemoveRange(maxLines, lines.Count - maxLines);

		var sb = new System.Text.StringBuilder();
		float maxX = 0f;
		for (int l = 0; l < lines.Count; ++l)
		{
			if (l > 0) sb.Append('\n');
			float x = 0f;
			foreach (var g in lines[l])
			{
				sb.Append(text[g.Key]);
				glyphs?.Add(new Glyph { index = g.Key, line = l, x0 = x, x1 = x + g.Value });
				x += g.Value;
			}
			if (x > maxX) maxX = x;
		}
		bool empty = lines.Count == 0 || (lines.Count == 1 && lines[0].Count == 0);
		printed = new Vector2(maxX, empty ? 0f : lines.Count * size);
		return sb.ToString();
	}
}
