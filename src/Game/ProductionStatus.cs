namespace Game
{
	/// <summary>
	/// Why the bakery was entered: a customer's order (Normal, the default), a task from the task
	/// list, or a dish for the contest.
	/// </summary>
	public enum ProductionStatus
	{
		Normal = 0,
		Task,
		Contest
	}
}
