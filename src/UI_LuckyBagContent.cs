/// <summary>
/// Shows a lucky bag's items as a dialog of one to ten icons. SetData puts the bag type and ten
/// item slots in static fields, so it can run before the screen loads. OnLoadComplete caches the
/// icon objects, a layout for each item count and the frame parts. On each showing,
/// UpdateSettlementDisplay counts the filled slots, sizes the frame, places the labels and button,
/// fills and positions that many icons and hides the rest. The OK button closes and destroys the
/// screen.
/// </summary>
public class UI_LuckyBagContent : UISingleton<UI_LuckyBagContent> {
	private struct IconObject
	{
		public UnityEngine.GameObject rootObject;
		
		public IconObject(UnityEngine.GameObject rootObj)
		{
			rootObject = rootObj;
		}
	}
	private int[] mHeightAy;
	
	private float[] mYPosAy;
	
	/// <summary>
	/// Triangular table: row n holds the n+1 icon positions used when n+1 items are shown.
	/// </summary>
	private UnityEngine.Vector3[][] mIconPositionAy;
	
	private static ushort mBagType;
	
	private static TCommItemData[] mBagContent;
	
	private UnityEngine.GameObject mSettlementRoot;
	
	private IconObject[] mIconObjectAy;
	
	private UnityEngine.BoxCollider mOkBtn;
	
	private UISprite mBackFrame1;
	
	private UISprite mBackFrame2;
	
	private UISprite mBackLine;
	
	private UILabel mTopLabel;
	
	private UILabel mSubLabel;

	protected override void OnLoadComplete()
	{
		int i;
		UnityEngine.GameObject gameObject;
		mIconPositionAy = new UnityEngine.Vector3[10][];
		for (int j = 0; j <= 10 - 1; j++)
		{
			mIconPositionAy[j] = new UnityEngine.Vector3[j + 1];
		}
		mSettlementRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "UI_SettlementRoot");
		for (int j = 0; j <= 10 - 1; j++)
		{
			// The layout for j+1 items comes from this child's "IconObject0" children; only their
			// local positions are kept.
			gameObject = GameObjectUtil.FindChildGameObjectByName(mSettlementRoot, "SettlementRoot0" + (j + 1).ToString());
			for (i = 0; i <= j; i++)
			{
				mIconPositionAy[j][i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "IconObject0" + (i + 1).ToString()).transform.localPosition;
			}
		}
		mIconObjectAy = new IconObject[10];
		for (int k = 0; k <= 10 - 1; k++)
		{
			gameObject = GameObjectUtil.FindChildGameObjectByName(mSettlementRoot, "IconObject0" + (k + 1).ToString());
			mIconObjectAy[k] = new IconObject(gameObject);
		}
		mOkBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "OkBtn").GetComponent<UnityEngine.BoxCollider>();
		UIEventListener.Get(mOkBtn.gameObject).onClick = OnClickOkBtn;
		gameObject = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BackRoot");
		mBackFrame1 = GameObjectUtil.FindChildGameObjectByName(gameObject, "BackFrame").GetComponent<UISprite>();
		mBackFrame2 = GameObjectUtil.FindChildGameObjectByName(gameObject, "BackFrame").GetComponent<UISprite>();
		mBackLine = GameObjectUtil.FindChildGameObjectByName(gameObject, "BackLine").GetComponent<UISprite>();
		mTopLabel = GameObjectUtil.FindChildGameObjectByName(gameObject, "TopLabel").GetComponent<UILabel>();
		mSubLabel = GameObjectUtil.FindChildGameObjectByName(gameObject, "SubLabel").GetComponent<UILabel>();
		// The frame's height and centre for 1 to 10 items, which the screen's inspector held: one row
		// of five icons, a second row from the sixth, the frame centred.
		mHeightAy = new int[10] { 400, 400, 400, 400, 400, 520, 520, 520, 520, 520 };
		mYPosAy = new float[10];
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			UpdateSettlementDisplay();
		}
	}

	private void UpdateSettlementDisplay()
	{
		// num ends as the index of the last filled slot, counting stops at the first itemKind of
		// zero or less: kinds 3, 5, 0, 7 give num 1, so two icons show and the 7 is ignored; an
		// empty first slot returns without changes.
		int num = -1;
		for (int i = 0; i <= 10 - 1; i++)
		{
			if (mBagContent[i].itemKind <= 0)
			{
				break;
			}
			num++;
		}
		if (num < 0)
		{
			return;
		}
		mBackFrame1.height = mHeightAy[num];
		mBackFrame2.height = mHeightAy[num] + 12;
		mBackFrame1.transform.localPosition = new UnityEngine.Vector3(mBackFrame1.transform.localPosition.x, mYPosAy[num], mBackFrame1.transform.localPosition.z);
		mBackFrame2.transform.localPosition = new UnityEngine.Vector3(mBackFrame2.transform.localPosition.x, mYPosAy[num], mBackFrame2.transform.localPosition.z);
		mBackFrame1.transform.localPosition = new UnityEngine.Vector3(mBackFrame1.transform.localPosition.x, mYPosAy[num], mBackFrame1.transform.localPosition.z);
		// These are offsets down from the frame's top edge, centre plus half the height: with
		// height 400, the top label sits at centre+162, the line at centre+134 and the sub-label
		// at centre+90.
		mTopLabel.transform.localPosition = new UnityEngine.Vector3(mTopLabel.transform.localPosition.x, mHeightAy[num] * 0.5f + mYPosAy[num] - 38f, mTopLabel.transform.localPosition.z);
		mBackLine.transform.localPosition = new UnityEngine.Vector3(mBackLine.transform.localPosition.x, mHeightAy[num] * 0.5f + mYPosAy[num] - 66f, mBackLine.transform.localPosition.z);
		mSubLabel.transform.localPosition = new UnityEngine.Vector3(mSubLabel.transform.localPosition.x, mHeightAy[num] * 0.5f + mYPosAy[num] - 110f, mSubLabel.transform.localPosition.z);
		// Three above the bottom edge, e.g. centre-197 for height 400.
		mOkBtn.transform.localPosition = new UnityEngine.Vector3(mOkBtn.transform.localPosition.x, mYPosAy[num] - mHeightAy[num] * 0.5f + 3f, mOkBtn.transform.localPosition.z);
		if (mBagType == 0)
		{
			mSubLabel.text = GFunction.GetCommStr(60025);
		}
		else if (mBagType == 1)
		{
			mSubLabel.text = GFunction.GetCommStr(60026);
		}
		else
		{
			mSubLabel.text = string.Empty;
		}
		for (int i = 0; i <= num; i++)
		{
			GFunction.SetReward(mIconObjectAy[i].rootObject, mBagContent[i], true, false, false, false, false);
			GameObjectUtil.SetGobjActive(mIconObjectAy[i].rootObject, true);
			// Row num of the layout matches the shown count, so icon i takes its place in the
			// num+1 item layout.
			mIconObjectAy[i].rootObject.transform.localPosition = mIconPositionAy[num][i];
		}
		// Hiding the unused slots keeps icons from an earlier showing off screen.
		for (int i = num + 1; i <= 10 - 1; i++)
		{
			GameObjectUtil.SetGobjActive(mIconObjectAy[i].rootObject, false);
		}
	}

	private void OnClickOkBtn(UnityEngine.GameObject obj)
	{
		UISingleton<UI_LuckyBagContent>.CloseAndDestroy();
	}

	/// <summary>
	/// Call before showing, since OnShow reads these statics; exactly ten entries of bagContent are
	/// read and stored through Clone, so it needs at least ten.
	/// </summary>
	public static void SetData(ushort type, TCommItemData[] bagContent)
	{
		mBagType = type;
		for (int i = 0; i <= 10 - 1; i++)
		{
			mBagContent[i] = bagContent[i].Clone();
		}
	}

	static UI_LuckyBagContent()
	{
		mBagContent = new TCommItemData[10];
	}
}
