// Stand-in for NGUI's UIAtlas and UISpriteData: the named sprites of an atlas and their sizes.
using System.Collections.Generic;

public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAtlas
{
	// The art is not here: a sprite's size is known only once it is set.
	List<UISpriteData> spriteList = new List<UISpriteData>();

	// Without art, the atlas that sprites draw from when none is set holds every name they ask for, with no size.
	internal static readonly UIAtlas Blank = new UIAtlas { mTakesAnyName = true };

	bool mTakesAnyName;

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in spriteList)
			if (sd.name == name) return sd;
		if (!mTakesAnyName) return null;
		UISpriteData added = new UISpriteData { name = name };
		spriteList.Add(added);
		return added;
	}
}
