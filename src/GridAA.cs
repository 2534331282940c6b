/*
 * Drives a vertical, snapping picker over this object's children inside an NGUI UIPanel. Setup
 * runs once, from Start or SetPreviousSort, and then dragging or AutoMove shifts this container in
 * y. On release, Update calls FixHeigh every frame to ease toward the nearest child and set
 * SelectObject. With OverRunReturn, TopConnectionBottom wraps the position around the ends.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using DG.Tweening;
using System.Xml.Serialization;
public class GridAA : MonoBehaviour
{
	private bool CheckPrepare;
	[SerializeField]
	private float Spacing_Lengh;//添加Object時須按大小調控資料間隔計算
	private bool DoLerp;

	//自身Pic或Color抓到下方的Grid中的組合物件。
	public GameObject[] AllObjectS;

	//SelectObject對Grid子層級置中對齊。
	public GameObject SelectObject;

	//檢查開始頭尾複製。
	private GameObject StartCopy;
	private GameObject EndCopy;

	public bool OverRunReturn;

	//自動滑動，可調整AutoMoveSpeed。
	public bool AutoMove;
	public float AutoMoveSpeed;

	public string LastSort;

	private void DragList(GameObject Object, Vector2 Position)
	{
		base.gameObject.transform.Translate(0,Position.y * base.transform.lossyScale.y,0);

		if (OverRunReturn == true)
		{
			TopConnectionBottom();
		}
	}

	//檢查連接頭尾
	private void TopConnectionBottom()
	{
		// The allowed y range runs from -Spacing/2 to (n-1)*Spacing+Spacing/2, and leaving either
		// edge jumps to the other. For example, with n=5 and spacing 100, y=-51 becomes 450 and
		// y=451 becomes -50.
		if (base.transform.localPosition.y < 0 - Spacing_Lengh / 2)
		{
			base.transform.localPosition = new Vector3(0, (AllObjectS.Length - 1) * Spacing_Lengh + Spacing_Lengh / 2, 0);
		}

		if(base.transform.localPosition.y > (AllObjectS.Length -1) * Spacing_Lengh + Spacing_Lengh/2)
		{
			base.transform.localPosition = new Vector3(0, 0 - Spacing_Lengh / 2, 0);
		}
	}

	//單項操作點擊
	private void ClickFunction(GameObject Object, bool MouseClick)
	{
		if (MouseClick == true)
		{
			// Pressing halts the snap so the drag moves freely, and releasing restarts it in
			// Update.
			DoLerp = false;
		}

		else
		{
			DoLerp = true;
		}
	}

	//FixHeigh修正
	private void FixHeigh(float Height)
	{
		// The nearest index comes from rounding half away from zero, then clamping to 0..n-1. With
		// spacing 100, height 250 gives 3 and height 240 gives 2; one frame then moves y from 240
		// to 236.
		float Lerp = Height / Spacing_Lengh;
		Lerp = (float)Math.Round(Lerp, 0, MidpointRounding.AwayFromZero);

		if (Lerp <= 0)
		{
			Lerp = 0;
		}

		else if (Lerp > AllObjectS.Length -1)
		{
			Lerp = AllObjectS.Length -1;
		}

		base.transform.localPosition = new Vector3(0, Mathf.Lerp(base.transform.localPosition.y, Spacing_Lengh * Lerp, 0.1f),0);

		// Within one unit of the target, the position is set exactly and easing stops.
		if (base.transform.localPosition.y <= Spacing_Lengh * Lerp + 1 && base.transform.localPosition.y >= Spacing_Lengh * Lerp - 1)
		{
			DoLerp = false;
			base.transform.localPosition = new Vector3(0, Spacing_Lengh * Lerp,0);
		}

		int Tb = (int)Lerp;

		SelectObject = AllObjectS[Tb].gameObject;
	}

	private void Arrangement()
	{
		int tt;
		AllObjectS = new GameObject[base.gameObject.transform.childCount];

		for (tt = 0; tt < AllObjectS.Length;tt++)
		{
			AllObjectS[tt] = base.gameObject.transform.GetChild(tt).gameObject;
		}

		if (OverRunReturn == true)
		{
			// The copies are made after AllObjectS is filled, so they are never selected. The
			// first item's copy sits one step below the last item, and the last item's copy sits
			// one step above the first, so wrapping looks continuous.
			StartCopy = Instantiate(AllObjectS[0]);
			EndCopy = Instantiate(AllObjectS[AllObjectS.Length - 1]);	

			StartCopy.transform.parent = base.transform;
			EndCopy.transform.parent = base.transform;

			StartCopy.transform.localScale = StartCopy.transform.lossyScale;
			EndCopy.transform.localScale = EndCopy.transform.lossyScale;

			StartCopy.transform.localPosition = new Vector3(0, -1 * AllObjectS.Length * Spacing_Lengh, 0);
			EndCopy.transform.localPosition = new Vector3(0, Spacing_Lengh, 0);
		}

		if (AllObjectS.Length > 1)
		{
			for (int tb = 1; tb < AllObjectS.Length;tb++)
			{
				// Child i sits at y = -i*Spacing_Lengh, so a container y of i*Spacing_Lengh
				// centres it.
				AllObjectS[tb].transform.localPosition = new Vector3(0, tb * Spacing_Lengh * -1, 0);
			}
		}
	}

	//DoPreviousSort歸檔至SortName
	//等於SelectObject Name切入Sort
	public void SetPreviousSort(string SortName)
	{
		LastSort = SortName;

		DoStart();
		DoPreviousSort(LastSort);
	}

	public void DoPreviousSort(string SortName)
	{
		int Tb;
		Tb = 0;

		for (int Index = 0; Index < AllObjectS.Length; Index++)
		{
			// If no name matches, Tb stays 0 and the first child is selected.
			if (AllObjectS[Index].name == SortName)
			{
				Tb = Index;
				break;
			}
		}
			
		float Fix = Tb * Spacing_Lengh;
		Vector3 Vect = base.gameObject.transform.localPosition;

		Vect.y = Fix;
		base.gameObject.transform.localPosition = Vect;

		FixHeigh(base.transform.localPosition.y);
	}

	//Obj.UIEeventListener(OnClick) = OnClick_MoveTarget
	public void OnClick_MoveTarget(GameObject AA)
	{
		// Negating the child's local position gives the container y that centres it.
		base.gameObject.transform.localPosition = AA.transform.localPosition * -1;
		FixHeigh(base.gameObject.transform.localPosition.y);
	}

	//RE-Start
	private void DoStart()
	{
		// Setup needs a UIPanel on the parent. The added collider matches the panel's clip size,
		// so presses anywhere in it reach the handlers.
		if (CheckPrepare == false)
		{
			base.transform.localPosition = Vector3.zero;
			Arrangement();

			//自動尋找所屬UiPanel，自動添加Collider
			float Lengh;
			float High;

			Vector2 Enttiy;
			Lengh = base.transform.parent.GetComponent<UIPanel>().baseClipRegion.z;
			High = base.transform.parent.GetComponent<UIPanel>().baseClipRegion.w;
			Enttiy = new Vector2(Lengh, High);

			BoxCollider BX = base.transform.parent.gameObject.AddComponent<BoxCollider>();
			BX.size = new Vector3(Enttiy.x, Enttiy.y, 1);

			UIEventListener.Get(base.transform.parent.gameObject).onPress = ClickFunction;
			UIEventListener.Get(base.transform.parent.gameObject).onDrag = DragList;

			FixHeigh(base.transform.localPosition.y);

			if (LastSort != null)
			{
				DoPreviousSort(LastSort);
			}

			CheckPrepare = true;
		}
	}

	//Start
	private void Start()
	{
		DoStart();
	}

	//Update
	private void Update()
	{
		if (DoLerp == true)
		{
			FixHeigh(base.transform.localPosition.y);
		}

		if(AutoMove == true)
		{
			// This moves down AutoMoveSpeed*0.1 units per second, and it wraps even when
			// OverRunReturn is off.
			transform.Translate(Vector3.down * AutoMoveSpeed * 0.1f * Time.deltaTime);
			TopConnectionBottom();
		}
	}

}
