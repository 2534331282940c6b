using UnityEngine;

/// <summary>
/// The sprite animation of a map character: mirrored or not, and at a scale preset.
/// </summary>
public class MCSpriteAnimation : MonoBehaviour
{
	public enum SCALE
	{
		NONE
	}

	public void Init(bool isXFlip, float frameTime)
	{
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * (isXFlip ? -1f : 1f);
		transform.localScale = scale;
	}

	// NONE keeps the model's own size.
	public void ChangeScale(SCALE scale)
	{
		transform.localScale = Vector3.one;
	}
}
