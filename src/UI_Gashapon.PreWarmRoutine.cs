public partial class UI_Gashapon : UISingleton<UI_Gashapon>
{
	/// <summary>
	/// Returns a hand-built iterator for use as a coroutine. Nothing loads until the first MoveNext
	/// call.
	/// </summary>
	private System.Collections.IEnumerator PreWarmElectric(string resName)
	{
		return new PreWarmElectricRoutine { owner = this, resName = resName };
	}

	private sealed partial class PreWarmElectricRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
	{
		internal UI_Gashapon owner;

		internal string resName;

		/// <summary>
		/// 0 before the first step, 1 after the preload request has been yielded, and -1 once
		/// finished or disposed. Any other value makes MoveNext return false.
		/// </summary>
		internal int nextState;

		/// <summary>
		/// Holds the last yielded value, which is what PreLoadObj returned, so the coroutine runner
		/// can wait on it.
		/// </summary>
		internal object current;

		internal UnityEngine.Object loadedObj;

		internal int index;

		object System.Collections.Generic.IEnumerator<object>.Current
		{
			get
			{
				return current;
			}
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return current;
			}
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool MoveNext()
		{
			// Step 0 yields the preload request and step 1 resumes after it. nextState is cleared
			// to -1 first, so an exception or early return leaves the routine finished.
			int state = nextState;
			nextState = -1;
			switch (state)
			{
				case 0:
					current = RMSPreLoadMgr.PreLoadObj(resName);
					nextState = 1;
					return true;
				case 1:
					break;
				default:
					return false;
			}
			// If the resource is still unavailable after the wait, the routine ends without
			// building anything and the owner's fields stay as they were.
			if (!RMSPreLoadMgr.ChkResObj(resName))
			{
				return false;
			}
			loadedObj = RMSPreLoadMgr.GetResObj(resName);
			// The clone is parented under the screen with an identity local transform, so it sits
			// exactly on the owner.
			owner.mGashponEletric = UnityEngine.Object.Instantiate(loadedObj) as UnityEngine.GameObject;
			owner.mGashponEletric.transform.parent = owner.transform;
			owner.mGashponEletric.transform.localPosition = UnityEngine.Vector3.zero;
			owner.mGashponEletric.transform.localScale = UnityEngine.Vector3.one;
			owner.mGashponEletric.transform.localRotation = UnityEngine.Quaternion.identity;
			owner.mEletricAni = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104710));
			owner.mCVNormal = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104734));
			owner.mCVAdvanced = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104754));
			owner.mCVSpecial = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104778));
			owner.mCVPremium = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104800));
			owner.mEFNormal = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104822));
			owner.mEFAdvanced = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104844));
			owner.mEFSpecial = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104870));
			owner.mEFPremium = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104894));
			owner.mTransTouch = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104918));
			owner.mTransEft = GameObjectUtil.FindChildGameObjectByName(owner.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104936));
			// The animation child must carry an Animation component with a clip. The clip's length
			// is stored as the effect duration.
			owner.mElectricTime = owner.mEletricAni.GetComponent<UnityEngine.Animation>().clip.length;
			// mLeftResume's length drives both arrays, so mRightResume must be at least as long.
			// Child names take a 1-based suffix, so index 0 looks up the name ending in 1.
			for (index = 0; index < owner.mLeftResume.Length; index++)
			{
				owner.mRightResume[index] = GameObjectUtil.FindChildGameObjectByName(owner.mEletricAni, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104962) + (index + 1));
				owner.mLeftResume[index] = GameObjectUtil.FindChildGameObjectByName(owner.mEletricAni, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104970) + (index + 1));
				owner.PreLoadSound(owner.mRightResume[index]);
				owner.PreLoadSound(owner.mLeftResume[index]);
			}
			// The effect is hidden after setup. Then the parameterless PreWarmElectric overload
			// runs, and the routine returns false so no further yields occur.
			owner.mGashponEletric.SetActive(false);
			owner.PreWarmElectric();
			return false;
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Diagnostics.DebuggerHidden()]
		public void Dispose()
		{
			// Disposing only marks the routine finished, so later MoveNext calls return false.
			nextState = -1;
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Diagnostics.DebuggerHidden()]
		public void Reset()
		{
			// Restarting is not supported. A new routine must be created through
			// PreWarmElectric(resName).
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Tutorial lessons checked by this screen; 202 is the recruit lesson (CheckNovice(202, ...)).
	/// </summary>
	private static class EMissionStep
	{
		public const int GachaRookie = 202;
	}

	public enum EConsumeType
	{
		Ticket = 0,
		RealMoney = 1,
		FriendPoint = 2,
	}

	public enum ERecuritType
	{
		Step = 0,
		OneGacha = 1,
		TenGacha = 10,
		PrivateNormal = 11,
		PrivateRare = 12,
		PublicNormal = 13,
		PublicRare = 14,
	}

}
