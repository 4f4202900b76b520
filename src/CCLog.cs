using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

/// <summary>
/// Messages for the player and the log.
/// </summary>
public static class CCLog
{
	/// <summary>
	/// Logs the message and shows it as a text over the game's UI for the given seconds.
	/// </summary>
	public static void ShowPopMsg(string msg, float time)
	{
		Debug.Log(msg);
		GameObject pop = new GameObject("PopMsg");
		if (TallenorMainController.Instance != null)
		{
			pop.transform.SetParent(TallenorMainController.Canvas_UI.transform, false);
		}
		pop.AddComponent<Text>().text = msg;
		Object.Destroy(pop, time);
	}
}
