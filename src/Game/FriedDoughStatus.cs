namespace Game
{
	/// <summary>
	/// The phases of frying the doughnuts: the stove is not on yet, the rings go into the oil, the
	/// fried rings go onto the plate, and the stove is turned off.
	/// </summary>
	public enum FriedDoughStatus
	{
		Init,
		PutOli,
		PutPlate,
		Finish
	}
}
