// Stand-in for the Live2D sample framework's matrices (live2d.framework.L2DMatrix44, L2DModelMatrix): a column-major 4x4 array.
namespace live2d.framework
{
	public class L2DMatrix44
	{
		protected float[] tr = { 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f };

		public float[] getArray() { return tr; }

		public float getScaleX() { return tr[0]; }

		public float getScaleY() { return tr[5]; }

		// Scales the x, y and z rows, so a translation already set scales with them.
		public void multScale(float scaleX, float scaleY, float scaleZ)
		{
			for (int c = 0; c < 4; c++)
			{
				tr[c * 4] *= scaleX;
				tr[c * 4 + 1] *= scaleY;
				tr[c * 4 + 2] *= scaleZ;
			}
		}
	}

	public class L2DModelMatrix : L2DMatrix44
	{
		readonly float width;
		readonly float height;

		public L2DModelMatrix(float w, float h)
		{
			width = w;
			height = h;
		}

		// Scales the canvas, keeping its aspect, so that its width becomes w.
		public void setWidth(float w)
		{
			float scale = w / width;
			tr[0] = scale;
			tr[5] = scale;
		}

		// Moves the canvas so that its center lands on (x, y).
		public void setCenterPosition(float x, float y)
		{
			tr[12] = x - width * tr[0] / 2f;
			tr[13] = y - height * tr[5] / 2f;
		}
	}
}
