using UnityEngine;

/// <summary>
/// Random numbers for the game, as the engine's Random gives them.
/// </summary>
public static class CCRandom
{
	/// <summary>
	/// A float from min to max, both included.
	/// </summary>
	public static float Range(float min, float max)
	{
		return Random.Range(min, max);
	}

	/// <summary>
	/// An int from min included to max excluded.
	/// </summary>
	public static int Range(int min, int max)
	{
		return Random.Range(min, max);
	}

	/// <summary>
	/// True or false, half the time each.
	/// </summary>
	public static bool Bool
	{
		get { return Random.Range(0, 2) == 0; }
	}
}
