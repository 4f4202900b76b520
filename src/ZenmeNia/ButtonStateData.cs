using System.Collections.Generic;

namespace ZenmeNia
{
	/// <summary>
	/// The buttons released for this run by a debug unlock, by their event name.
	/// </summary>
	public class ButtonStateData
	{
		static ButtonStateData s_Instance;

		public static ButtonStateData Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new ButtonStateData();
				}
				return s_Instance;
			}
		}

		readonly List<string> m_Released = new List<string>();

		public void AddRelease(string key)
		{
			if (!m_Released.Contains(key))
			{
				m_Released.Add(key);
			}
		}

		public void RemoveRelease(string key)
		{
			m_Released.Remove(key);
		}
	}
}
