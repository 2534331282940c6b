// Stand-in for the Live2D sample framework's physics (live2d.framework.L2DPhysics): hair pendulums driven by parameters.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace live2d.framework
{
	public class L2DPhysics
	{
		class Link
		{
			internal string id;
			internal string ptype;
			internal float scale;
			internal float weight;
		}

		class Hair
		{
			internal float length = 1f, regist = 0.5f, mass = 1f;
			internal readonly List<Link> src = new List<Link>();
			internal readonly List<Link> targets = new List<Link>();
			// The pendulum: pivot x and its speed, swing angle (radians) and angular speed.
			internal float pivotX, pivotSpeed, angle, angleSpeed;
			internal bool started;
		}

		const float Gravity = 9.8f;
		readonly List<Hair> hairs = new List<Hair>();
		long lastTime = -1L;

		/// <summary>
		/// {"physics_hair":[{"setup":{"length","regist","mass"}, "src":[{"id","ptype":"x"|"y"|"angle","scale","weight"}],
		/// "targets":[{"id","ptype":"angle"|"angle_v","scale","weight"}]}]}: the sources move the pendulum's pivot (x) or
		/// its rest direction (angle, degrees); the targets read its angle (degrees) or angular speed.
		/// </summary>
		public static L2DPhysics load(char[] buf)
		{
			L2DPhysics physics = new L2DPhysics();
			using (JsonDocument doc = JsonDocument.Parse(new string(buf).TrimStart('\uFEFF')))
			{
				foreach (JsonElement h in doc.RootElement.GetProperty("physics_hair").EnumerateArray())
				{
					Hair hair = new Hair();
					JsonElement v;
					if (h.TryGetProperty("setup", out v))
					{
						JsonElement s;
						if (v.TryGetProperty("length", out s)) hair.length = Math.Max(0.001f, s.GetSingle());
						if (v.TryGetProperty("regist", out s)) hair.regist = s.GetSingle();
						if (v.TryGetProperty("mass", out s)) hair.mass = Math.Max(0.001f, s.GetSingle());
					}
					ReadLinks(h, "src", hair.src);
					ReadLinks(h, "targets", hair.targets);
					physics.hairs.Add(hair);
				}
			}
			return physics;
		}

		static void ReadLinks(JsonElement hair, string name, List<Link> list)
		{
			JsonElement arr;
			if (!hair.TryGetProperty(name, out arr)) return;
			foreach (JsonElement e in arr.EnumerateArray())
			{
				Link l = new Link();
				JsonElement v;
				l.id = e.GetProperty("id").GetString();
				l.ptype = e.TryGetProperty("ptype", out v) ? v.GetString() : "angle";
				l.scale = e.TryGetProperty("scale", out v) ? v.GetSingle() : 1f;
				l.weight = e.TryGetProperty("weight", out v) ? v.GetSingle() : 1f;
				list.Add(l);
			}
		}

		public void updateParam(ALive2DModel model)
		{
			long now = UtSystem.getUserTimeMSec();
			float dt = lastTime < 0L ? 0f : Math.Min(0.1f, Math.Max(0L, now - lastTime) / 1000f);
			lastTime = now;
			foreach (Hair h in hairs)
			{
				float x = 0f, rest = 0f;
				foreach (Link s in h.src)
				{
					float value = model.getParamFloat(s.id) * s.scale * s.weight;
					if (s.ptype == "x") x += value;
					else if (s.ptype == "angle") rest += value * (float)Math.PI / 180f;
				}
				if (!h.started || dt <= 0f)
				{
					// The first frame only takes the pivot; the pendulum hangs at rest.
					if (!h.started) h.angle = rest;
					h.started = true;
					h.pivotX = x;
				}
				else
				{
					float speed = (x - h.pivotX) / dt;
					float accel = (speed - h.pivotSpeed) / dt;
					h.pivotX = x;
					h.pivotSpeed = speed;
					float angleAccel = (-Gravity * (float)Math.Sin(h.angle - rest) - accel * (float)Math.Cos(h.angle)) / h.length
						- h.regist / h.mass * h.angleSpeed;
					h.angleSpeed += angleAccel * dt;
					h.angle += h.angleSpeed * dt;
					// The hair swings at most a quarter turn from its rest direction.
					float limit = (float)Math.PI / 2f;
					if (Math.Abs(h.angle - rest) > limit)
					{
						h.angle = rest + Math.Sign(h.angle - rest) * limit;
						h.angleSpeed = 0f;
					}
				}
				foreach (Link t in h.targets)
				{
					float value = (t.ptype == "angle_v" ? h.angleSpeed : h.angle - rest) * 180f / (float)Math.PI * t.scale;
					model.setParamFloat(t.id, value, Math.Min(1f, t.weight));
				}
			}
		}
	}
}
