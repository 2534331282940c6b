// Stand-in for the Live2D sample framework's expression (live2d.framework.L2DExpressionMotion): reads the .exp.json and holds its offsets.
using System.Collections.Generic;
using System.Text.Json;

namespace live2d.framework
{
	public class L2DExpressionMotion : AMotion
	{
		class ExpParam
		{
			internal string id;
			internal string calc;
			internal float value;
		}

		readonly List<ExpParam> paramList = new List<ExpParam>();

		/// <summary>
		/// {"fade_in":ms, "fade_out":ms, "params":[{"id", "val", "def", "calc":"add"|"mult"|"set"}]}: "add"
		/// (the default) adds val - def, "mult" multiplies by val / def, "set" sets val.
		/// </summary>
		public static L2DExpressionMotion loadJson(byte[] buf)
		{
			L2DExpressionMotion exp = new L2DExpressionMotion();
			int bom = buf.Length >= 3 && buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF ? 3 : 0;
			using (JsonDocument doc = JsonDocument.Parse(new System.ReadOnlyMemory<byte>(buf, bom, buf.Length - bom)))
			{
				JsonElement root = doc.RootElement;
				JsonElement v;
				if (root.TryGetProperty("fade_in", out v)) exp.fadeInMSec = v.GetInt32();
				if (root.TryGetProperty("fade_out", out v)) exp.fadeOutMSec = v.GetInt32();
				if (!root.TryGetProperty("params", out v)) return exp;
				foreach (JsonElement p in v.EnumerateArray())
				{
					ExpParam ep = new ExpParam();
					JsonElement e;
					ep.id = p.GetProperty("id").GetString();
					ep.calc = p.TryGetProperty("calc", out e) ? e.GetString() : "add";
					float val = p.GetProperty("val").GetSingle();
					if (ep.calc == "mult")
					{
						float def = p.TryGetProperty("def", out e) ? e.GetSingle() : 1f;
						ep.value = def == 0f ? val : val / def;
					}
					else if (ep.calc == "set")
					{
						ep.value = val;
					}
					else
					{
						ep.calc = "add";
						ep.value = val - (p.TryGetProperty("def", out e) ? e.GetSingle() : 0f);
					}
					exp.paramList.Add(ep);
				}
			}
			return exp;
		}

		internal override void updateParamExe(ALive2DModel model, long timeMSec, float weight)
		{
			foreach (ExpParam p in paramList)
			{
				if (p.calc == "add") model.addToParamFloat(p.id, p.value * weight);
				else if (p.calc == "mult") model.multParamFloat(p.id, p.value, weight);
				else model.setParamFloat(p.id, p.value, weight);
			}
		}
	}
}
