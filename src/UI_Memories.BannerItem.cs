/*
 * Wraps one chapter banner object. The constructor finds the banner's chapter label, summary label
 * and picture among its children. SetBanner fills them for one chapter, names the object after the
 * chapter ID and places it along the banner strip.
 */
using UnityEngine;

public partial class UI_Memories
{
	struct BannerItem
	{
		const float X_GAP = 750f;

		UILabel mChapterLabel;
		UILabel SummaryLabel;
		UITexture ChapterTexture;
		GameObject BannerObj;

		public GameObject BannerObject
		{
			get { return BannerObj; }
		}

		public BannerItem(GameObject bannerObj)
		{
			BannerObj = bannerObj;
			mChapterLabel = ComponentUtil.GetChildComponentByName<UILabel>(BannerObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51428));
			SummaryLabel = ComponentUtil.GetChildComponentByName<UILabel>(BannerObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(41758));
			ChapterTexture = ComponentUtil.GetChildComponentByName<UITexture>(BannerObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51456));
		}

		public void SetActive(bool isActive)
		{
			GameObjectUtil.SetGobjActive(BannerObj, isActive);
		}

		public void SetBanner(byte chapterID)
		{
			BannerObj.name = chapterID.ToString();
			// Banners sit 750 units apart on X, starting at zero, so chapter 1 is at 0 and chapter
			// 3 is at 1500. The name set above is what UI_Memories parses back into the centered
			// chapter.
			BannerObj.transform.localPosition = new Vector3((chapterID - 1) * X_GAP, 0f, 0f);
			mChapterLabel.text = string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51488), (object)chapterID);
			SummaryLabel.text = MonoSingleton<UI_Memories>.Inst.GetMemoryStr(chapterID);
			CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(ChapterTexture, string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51520), (object)chapterID)));
			SetActive(true);
		}
	}
}
