// Stand-in for NGUI's UIPlayAnimation: plays an Animator through ActiveAnimation when its object is clicked.
using AnimationOrTween;
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
	public Animator animator;
	public string clipName;
	public Direction playDirection = Direction.Forward;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;

	void Awake()
	{
		if (animator == null) animator = GetComponentInChildren<Animator>();
	}

	void OnClick()
	{
		if (!enabled || animator == null) return;
		ActiveAnimation.Play(animator, clipName, playDirection, ifDisabledOnPlay, disableWhenFinished);
	}
}
