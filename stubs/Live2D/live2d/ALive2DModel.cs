// Stand-in for the Live2D runtime's model (live2d.ALive2DModel and its draw data): parameter values, part opacities, draw data.
using System;
using System.Collections.Generic;

namespace live2d
{
	public interface IDrawContext
	{
	}

	public interface IDrawData
	{
		int getDrawOrder(ModelContext mdc, IDrawContext cdata);
	}

	public class DrawParam
	{
		internal float baseAlpha = 1f, baseRed = 1f, baseGreen = 1f, baseBlue = 1f;

		public void setBaseColor(float a, float r, float g, float b)
		{
			baseAlpha = a;
			baseRed = r;
			baseGreen = g;
			baseBlue = b;
		}
	}

	public class ModelContext
	{
		internal readonly List<DrawData> drawDataList = new List<DrawData>();

		public IDrawContext getDrawContext(int drawDataIndex)
		{
			return drawDataIndex >= 0 && drawDataIndex < drawDataList.Count ? drawDataList[drawDataIndex].context : null;
		}
	}

	internal class DrawContext : IDrawContext
	{
	}

	internal class DrawData : IDrawData
	{
		internal string id;
		internal int order;
		internal float[] points;
		internal readonly DrawContext context = new DrawContext();

		public int getDrawOrder(ModelContext mdc, IDrawContext cdata)
		{
			return order;
		}
	}

	public abstract class ALive2DModel
	{
		internal class Param
		{
			internal float value, min = float.NegativeInfinity, max = float.PositiveInfinity;
		}

		internal float canvasWidth, canvasHeight;
		internal readonly Dictionary<string, Param> paramDic = new Dictionary<string, Param>();
		internal readonly Dictionary<string, float> defaultParams = new Dictionary<string, float>();
		internal Dictionary<string, float> savedParams = new Dictionary<string, float>();
		internal readonly Dictionary<string, float> partsOpacity = new Dictionary<string, float>();
		internal readonly ModelContext modelContext = new ModelContext();
		internal readonly DrawParam drawParam = new DrawParam();

		// An id the model does not declare gets a new parameter with no limits, as the runtime does.
		Param GetParam(string paramID)
		{
			Param p;
			if (!paramDic.TryGetValue(paramID, out p))
			{
				p = new Param();
				paramDic.Add(paramID, p);
			}
			return p;
		}

		public float getParamFloat(string paramID)
		{
			return GetParam(paramID).value;
		}

		public void setParamFloat(string paramID, float value)
		{
			Param p = GetParam(paramID);
			p.value = Math.Max(p.min, Math.Min(p.max, value));
		}

		// Moves the value toward value by weight (0..1), as motions blend in and out.
		internal void setParamFloat(string paramID, float value, float weight)
		{
			float cur = getParamFloat(paramID);
			setParamFloat(paramID, cur + (value - cur) * weight);
		}

		public void addToParamFloat(string paramID, float value)
		{
			setParamFloat(paramID, getParamFloat(paramID) + value);
		}

		internal void multParamFloat(string paramID, float mult, float weight)
		{
			setParamFloat(paramID, getParamFloat(paramID) * (1f + (mult - 1f) * weight));
		}

		internal float getPartsOpacity(string partsID)
		{
			float v;
			return partsOpacity.TryGetValue(partsID, out v) ? v : 1f;
		}

		internal void setPartsOpacity(string partsID, float opacity)
		{
			partsOpacity[partsID] = opacity;
		}

		public void init()
		{
			foreach (KeyValuePair<string, float> d in defaultParams)
				setParamFloat(d.Key, d.Value);
			saveParam();
		}

		public void saveParam()
		{
			savedParams = new Dictionary<string, float>();
			foreach (KeyValuePair<string, Param> p in paramDic)
				savedParams.Add(p.Key, p.Value.value);
		}

		public void loadParam()
		{
			foreach (KeyValuePair<string, float> p in savedParams)
				setParamFloat(p.Key, p.Value);
		}

		// The runtime would deform the meshes here; the stand-in has no meshes, so its points stay as loaded.
		public void update()
		{
		}

		public abstract void draw();

		public float getCanvasWidth() { return canvasWidth; }

		public float getCanvasHeight() { return canvasHeight; }

		public int getDrawDataIndex(string drawDataID)
		{
			List<DrawData> list = modelContext.drawDataList;
			for (int i = 0; i < list.Count; i++)
				if (list[i].id == drawDataID) return i;
			return -1;
		}

		public IDrawData getDrawData(int drawIndex)
		{
			List<DrawData> list = modelContext.drawDataList;
			return drawIndex >= 0 && drawIndex < list.Count ? list[drawIndex] : null;
		}

		public float[] getTransformedPoints(int drawIndex)
		{
			DrawData d = (DrawData)getDrawData(drawIndex);
			return d == null || d.points == null ? null : (float[])d.points.Clone();
		}

		public ModelContext getModelContext() { return modelContext; }

		public DrawParam getDrawParam() { return drawParam; }
	}
}
