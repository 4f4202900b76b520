namespace ZenmeNia
{
	/// <summary>
	/// The player's dress-up unlocks. The contest's challenge slots inject it; none of its members
	/// are used yet.
	/// </summary>
	public class TallenorDressStateModel
	{
	}
}
