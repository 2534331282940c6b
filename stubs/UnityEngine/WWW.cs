// Stand-in for UnityEngine.WWW: reads file:// paths from disk and http:// URLs over HTTP, in the background.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient sHttp = new HttpClient();

		private readonly string mUrl;
		private readonly CancellationTokenSource mCancel = new CancellationTokenSource();
		private readonly Task mTask;
		private byte[] mBytes;
		private string mError;
		private AssetBundle mAssetBundle;

		public WWW(string url)
		{
			mUrl = url;
			mTask = Task.Run(Fetch);
		}

		private async Task Fetch()
		{
			try {
				Uri uri;
				if (Uri.TryCreate(mUrl, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) {
					using (HttpResponseMessage response = await sHttp.GetAsync(uri, mCancel.Token)) {
						mBytes = await response.Content.ReadAsByteArrayAsync(mCancel.Token);
						if (!response.IsSuccessStatusCode)
							mError = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				} else if (uri == null || uri.IsFile) {
					// A URL without a scheme is a local path.
					string path = uri != null ? uri.LocalPath : mUrl;
					if (Directory.Exists(path))
						mBytes = ZipDirectory(path);
					else if (File.Exists(path))
						mBytes = File.ReadAllBytes(path);
					else
						mError = "Couldn't open file " + path;
				} else {
					mError = "Unsupported URL " + mUrl;
				}
			} catch (Exception ex) {
				mError = ex.Message;
			}
		}

		// A bundle shipped as a directory reads as the zip archive of its entries, as it comes when downloaded.
		private static byte[] ZipDirectory(string path)
		{
			using (MemoryStream ms = new MemoryStream()) {
				ZipFile.CreateFromDirectory(path, ms);
				return ms.ToArray();
			}
		}

		public bool isDone { get { return mTask.IsCompleted; } }

		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>
		/// The getters below block here until the fetch ends, where Unity's WWW never waits in
		/// them.
		/// </summary>
		private void Wait()
		{
			try {
				mTask.Wait();
			} catch (AggregateException) {
			}
		}

		public string error
		{
			get { Wait(); return mError; }
		}

		public byte[] bytes
		{
			get { Wait(); return mBytes ?? new byte[0]; }
		}

		public string text
		{
			get
			{
				byte[] data = bytes;
				int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, bom, data.Length - bom);
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				Wait();
				if (mAssetBundle == null && mError == null && mBytes != null)
					mAssetBundle = AssetBundle.FromZip(mBytes, FileName());
				return mAssetBundle;
			}
		}

		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			Wait();
			// The arguments are ignored and no audio is decoded; the clip comes from
			// AudioClip.Blank with the file's name, where Unity builds the clip from the
			// downloaded data.
			return mError == null ? AudioClip.Blank(FileName()) : null;
		}

		private string FileName()
		{
			Uri uri;
			string path = Uri.TryCreate(mUrl, UriKind.Absolute, out uri) ? Uri.UnescapeDataString(uri.AbsolutePath) : mUrl;
			return Path.GetFileNameWithoutExtension(path);
		}

		public void Dispose()
		{
			mCancel.Cancel();
			mBytes = null;
		}
	}
}
