// Stand-in for NGUI's UITexture, with this client's mWhatINeed (the name of the texture a load is waiting for).
using UnityEngine;

public class UITexture : UIBasicSprite
{
	Texture mTexture;

	public string mWhatINeed = string.Empty;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
