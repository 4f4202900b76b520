namespace Game
{
	/// <summary>
	/// The phases of rolling and cutting the doughnut dough: waiting for the dough to come in,
	/// rolling it flat by dragging, then cutting the rings with the cutter.
	/// </summary>
	public enum FlattenDoughStatus
	{
		Init,
		Flatten,
		Cut
	}
}
