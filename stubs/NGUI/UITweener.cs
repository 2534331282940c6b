// Stand-in for NGUI's UITweener: moves a value from 'from' to 'to' over real frames, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public Method method = Method.Linear;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	int mDirection = 1;
	bool mAwake;

	// Added without set values, a tween starts and ends where its object is (a copy keeps the values of its original).
	void Awake()
	{
		if (mAwake) return;
		mAwake = true;
		SetFromToCurrent();
	}

	protected abstract void SetFromToCurrent();

	// How far the tween is, 0 at 'from' and 1 at 'to'.
	public float Factor
	{
		get { return mFactor; }
	}

	// An enabled tween plays; it turns itself off when it reaches its end.
	void Update()
	{
		float delta = Time.unscaledDeltaTime;
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		if (duration > 0f && mFactor > 0f && mFactor < 1f)
		{
			Sample(mFactor, false);
			return;
		}
		mFactor = mDirection > 0 ? 1f : 0f;
		Sample(mFactor, true);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
				break;
			case Method.EaseOut:
				val = Mathf.Sin(0.5f * Mathf.PI * val);
				break;
			case Method.EaseInOut:
				val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI);
				break;
			case Method.BounceIn:
				val = 1f - Bounce(1f - val);
				break;
			case Method.BounceOut:
				val = Bounce(val);
				break;
		}
		OnUpdate(val, isFinished);
	}

	// A ball dropped on the floor: reaches 1 at the end after bounces of falling height.
	static float Bounce(float v)
	{
		const float k = 7.5625f, d = 2.75f;
		if (v < 1f / d) return k * v * v;
		if (v < 2f / d) { v -= 1.5f / d; return k * v * v + 0.75f; }
		if (v < 2.5f / d) { v -= 2.25f / d; return k * v * v + 0.9375f; }
		v -= 2.625f / d;
		return k * v * v + 0.984375f;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		enabled = true;
	}

	// Back to the start of the current direction, and shows it.
	public void ResetToBeginning()
	{
		mFactor = mDirection > 0 ? 0f : 1f;
		Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void SetOnFinished(EventDelegate del)
	{
		onFinished.Clear();
		onFinished.Add(del);
	}

	protected static float Lerp(float from, float to, float f) { return from + (to - from) * f; }
	protected static Vector3 Lerp(Vector3 from, Vector3 to, float f) { return from + (to - from) * f; }
}
