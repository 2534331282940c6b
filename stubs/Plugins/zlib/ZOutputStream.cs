// Stand-in for zlib's ZOutputStream: zlib (RFC 1950) data through System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
	/// <summary>
	/// Built with a level, it deflates what is written to it into the inner stream; built without
	/// one, it inflates the compressed bytes written to it into the inner stream.
	/// </summary>
	public class ZOutputStream : Stream
	{
		private readonly Stream out_Renamed;
		// Deflating: the compressor over the inner stream.
		private ZLibStream deflater;
		// Inflating: the compressed bytes, inflated into the inner stream by finish().
		private MemoryStream compressed;
		private bool finished;

		public ZOutputStream(Stream out_Renamed)
		{
			this.out_Renamed = out_Renamed;
			compressed = new MemoryStream();
		}

		public ZOutputStream(Stream out_Renamed, int level)
		{
			this.out_Renamed = out_Renamed;
			deflater = new ZLibStream(out_Renamed, ToCompressionLevel(level), true);
		}

		private static CompressionLevel ToCompressionLevel(int level)
		{
			if (level == 0)
			{
				return CompressionLevel.NoCompression;
			}
			return level >= 9 ? CompressionLevel.SmallestSize : CompressionLevel.Optimal;
		}

		public override void Write(byte[] b1, int off, int len)
		{
			if (finished)
			{
				throw new ObjectDisposedException(nameof(ZOutputStream));
			}
			if (deflater != null)
			{
				deflater.Write(b1, off, len);
			}
			else
			{
				compressed.Write(b1, off, len);
			}
		}

		/// <summary>
		/// Writes everything that is left into the inner stream; bad compressed data throws.
		/// </summary>
		public virtual void finish()
		{
			if (finished)
			{
				return;
			}
			finished = true;
			if (deflater != null)
			{
				deflater.Dispose();
			}
			else
			{
				compressed.Position = 0;
				using (ZLibStream inflater = new ZLibStream(compressed, CompressionMode.Decompress))
				{
					inflater.CopyTo(out_Renamed);
				}
			}
			out_Renamed.Flush();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				finish();
			}
			base.Dispose(disposing);
		}

		public override void Flush()
		{
			if (deflater != null && !finished)
			{
				deflater.Flush();
			}
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return !finished; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
	}
}
