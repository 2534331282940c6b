// Stand-in for UnityEngine.Resources: assets read from Assets/Resources, one file per asset, as in a bundle.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		// path is relative to Assets/Resources, without extension. An asset with no file is a prefab the
		// game instantiates, so it comes back as a blank placeholder object.
		public static Object Load(string path)
		{
			Object loaded;
			if (sLoaded.TryGetValue(path, out loaded) && loaded != null)
				return loaded;
			string name = Path.GetFileName(path);
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = null;
			if (Directory.Exists(dir)) {
				string[] files = Directory.GetFiles(dir, name + ".*");
				System.Array.Sort(files, System.StringComparer.Ordinal);
				foreach (string f in files) {
					if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == name) {
						file = f;
						break;
					}
				}
			}
			loaded = file != null ? AssetBundle.CreateAsset(name, Path.GetExtension(file), File.ReadAllBytes(file)) : GameObject.NewPlaceholder(name);
			sLoaded[path] = loaded;
			return loaded;
		}

		// Nothing is held outside the managed heap, so this is done at once.
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
