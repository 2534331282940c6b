// Stand-in for NGUI's UISprite: a widget that shows a named sprite of an atlas.
public class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas ?? UIAtlas.Blank; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public UISpriteData GetAtlasSprite()
	{
		return atlas.GetSprite(mSpriteName);
	}
}
