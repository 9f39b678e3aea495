using UnityEngine;

/// <summary>
/// Removes a UI effect some time after its animation: startDestory waits DestoryTime seconds, then
/// destroys the object (and, when asked, the AnimationIn helper rect the effect plays in).
/// </summary>
public class AfterUIAnimation : MonoBehaviour
{
	public float DestoryTime = 1f;
	public RectTransform AnimationIn;

	public void startDestory(bool withAnimationIn = false)
	{
		if (withAnimationIn && AnimationIn != null) {
			Destroy(AnimationIn.gameObject, DestoryTime);
		}
		Destroy(gameObject, DestoryTime);
	}
}
