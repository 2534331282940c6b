/*
 * Exposes the clipboard as a static string property. Reads and writes go through a private nested
 * bridge to GAndroidKit's clipboard calls.
 */
using System.Runtime.CompilerServices;

namespace Uni
{
	public static class Clipboard
	{
		private class ClipboardBridge
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static void SetTextToClipboard(string setValue)
			{
				GAndroidKit.SetClipboardStr(setValue);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static string GetTextFromClipboard()
			{
				return GAndroidKit.GetClipboardStr();
			}

			internal static bool AlwaysTrue()
			{
				return true;
			}

			internal static bool AlwaysFalse()
			{
				return false;
			}
		}

		/// <summary>
		/// Each read asks GAndroidKit again, and nothing is cached here.
		/// </summary>
		public static string value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ClipboardBridge.GetTextFromClipboard();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ClipboardBridge.SetTextToClipboard(value);
			}
		}
	}
}
