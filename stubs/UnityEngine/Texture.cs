// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture: sizes, raw data and pixels, no GPU.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	// The engine's numbering, since the code casts a stored byte to it.
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		PVRTC_RGB2 = 30,
		PVRTC_RGBA2 = 31,
		PVRTC_RGB4 = 32,
		PVRTC_RGBA4 = 33,
		ETC_RGB4 = 34,
		ETC2_RGB = 45,
		ETC2_RGBA8 = 47
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class RenderTexture : Texture
	{
	}

	public sealed class Texture2D : Texture
	{
		private readonly TextureFormat mFormat;
		private byte[] mRawData;
		private Color[] mPixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// mipChain is ignored and no mip levels exist, so LoadRawTextureData asks only for the top
		/// level's bytes, where Unity with a mip chain expects data for every level.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			mFormat = textureFormat;
		}

		// Bytes of the top mip level for the formats whose size is known; -1 otherwise.
		private int RawSize()
		{
			int w = width, h = height, blocks = ((w + 3) / 4) * ((h + 3) / 4);
			switch (mFormat) {
			case TextureFormat.Alpha8: return w * h;
			case TextureFormat.ARGB4444:
			case TextureFormat.RGB565:
			case TextureFormat.RGBA4444: return w * h * 2;
			case TextureFormat.RGB24: return w * h * 3;
			case TextureFormat.RGBA32:
			case TextureFormat.ARGB32:
			case TextureFormat.BGRA32: return w * h * 4;
			case TextureFormat.DXT1:
			case TextureFormat.ETC_RGB4:
			case TextureFormat.ETC2_RGB: return blocks * 8;
			case TextureFormat.DXT5:
			case TextureFormat.ETC2_RGBA8: return blocks * 16;
			case TextureFormat.PVRTC_RGB4:
			case TextureFormat.PVRTC_RGBA4: return Math.Max(w, 8) * Math.Max(h, 8) / 2;
			case TextureFormat.PVRTC_RGB2:
			case TextureFormat.PVRTC_RGBA2: return Math.Max(w, 16) * Math.Max(h, 8) / 4;
			default: return -1;
			}
		}

		public void LoadRawTextureData(byte[] data)
		{
			int size = RawSize();
			if (size > 0 && data.Length < size)
				throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
			mRawData = data;
		}

		// Uploads to the GPU in the engine; there is none here.
		public void Apply() { }

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
				return;
			if (mPixels == null)
				mPixels = new Color[width * height];
			mPixels[y * width + x] = color;
		}

		// Reads the size from a PNG or JPEG header; other data leaves the texture as it is.
		internal bool LoadImage(byte[] data)
		{
			if (data == null)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G') {
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				// Only the size in the header is taken, and the image is not decoded as Unity
				// does. Earlier pixels are dropped, so EncodeToPNG afterwards gives a fully
				// transparent image of the new size.
				mPixels = null;
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8) {
				// Walk the JPEG segments to the first start-of-frame marker.
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF) {
					byte marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						height = BigEndian(data, i + 5, 2);
						width = BigEndian(data, i + 7, 2);
						mPixels = null;
						return true;
					}
					i += 2 + BigEndian(data, i + 2, 2);
				}
			}
			return false;
		}

		private static int BigEndian(byte[] data, int offset, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++)
				v = (v << 8) | data[offset + i];
			return v;
		}

		// An 8-bit RGBA PNG of the pixels set with SetPixel (transparent where none was set).
		public byte[] EncodeToPNG()
		{
			int w = width, h = height;
			byte[] raw = new byte[h * (w * 4 + 1)];
			for (int y = 0; y < h; y++) {
				// PNG rows run top-down; texture rows bottom-up.
				int row = (h - 1 - y) * (w * 4 + 1) + 1;
				for (int x = 0; x < w; x++) {
					// Only SetPixel data reaches the PNG; bytes given to LoadRawTextureData are
					// never read here, unlike Unity, which encodes the texture's actual contents.
					Color32 c = mPixels != null ? (Color32)mPixels[y * w + x] : new Color32(0, 0, 0, 0);
					raw[row + x * 4] = c.r;
					raw[row + x * 4 + 1] = c.g;
					raw[row + x * 4 + 2] = c.b;
					raw[row + x * 4 + 3] = c.a;
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)w);
			WriteBigEndian(header, 4, (uint)h);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
				zs.Write(raw, 0, raw.Length);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteBigEndian(byte[] buf, int offset, uint v)
		{
			buf[offset] = (byte)(v >> 24);
			buf[offset + 1] = (byte)(v >> 16);
			buf[offset + 2] = (byte)(v >> 8);
			buf[offset + 3] = (byte)v;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] buf = new byte[12 + data.Length];
			WriteBigEndian(buf, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
				buf[4 + i] = (byte)type[i];
			Array.Copy(data, 0, buf, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= buf[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			WriteBigEndian(buf, 8 + data.Length, ~crc);
			s.Write(buf, 0, buf.Length);
		}
	}
}
