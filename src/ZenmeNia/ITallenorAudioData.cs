using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// Takes Game.TallenorAudioID, whose values differ from the Fake enum of the same name.
	/// </summary>
	public interface ITallenorAudioData
	{
		void InitAudioDatas ();

		string GetAudioName (Game.TallenorAudioID audioId);
	}
}
