using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// Takes Game.TallenorAudioID, the game's own list of sound ids.
	/// </summary>
	public interface ITallenorAudioData
	{
		void InitAudioDatas ();

		string GetAudioName (Game.TallenorAudioID audioId);
	}
}
