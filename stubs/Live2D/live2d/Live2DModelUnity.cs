// Stand-in for the Live2D runtime's Unity model (live2d.Live2DModelUnity): reads a plain JSON model description, draws nothing.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace live2d
{
	/// <summary>
	/// The model file read here is a JSON description in place of the runtime's binary .moc:
	/// {"canvas":[w,h], "params":[{"id","min","max","default"}], "draw":[{"id","order","points":[x0,y0,...]}]}.
	/// Points are in canvas coordinates; order defaults to 500.
	/// </summary>
	public class Live2DModelUnity : ALive2DModel
	{
		readonly Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();
		Matrix4x4 matrix = Matrix4x4.identity;

		public static Live2DModelUnity loadModel(byte[] buf)
		{
			Live2DModelUnity model = new Live2DModelUnity();
			int bom = buf.Length >= 3 && buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF ? 3 : 0;
			using (JsonDocument doc = JsonDocument.Parse(new ReadOnlyMemory<byte>(buf, bom, buf.Length - bom)))
			{
				JsonElement root = doc.RootElement;
				JsonElement canvas = root.GetProperty("canvas");
				model.canvasWidth = canvas[0].GetSingle();
				model.canvasHeight = canvas[1].GetSingle();
				JsonElement list;
				if (root.TryGetProperty("params", out list))
				{
					foreach (JsonElement p in list.EnumerateArray())
					{
						string id = p.GetProperty("id").GetString();
						Param param = new Param();
						JsonElement v;
						if (p.TryGetProperty("min", out v)) param.min = v.GetSingle();
						if (p.TryGetProperty("max", out v)) param.max = v.GetSingle();
						model.paramDic[id] = param;
						model.defaultParams[id] = p.TryGetProperty("default", out v) ? v.GetSingle() : 0f;
					}
				}
				if (root.TryGetProperty("draw", out list))
				{
					foreach (JsonElement d in list.EnumerateArray())
					{
						DrawData data = new DrawData();
						data.id = d.GetProperty("id").GetString();
						JsonElement v;
						data.order = d.TryGetProperty("order", out v) ? v.GetInt32() : 500;
						if (d.TryGetProperty("points", out v))
						{
							data.points = new float[v.GetArrayLength()];
							for (int i = 0; i < data.points.Length; i++) data.points[i] = v[i].GetSingle();
						}
						model.modelContext.drawDataList.Add(data);
					}
				}
			}
			return model;
		}

		public void setTexture(int textureNo, Texture2D texture)
		{
			textures[textureNo] = texture;
		}

		public void setMatrix(Matrix4x4 matrix)
		{
			this.matrix = matrix;
		}

		// There is no screen: drawing is a no-op.
		public override void draw()
		{
		}

		public void releaseModel()
		{
			textures.Clear();
			paramDic.Clear();
			savedParams.Clear();
			modelContext.drawDataList.Clear();
		}
	}
}
