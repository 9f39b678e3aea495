using UnityEngine;

/// <summary>
/// Small helpers the game calls on engine objects.
/// </summary>
public static class GameExtensions
{
	/// <summary>
	/// Destroys this object alone (not its parent) after `time` seconds, so a closing animation
	/// can finish first.
	/// </summary>
	public static void DestoryAlone(this Transform t, float time)
	{
		Object.Destroy(t.gameObject, time);
	}

	/// <summary>
	/// Length in seconds of the animator's clip called `name`, or 0 when it has none.
	/// </summary>
	public static float GetTime(this Animator animator, string name)
	{
		foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips) {
			if (clip.name == name) {
				return clip.length;
			}
		}
		return 0f;
	}
}
