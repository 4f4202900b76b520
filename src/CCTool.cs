using UnityEngine;
using LitJson;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class CCTool
{
	public static bool JSContainsKey(JsonData data, string key)
	{
		return data != null && data.IsObject && data.ContainsKey(key);
	}
}
