// Stand-in for UnityEngine.TextAsset: the raw bytes of a text or binary asset.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] mBytes;

		public TextAsset() { mBytes = new byte[0]; }

		internal TextAsset(byte[] bytes) { mBytes = bytes ?? new byte[0]; }

		public byte[] bytes { get { return mBytes; } }

		public string text
		{
			get
			{
				int bom = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(mBytes, bom, mBytes.Length - bom);
			}
		}
	}
}
