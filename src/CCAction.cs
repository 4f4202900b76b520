using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves, turns and fades the game's objects over time through LeanTween. The MoveGameobject forms
/// are coroutines that end (and run their callback) once the move is over; the others start the
/// tween and hand it back.
/// </summary>
public static class CCAction
{
	/// <summary>
	/// Moves the object to a world position and turns it to world angles over the time; the
	/// callback runs when the move is over, never on the coroutine's first step.
	/// </summary>
	public static IEnumerator MoveGameobject(GameObject obj, Vector3 pos, Vector3 euler, float time, LeanTweenType type = LeanTweenType.linear, Action onFinished = null)
	{
		LeanTween.move(obj, pos, time).setEase(type);
		LeanTween.rotate(obj, euler, time).setEase(type);
		yield return new WaitForSeconds(time);
		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// Moves the object to the target's world position and angles.
	/// </summary>
	public static IEnumerator MoveGameobject(GameObject obj, Transform target, float time, LeanTweenType type = LeanTweenType.linear, Action onFinished = null)
	{
		return MoveGameobject(obj, target.position, target.eulerAngles, time, type, onFinished);
	}

	/// <summary>
	/// Moves the object to a position in its parent's space, keeping its angles (the fruit cut
	/// steps pass offsets such as (0, 0.034, 0) that sit the fruit on its board).
	/// </summary>
	public static IEnumerator MoveGameobject(GameObject obj, Vector3 pos, float time)
	{
		LeanTween.moveLocal(obj, pos, time);
		yield return new WaitForSeconds(time);
	}

	public static LTDescr Move(GameObject obj, Vector3 pos, float time, LeanTweenType type = LeanTweenType.linear)
	{
		return LeanTween.move(obj, pos, time).setEase(type);
	}

	public static LTDescr MoveLocal(GameObject obj, Vector3 localPos, float time, LeanTweenType type = LeanTweenType.linear)
	{
		return LeanTween.moveLocal(obj, localPos, time).setEase(type);
	}

	public static LTDescr MoveLocalY(GameObject obj, float y, float time, LeanTweenType type = LeanTweenType.linear)
	{
		return LeanTween.moveLocalY(obj, y, time).setEase(type);
	}

	public static LTDescr MoveLocalZ(GameObject obj, float z, float time, LeanTweenType type = LeanTweenType.linear)
	{
		return LeanTween.moveLocalZ(obj, z, time).setEase(type);
	}

	/// <summary>
	/// Turns the object to local angles.
	/// </summary>
	public static LTDescr RotateTo(GameObject obj, Vector3 localEuler, float time, LeanTweenType type = LeanTweenType.linear)
	{
		return LeanTween.rotateLocal(obj, localEuler, time).setEase(type);
	}

	/// <summary>
	/// Turns the object about its local y axis to the angle, keeping its x and z angles.
	/// </summary>
	public static LTDescr RotateToY(GameObject obj, float y, float time, LeanTweenType type = LeanTweenType.linear)
	{
		Vector3 euler = obj.transform.localEulerAngles;
		euler.y = y;
		return RotateTo(obj, euler, time, type);
	}

	/// <summary>
	/// Fades the image's alpha to the value over the time, one step a frame; yield it to wait.
	/// </summary>
	public static IEnumerator MoveImageAlpha(Image image, float alpha, float time)
	{
		float from = image.color.a;
		float start = Time.time;
		while (image != null && Time.time - start < time)
		{
			image.SetImageAlpha(Mathf.Lerp(from, alpha, (Time.time - start) / time));
			yield return null;
		}
		if (image != null)
		{
			image.SetImageAlpha(alpha);
		}
	}
}
