// Stand-in for the Live2D runtime's keyframe motion (live2d.Live2DMotion): reads the .mtn text and plays its parameter curves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace live2d
{
	public class Live2DMotion : AMotion
	{
		readonly List<KeyValuePair<string, float[]>> curves = new List<KeyValuePair<string, float[]>>();
		float fps = 30f;
		int maxFrames;
		bool loop;

		/// <summary>
		/// The .mtn text: '#' comments, "$fps=", "$fadein=", "$fadeout=" settings (ms), and one line per
		/// curve "ID=v0,v1,..." with one value per frame. "VISIBLE:PARTS" curves set the part's visibility
		/// parameter; "LAYOUT:" lines move the model's layout, which has no place here.
		/// </summary>
		public static Live2DMotion loadMotion(byte[] buf)
		{
			Live2DMotion m = new Live2DMotion();
			int bom = buf.Length >= 3 && buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF ? 3 : 0;
			string text = Encoding.UTF8.GetString(buf, bom, buf.Length - bom);
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#') continue;
				int eq = line.IndexOf('=');
				if (eq <= 0) continue;
				string key = line.Substring(0, eq).Trim();
				string value = line.Substring(eq + 1).Trim();
				if (key[0] == '$')
				{
					if (key == "$fps") m.fps = float.Parse(value, CultureInfo.InvariantCulture);
					else if (key == "$fadein") m.fadeInMSec = (int)float.Parse(value, CultureInfo.InvariantCulture);
					else if (key == "$fadeout") m.fadeOutMSec = (int)float.Parse(value, CultureInfo.InvariantCulture);
					continue;
				}
				if (key.StartsWith("LAYOUT:", StringComparison.Ordinal)) continue;
				string[] parts = value.Split(',');
				float[] frames = new float[parts.Length];
				for (int i = 0; i < parts.Length; i++)
					frames[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
				m.curves.Add(new KeyValuePair<string, float[]>(key, frames));
				m.maxFrames = Math.Max(m.maxFrames, frames.Length);
			}
			return m;
		}

		public void setLoop(bool loop)
		{
			this.loop = loop;
		}

		internal int LengthMSec { get { return (int)(maxFrames * 1000f / fps); } }

		public override int getDurationMSec()
		{
			return loop ? -1 : LengthMSec;
		}

		internal override void updateParamExe(ALive2DModel model, long timeMSec, float weight)
		{
			int length = LengthMSec;
			if (timeMSec < 0L) timeMSec = 0L;
			if (loop && length > 0) timeMSec %= length;
			float frame = timeMSec * fps / 1000f;
			int index = (int)frame;
			float frac = frame - index;
			foreach (KeyValuePair<string, float[]> curve in curves)
			{
				float[] v = curve.Value;
				float value = index + 1 < v.Length ? v[index] + (v[index + 1] - v[index]) * frac : v[v.Length - 1];
				if (curve.Key.StartsWith("VISIBLE:", StringComparison.Ordinal))
					model.setParamFloat(curve.Key, value);
				else
					model.setParamFloat(curve.Key, value, weight);
			}
		}
	}
}
