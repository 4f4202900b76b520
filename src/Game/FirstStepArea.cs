namespace Game
{
	/// <summary>
	/// The work area of the bakery where a recipe's first production step stands.
	/// </summary>
	public enum FirstStepArea
	{
		StepArea_A,
		StepArea_B,
		StepArea_C,
		StepArea_D
	}
}
