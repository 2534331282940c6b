// Stand-in for UnityEngine.AssetBundle: a bundle is a zip archive (or, as shipped, a directory) of one file per asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		// Entry path inside the bundle -> its bytes.
		private readonly SortedDictionary<string, byte[]> mEntries = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
		private readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		private bool mUnloaded;

		// Null when the bytes are not a bundle, as the engine gives for a broken download.
		internal static AssetBundle FromZip(byte[] data, string name)
		{
			AssetBundle bundle = new AssetBundle();
			bundle.name = name;
			try {
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read)) {
					foreach (ZipArchiveEntry entry in zip.Entries) {
						if (entry.FullName.EndsWith("/"))
							continue;
						using (Stream s = entry.Open())
						using (MemoryStream ms = new MemoryStream()) {
							s.CopyTo(ms);
							bundle.mEntries[entry.FullName.Replace('\\', '/')] = ms.ToArray();
						}
					}
				}
			} catch (InvalidDataException) {
				Debug.LogError("The AssetBundle '" + name + "' can't be loaded: its data is not a bundle.");
				return null;
			}
			return bundle;
		}

		// By asset name (the entry's file name without extension) or by entry path, ignoring case.
		public Object LoadAsset(string name)
		{
			if (mUnloaded)
				return null;
			Object loaded;
			if (mLoaded.TryGetValue(name, out loaded) && loaded != null)
				return loaded;
			foreach (KeyValuePair<string, byte[]> entry in mEntries) {
				string assetName = Path.GetFileNameWithoutExtension(entry.Key);
				if (string.Equals(assetName, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(entry.Key, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(entry.Key.Substring(0, entry.Key.Length - Path.GetExtension(entry.Key).Length), name, StringComparison.OrdinalIgnoreCase)) {
					loaded = CreateAsset(assetName, Path.GetExtension(entry.Key), entry.Value);
					mLoaded[name] = loaded;
					return loaded;
				}
			}
			return null;
		}

		// Unload(true) also destroys the assets already loaded from the bundle.
		public void Unload(bool unloadAllLoadedObjects)
		{
			mUnloaded = true;
			if (unloadAllLoadedObjects) {
				foreach (Object o in mLoaded.Values)
					if (o != null)
						DestroyImmediate(o);
			}
			mLoaded.Clear();
			mEntries.Clear();
		}

		// The asset an entry stands for, by its extension; an empty prefab is a blank placeholder object,
		// another is built from its description (Prefab).
		internal static Object CreateAsset(string name, string extension, byte[] data)
		{
			Object asset;
			switch (extension.ToLowerInvariant()) {
			case ".prefab":
				return data.Length == 0 ? GameObject.NewPlaceholder(name) : Prefab.Build(name, data);
			case ".bytes":
			case ".txt":
			case ".json":
			case ".xml":
			case ".csv":
			case ".html":
			case ".htm":
			case ".yaml":
			case ".fnt":
				asset = new TextAsset(data);
				break;
			case ".wav":
			case ".mp3":
			case ".ogg":
			case ".aif":
			case ".aiff":
				return AudioClip.Blank(name);
			case ".anim":
				asset = new AnimationClip();
				break;
			case ".controller":
				asset = new RuntimeAnimatorController();
				break;
			case ".overridecontroller":
				asset = new AnimatorOverrideController();
				break;
			case ".mat":
				asset = new Material((Material)null);
				break;
			default:
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(data);
				asset = tex;
				break;
			}
			asset.name = name;
			return asset;
		}
	}
}
