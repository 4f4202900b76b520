using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A saved player role: whether it is the chosen one, its skin colour and what it wears.
	/// </summary>
	public class RecordRoleData
	{
		public bool isSelect;
		public int skinColorIndex;
		public List<string> dressList = new List<string>();
	}
}
