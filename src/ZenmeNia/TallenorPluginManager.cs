using UnityEngine;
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
		/// Asks the platform for the game's local notifications; the platform is not reached here,
		/// the request is written to the log.
		/// </summary>
		public void RegisterNotifications()
		{
			Debug.Log("notifications: registered");
		}
	}
}
