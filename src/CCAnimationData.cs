using UnityEngine;

/// <summary>
/// One animation clip of a role, by name, with the sound that goes with it.
/// </summary>
public class CCAnimationData
{
	public string AnimationName;
	public string Audio;

	public CCAnimationData(string animationName)
	{
		AnimationName = animationName;
	}
}
