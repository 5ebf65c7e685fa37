// Stand-in for the I2 Localization plugin: terms read from the game's terms file (CSV: Key, then a column per language, English first).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc {
	public static class LocalizationManager {
		public static string CurrentLanguage = "English";
		static string file;
		static List<string> languages;                   // the header: Key, English, ...
		static Dictionary<string, List<string>> terms;   // term -> its row

		// Path of the terms file (data/terms.csv); set by the host, read on the first lookup.
		public static string TermsFile {
			set { file = value; terms = null; }
		}

		// The term's text in the current language, else in English, else the term itself.
		internal static string Get(string term) {
			if (terms == null) Load();
			List<string> row;
			if (!terms.TryGetValue(term, out row)) return term;
			int i = languages.IndexOf(CurrentLanguage);
			return i > 0 && i < row.Count && row[i] != string.Empty ? row[i] : row[1];
		}

		static void Load() {
			List<List<string>> rows = Parse(File.ReadAllText(file));
			languages = rows[0];
			terms = new Dictionary<string, List<string>>();
			for (int i = 1; i < rows.Count; i++)
				if (rows[i].Count > 1) terms[rows[i][0]] = rows[i];
		}

		// CSV: fields split by commas; a quoted field may hold commas, line breaks and "" for a quote.
		static List<List<string>> Parse(string s) {
			var rows = new List<List<string>>();
			var row = new List<string>();
			var f = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (quoted) {
					if (c != '"') f.Append(c);
					else if (i + 1 < s.Length && s[i + 1] == '"') { f.Append(c); i++; }
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == ',' || c == '\n') {
					row.Add(f.ToString());
					f.Clear();
					if (c == '\n') { rows.Add(row); row = new List<string>(); }
				}
				else if (c != '\r') f.Append(c);
			}
			row.Add(f.ToString());
			rows.Add(row);
			return rows;
		}
	}

	public static class ScriptLocalization {
		public static string Get(string Term) { return LocalizationManager.Get(Term); }

		public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL) { return LocalizationManager.Get(Term); }
	}
}
