namespace ZenmeNia
{
	/// <summary>
	/// Small data helpers.
	/// </summary>
	public static class TallenorData
	{
		/// <summary>
		/// An array of the given length with every element set to the value.
		/// </summary>
		public static T[] CreateArray<T>(int length, T value)
		{
			T[] array = new T[length];
			for (int i = 0; i < length; i++)
			{
				array[i] = value;
			}
			return array;
		}
	}
}
