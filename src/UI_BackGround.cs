/*
 * Shows a background panel, placing its bg child at local x 0 or 6400 according to the kind OpenBg
 * stores.
 */
using UnityEngine;

public class UI_BackGround : UISingleton<UI_BackGround>
{
	private int mOpenKind;

	private Transform mTransBg;

	protected override void OnLoadComplete()
	{
		mTransBg = ComponentUtil.GetComponent<Transform>(ResName + "/bg");
	}

	protected override void OnShow(bool isShow)
	{
		if (!isShow)
		{
			return;
		}
		switch (mOpenKind)
		{
		case 0:
			TransformUtil.SetLocalPositionX(mTransBg, 0f);
			break;
		case 1:
			TransformUtil.SetLocalPositionX(mTransBg, 6400f);
			break;
		}
	}

	public void OpenBg(int openKind)
	{
		// Set before Show so OnShow reads it; kinds other than 0 or 1 keep the last position.
		mOpenKind = openKind;
		Show(true);
	}
}
