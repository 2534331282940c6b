using UnityEngine;

public class NGUITranslateUtil : MonoBehaviour {
	void Start() {
		// Covers only labels active in the scene when this component starts; labels on screens
		// loaded later are translated through NGUIUtil.AutoTranslate.
		TranslateLabel(FindObjectsOfType(typeof(UILabel)) as UILabel[]);
	}

	public static void TranslateLabel(UILabel[] labels) {
		if (null == labels) return;
		foreach (var lb in labels) {
			lb.text = Translate(lb.text);
		}
	}

	/// <summary>
	/// Translates a text marked as @{id}@ into the UI string with that id.
	/// </summary>
	/// <returns>The translated text, or the input when it is not marked.</returns>
	/// <param name="needTranslate">Need translate.</param>
	public static string Translate(string needTranslate) {
		if (needTranslate == string.Empty)
			return needTranslate;

		// Strings shorter than three characters cannot hold "@", an id and "@", so "@@" stays as
		// it is.
		if (needTranslate.Length < 3)
			return needTranslate;

		// 如果是标记出来的
		if (needTranslate[0] == '@' &&
		    needTranslate[needTranslate.Length - 1] == '@') {
			string needTranslateString = needTranslate.Substring(1, needTranslate.Length - 2);

			uint id = 0;
			// A marked text whose inner part is not an unsigned number, such as "@abc@", is kept
			// unchanged.
			if (!uint.TryParse(needTranslateString, out id))
				return needTranslate;

			return GFunction.GetUIStr ((int)id);
		}

		return needTranslate;
	}
}
