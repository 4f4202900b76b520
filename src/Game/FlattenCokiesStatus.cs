namespace Game
{
	/// <summary>
	/// The phases of rolling and cutting the cookie dough: waiting for the dough to come in, rolling
	/// it flat by dragging, then cutting the cookies with the moulds.
	/// </summary>
	public enum FlattenCokiesStatus
	{
		Init,
		Flatten,
		Cut
	}
}
