// Stand-in for DOTween's static entry point (DG.Tweening.DOTween): creates generic tweens and kills tweens by target.
using System;
using System.Text;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public class DOTween
	{
		internal static TweenerCore<T, T, TOptions> Create<T, TOptions>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<TweenerCore<T, T, TOptions>, float, T> evaluate) where TOptions : struct
		{
			TweenerCore<T, T, TOptions> t = new TweenerCore<T, T, TOptions>();
			t.getter = getter;
			t.setter = setter;
			t.endValue = endValue;
			t.duration = duration;
			t.evaluate = evaluate;
			t.toStart = v => v;
			TweenManager.Add(t);
			return t;
		}

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return To(() => startValue, setter, endValue, duration);
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Create<float, FloatOptions>(getter, setter, endValue, duration, (t, f) => t.startValue + (t.endValue - t.startValue) * f);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return Create<Vector2, VectorOptions>(getter, setter, endValue, duration, (t, f) => t.startValue + (t.endValue - t.startValue) * f);
		}

		public static TweenerCore<string, string, StringOptions> To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
		{
			return Create<string, StringOptions>(getter, setter, endValue, duration, StringAt);
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			return TweenManager.KillByTarget(targetOrId, complete);
		}

		static readonly System.Random scrambleRandom = new System.Random();
		const string AllChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		// The end text appears from its start; the rest shows the start text, or random characters when scrambling.
		static string StringAt(TweenerCore<string, string, StringOptions> t, float f)
		{
			string end = t.endValue ?? string.Empty;
			string start = t.startValue ?? string.Empty;
			int visible = VisibleLength(end, t.plugOptions.richTextEnabled);
			int shown = (int)Math.Round(visible * f);
			StringBuilder sb = new StringBuilder();
			int count = 0;
			for (int i = 0; i < end.Length; i++)
			{
				int tagEnd = t.plugOptions.richTextEnabled ? TagEnd(end, i) : -1;
				if (tagEnd >= 0)
				{
					// Tags come whole; the closing ones after the last character once all is shown.
					if (count == shown && shown < visible) break;
					sb.Append(end, i, tagEnd - i + 1);
					i = tagEnd;
					continue;
				}
				if (count == shown) break;
				sb.Append(end[i]);
				count++;
			}
			if (t.plugOptions.scrambleMode != ScrambleMode.None)
			{
				// Every scramble mode here draws from the custom characters when they are set, and
				// otherwise from letters and digits; DOTween limits the Uppercase, Lowercase and
				// Numerals modes to their own characters.
				char[] chars = t.plugOptions.scrambledChars ?? AllChars.ToCharArray();
				for (int i = shown; i < visible; i++)
					sb.Append(chars[scrambleRandom.Next(chars.Length)]);
			}
			else if (shown < start.Length)
			{
				sb.Append(start, shown, start.Length - shown);
			}
			return sb.ToString();
		}

		static int VisibleLength(string s, bool richText)
		{
			int n = 0;
			for (int i = 0; i < s.Length; i++)
			{
				int tagEnd = richText ? TagEnd(s, i) : -1;
				if (tagEnd >= 0) i = tagEnd;
				else n++;
			}
			return n;
		}

		// Index of the '>' that closes a rich-text tag starting at i, or -1.
		static int TagEnd(string s, int i)
		{
			return s[i] == '<' ? s.IndexOf('>', i + 1) : -1;
		}
	}
}
