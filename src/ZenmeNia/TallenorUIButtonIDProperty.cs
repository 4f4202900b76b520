using System;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// The id a UI button carries, set on the button in the scene.
	/// </summary>
	[Serializable]
	public class TallenorUIButtonIDProperty
	{
		public TallenorUIButtonID ID = TallenorUIButtonID.None;
	}
}
