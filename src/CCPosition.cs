using UnityEngine;

/// <summary>
/// Position setters called as plain static methods.
/// </summary>
public static class CCPosition
{
	public static void SetLocal_Y(Transform trans, float y)
	{
		trans.SetLocal_Y(y);
	}
}
