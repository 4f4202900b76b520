using UnityEngine;

/// <summary>
/// Sets or moves one coordinate of a transform's position.
/// </summary>
public static class CCTransformExtensions
{
	/// <summary>
	/// Sets the world y.
	/// </summary>
	public static void Set_Y(this Transform trans, float y)
	{
		Vector3 pos = trans.position;
		pos.y = y;
		trans.position = pos;
	}

	public static void SetLocal_X(this Transform trans, float x)
	{
		Vector3 pos = trans.localPosition;
		pos.x = x;
		trans.localPosition = pos;
	}

	public static void SetLocal_Y(this Transform trans, float y)
	{
		Vector3 pos = trans.localPosition;
		pos.y = y;
		trans.localPosition = pos;
	}

	public static void SetLocal_Z(this Transform trans, float z)
	{
		Vector3 pos = trans.localPosition;
		pos.z = z;
		trans.localPosition = pos;
	}

	/// <summary>
	/// Moves the local position by the offset.
	/// </summary>
	public static void AddLocal(this Transform trans, Vector3 offset)
	{
		trans.localPosition += offset;
	}

	public static void AddLocal_X(this Transform trans, float x)
	{
		trans.AddLocal(new Vector3(x, 0f, 0f));
	}

	public static void AddLocal_Y(this Transform trans, float y)
	{
		trans.AddLocal(new Vector3(0f, y, 0f));
	}

	public static void AddLocal_Z(this Transform trans, float z)
	{
		trans.AddLocal(new Vector3(0f, 0f, z));
	}
}
