using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a legacy animation's clip and waits for it.
/// </summary>
public static class CCAnimationExtensions
{
	/// <summary>
	/// The length of the named clip (the default clip when the name is null), or 0 when there is none.
	/// </summary>
	public static float GetClipLength(this Animation animation, string clipName)
	{
		AnimationClip clip = clipName == null ? animation.clip : animation.GetClip(clipName);
		return clip != null ? clip.length : 0f;
	}

	/// <summary>
	/// Plays the named clip (the default clip when the name is null), waits for its length in game
	/// time, then runs the callback. Yield it, or start it as a coroutine.
	/// </summary>
	public static IEnumerator WaitForPlay(this Animation animation, string clipName = null, Action onFinished = null)
	{
		if (clipName == null)
		{
			animation.Play();
		}
		else
		{
			animation.Play(clipName);
		}
		float length = animation.GetClipLength(clipName);
		if (length > 0f)
		{
			yield return new WaitForSeconds(length);
		}
		if (onFinished != null)
		{
			onFinished();
		}
	}
}
