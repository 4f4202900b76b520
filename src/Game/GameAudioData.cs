using System;
using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The sound of each audio id: the clip under sound_effect/ named after the id.
	/// </summary>
	public class GameAudioData : ITallenorAudioData
	{
		readonly Dictionary<TallenorAudioID, string> m_AudioNames = new Dictionary<TallenorAudioID, string>();

		public void InitAudioDatas()
		{
			foreach (TallenorAudioID id in Enum.GetValues(typeof(TallenorAudioID)))
			{
				m_AudioNames[id] = "sound_effect/" + id.ToString().ToLowerInvariant();
			}
		}

		public string GetAudioName(TallenorAudioID audioId)
		{
			return m_AudioNames[audioId];
		}
	}
}
