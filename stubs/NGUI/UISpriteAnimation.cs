// Stand-in for NGUI's UISpriteAnimation: whether the sprite's frames are running (there are no frames here).
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	bool mActive = true;

	public void Play() { mActive = true; }

	public void Pause() { mActive = false; }
}
