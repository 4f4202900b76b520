namespace Game
{
	/// <summary>
	/// Where a fruit cutting step stands: None until the camera (or the knife) is in place, so
	/// drags then do nothing; Cut while the knife takes drags; Push once the pieces are swept into
	/// the bowl.
	/// </summary>
	public enum FruitCutStep
	{
		None,
		Cut,
		Push,
	}
}
