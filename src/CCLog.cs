using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

/// <summary>
/// Messages for the player and the developer.
/// </summary>
public static class CCLog
{
	/// <summary>
	/// Writes the message to the log and shows it on the UI canvas for the given seconds.
	/// </summary>
	public static void ShowPopMsg(string msg, float time)
	{
		Debug.Log(msg);
		if (TallenorMainController.Instance == null || TallenorMainController.Canvas_UI == null)
		{
			return;
		}
		GameObject pop = new GameObject("PopMsg", typeof(RectTransform));
		pop.transform.SetParent(TallenorMainController.Canvas_UI.transform, false);
		pop.AddComponent<Text>().text = msg;
		Object.Destroy(pop, time);
	}
}
