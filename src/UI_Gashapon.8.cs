public partial class UI_Gashapon : UISingleton<UI_Gashapon>
{
	private System.Collections.IEnumerator PreWarmElectric(string resName)
	{
		return new nm { eys = this, resName = resName };
	}

	private sealed partial class nm : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
	{
		internal UI_Gashapon eys;

		internal string resName;

		internal int eyp;

		internal object eyq;

		internal UnityEngine.Object eyn;

		internal int eyo;

		object System.Collections.Generic.IEnumerator<object>.Current
		{
			get
			{
				return eyq;
			}
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return eyq;
			}
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool MoveNext()
		{
			// The state is cleared to -1 first, so a call that throws or falls through ends the
			// sequence instead of repeating a step.
			int state = eyp;
			eyp = -1;
			switch (state)
			{
				case 0:
					eyq = RMSPreLoadMgr.PreLoadObj(resName);
					// Yields once after asking for the preload, so the readiness check runs on the
					// next step, not in the same frame.
					eyp = 1;
					return true;
				case 1:
					break;
				default:
					return false;
			}
			if (!RMSPreLoadMgr.ChkResObj(resName))
			{
				return false;
			}
			eyn = RMSPreLoadMgr.GetResObj(resName);
			// Runs only once the preloaded object is ready; if the check fails the coroutine ends
			// without building the effect, so every field below stays unset.
			eys.mGashponEletric = UnityEngine.Object.Instantiate(eyn) as UnityEngine.GameObject;
			eys.mGashponEletric.transform.parent = eys.transform;
			eys.mGashponEletric.transform.localPosition = UnityEngine.Vector3.zero;
			eys.mGashponEletric.transform.localScale = UnityEngine.Vector3.one;
			eys.mGashponEletric.transform.localRotation = UnityEngine.Quaternion.identity;
			eys.mEletricAni = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104710));
			eys.mCVNormal = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104734));
			eys.mCVAdvanced = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104754));
			eys.mCVSpecial = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104778));
			eys.mCVPremium = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104800));
			eys.mEFNormal = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104822));
			eys.mEFAdvanced = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104844));
			eys.mEFSpecial = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104870));
			eys.mEFPremium = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104894));
			eys.mTransTouch = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104918));
			eys.mTransEft = GameObjectUtil.FindChildGameObjectByName(eys.mGashponEletric, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104936));
			// The electric animation length is read from the default clip of the found child, so
			// that child must carry an Animation with a clip.
			eys.mElectricTime = eys.mEletricAni.GetComponent<UnityEngine.Animation>().clip.length;
			// The loop is bounded by mLeftResume's length, so mRightResume must be at least as
			// long. Child names are numbered from 1, so index 0 looks up the suffix "1".
			for (eyo = 0; eyo < eys.mLeftResume.Length; eyo++)
			{
				eys.mRightResume[eyo] = GameObjectUtil.FindChildGameObjectByName(eys.mEletricAni, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104962) + (eyo + 1));
				eys.mLeftResume[eyo] = GameObjectUtil.FindChildGameObjectByName(eys.mEletricAni, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(104970) + (eyo + 1));
				eys.PreLoadSound(eys.mRightResume[eyo]);
				eys.PreLoadSound(eys.mLeftResume[eyo]);
			}
			// The instance is hidden before prewarming, so the effect is not shown on screen.
			eys.mGashponEletric.SetActive(false);
			eys.PreWarmElectric();
			return false;
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Diagnostics.DebuggerHidden()]
		public void Dispose()
		{
			eyp = -1;
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Diagnostics.DebuggerHidden()]
		public void Reset()
		{
			// This sequence cannot be restarted; a new instance is needed to load again.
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
		/// <summary>
		/// TenGacha is 10 rather than 2, so the values are not consecutive and should not be used
		/// as array indices.
		/// </summary>
		TenGacha = 10,
		PrivateNormal = 11,
		PrivateRare = 12,
		PublicNormal = 13,
		PublicRare = 14,
	}

}
