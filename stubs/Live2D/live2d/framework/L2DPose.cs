// Stand-in for the Live2D sample framework's pose (live2d.framework.L2DPose): one visible part per group, cross-faded.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace live2d.framework
{
	public class L2DPose
	{
		class PartsGroup
		{
			internal readonly List<string> ids = new List<string>();
			internal readonly List<string[]> links = new List<string[]>();
		}

		readonly List<PartsGroup> groups = new List<PartsGroup>();
		int fadeInMSec = 500;
		long lastTime = -1L;

		/// <summary>
		/// {"fade_in":ms, "parts_visible":[{"group":[{"id", "link":[ids]}]}]}. A part is shown when its
		/// "VISIBLE:id" parameter (set by motions) is 1; its links follow its opacity.
		/// </summary>
		public static L2DPose load(byte[] buf)
		{
			L2DPose pose = new L2DPose();
			int bom = buf.Length >= 3 && buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF ? 3 : 0;
			using (JsonDocument doc = JsonDocument.Parse(new ReadOnlyMemory<byte>(buf, bom, buf.Length - bom)))
			{
				JsonElement root = doc.RootElement;
				JsonElement v;
				if (root.TryGetProperty("fade_in", out v)) pose.fadeInMSec = v.GetInt32();
				foreach (JsonElement g in root.GetProperty("parts_visible").EnumerateArray())
				{
					PartsGroup group = new PartsGroup();
					foreach (JsonElement part in g.GetProperty("group").EnumerateArray())
					{
						group.ids.Add(part.GetProperty("id").GetString());
						List<string> link = new List<string>();
						if (part.TryGetProperty("link", out v))
							foreach (JsonElement l in v.EnumerateArray()) link.Add(l.GetString());
						group.links.Add(link.ToArray());
					}
					pose.groups.Add(group);
				}
			}
			return pose;
		}

		public void updateParam(ALive2DModel model)
		{
			long now = UtSystem.getUserTimeMSec();
			bool first = lastTime < 0L;
			float step = first ? 1f : fadeInMSec <= 0 ? 1f : Math.Max(0L, now - lastTime) / (float)fadeInMSec;
			lastTime = now;
			foreach (PartsGroup g in groups)
			{
				int visible = 0;
				for (int i = 0; i < g.ids.Count; i++)
				{
					if (model.getParamFloat("VISIBLE:" + g.ids[i]) >= 0.5f)
					{
						visible = i;
						break;
					}
				}
				if (first)
				{
					for (int i = 0; i < g.ids.Count; i++)
						model.setParamFloat("VISIBLE:" + g.ids[i], i == visible ? 1f : 0f);
				}
				float shown = Math.Min(1f, model.getPartsOpacity(g.ids[visible]) + step);
				if (first) shown = 1f;
				for (int i = 0; i < g.ids.Count; i++)
				{
					// This stub only caps a hidden part at 1 minus the shown part's opacity; the
					// Live2D framework derives it from a curve that keeps the back part mostly
					// opaque until the front one is well faded in.
					float opacity = i == visible ? shown : Math.Min(first ? 0f : model.getPartsOpacity(g.ids[i]), 1f - shown);
					model.setPartsOpacity(g.ids[i], opacity);
					foreach (string link in g.links[i])
						model.setPartsOpacity(link, opacity);
				}
			}
		}
	}
}
