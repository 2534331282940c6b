/*
 * Wraps one episode row. The constructor finds its two labels and sends clicks on the row to
 * UI_Memories.OnClickEpisode. SetEpisode names the row after the episode ID, stacks it by list
 * index and fills its labels using the current chapter.
 */
using UnityEngine;

public partial class UI_Memories
{
	struct EpisodeItem
	{
		const float INIT_Y = 170f;
		const float Y_GAP = 90f;

		UILabel EpisodeLabel;
		UILabel OutlineLabel;
		GameObject EpisodeObj;

		public EpisodeItem(GameObject episodeObj)
		{
			EpisodeObj = episodeObj;
			EpisodeLabel = ComponentUtil.GetChildComponentByName<UILabel>(EpisodeObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51552));
			OutlineLabel = ComponentUtil.GetChildComponentByName<UILabel>(EpisodeObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51580));
			UIEventListener.Get(EpisodeObj).onClick = MonoSingleton<UI_Memories>.Inst.OnClickEpisode;
		}

		public GameObject EpisodeObject
		{
			get { return EpisodeObj; }
		}

		public void SetEpisode(TEpisodeData episodeData, int posIdx)
		{
			EpisodeObj.name = episodeData.EpisodeID.ToString();
			// Rows stack downward from Y 170 in 90-unit steps, so index 0 is at 170 and index 2 is
			// at -10.
			EpisodeObj.transform.localPosition = new Vector3(0f, INIT_Y - posIdx * Y_GAP, 0f);
			// Episode 0 of chapter 1 shows a fixed common string. Every other row shows the
			// chapter ID, a separator and the episode ID.
			if (MonoSingleton<UI_Memories>.Inst.mCurChapterID == 1 && episodeData.EpisodeID == 0)
			{
				EpisodeLabel.text = GFunction.GetCommStr(15066);
			}
			else
			{
				EpisodeLabel.text = string.Concat(MonoSingleton<UI_Memories>.Inst.mCurChapterID, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51608), episodeData.EpisodeID);
			}

			OutlineLabel.text = MonoSingleton<UI_Memories>.Inst.GetMemoryStr(episodeData.NameID);
			SetActive(true);
		}

		public void SetActive(bool isActive)
		{
			GameObjectUtil.SetGobjActive(EpisodeObj, isActive);
		}
	}
}
