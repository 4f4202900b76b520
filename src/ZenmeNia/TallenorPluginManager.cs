using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Android;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// The device plug-ins: the device's language.
	/// </summary>
	public class TallenorPluginManager : MonoBehaviour
	{
		public TallenorLanguage Language
		{
			get
			{
				switch (Application.systemLanguage)
				{
					case SystemLanguage.ChineseSimplified:
					case SystemLanguage.Chinese:
						return TallenorLanguage.ChineseSimplified;
					case SystemLanguage.ChineseTraditional:
						return TallenorLanguage.ChineseTraditional;
					default:
						return TallenorLanguage.English;
				}
			}
		}

		/// <summary>
		/// Asks the player for an Android permission, showing the rationale, and answers whether it
		/// is granted. Other platforms need no such permission and answer granted at once.
		/// </summary>
		public IEnumerator RequestPermission(string permission, string rationale, Action<bool> onResult)
		{
			if (Application.platform != RuntimePlatform.Android || Permission.HasUserAuthorizedPermission(permission))
			{
				onResult(true);
				yield break;
			}
			Debug.Log("permission: " + permission + " (" + rationale + ")");
			Permission.RequestUserPermission(permission);
			// The system dialog answers on a later frame.
			yield return null;
			onResult(Permission.HasUserAuthorizedPermission(permission));
		}
	}
}
