using System;
using System.Collections.Generic;
using System.IO;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// The game's texts by key for the current language, from the table that ships with the
	/// scripts (GameLocalization.txt: a line a key, with its English and its Chinese text after
	/// tabs). A key the table does not hold comes back as itself.
	/// </summary>
	public static class GameLocalization
	{
		static Dictionary<string, string[]> s_Table;

		public static string Get(string key)
		{
			if (s_Table == null)
			{
				s_Table = new Dictionary<string, string[]>();
				string text = new StreamReader(typeof(GameLocalization).Assembly.GetManifestResourceStream("GameLocalization.txt")).ReadToEnd();
				foreach (string line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] row = line.Split('\t');
					s_Table[row[0]] = row;
				}
			}
			string[] texts;
			if (!s_Table.TryGetValue(key, out texts))
			{
				return key;
			}
			TallenorLanguage language = TallenorMainController.PluginManager.Language;
			return texts[language == TallenorLanguage.ChineseSimplified || language == TallenorLanguage.ChineseTraditional ? 2 : 1];
		}
	}
}
