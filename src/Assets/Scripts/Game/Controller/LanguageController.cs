/*
 * Holds one lookup map for the language selected in user settings and translates keys through it.
 * On startup, and whenever a language-change event fires, the stored language is compared with the
 * current one. If they differ, the map is rebuilt from every named row of the Google2u
 * localization table, with escape sequences unescaped, and a localization-changed event is
 * published. Lookups upper-case the key, return "#" plus the key when it is missing, and replace
 * up to five positional tokens. The overload that takes an explicit language reads the table
 * directly and leaves the map untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Google2u;

public class Localizer : Singleton<Localizer> {
	[Serializable]
	public enum Language { None = -1, en, de, ar, bg, zhTW, zhCN, cs, da, nl, fi, fr, hu, id, ga, it, ja, ko, no, pl, pt, ro, ru, es, sv };

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static Language activeLanguage;
	public static Language CurrentLanguage { get { return activeLanguage; } private set { activeLanguage = value; } }

	private Dictionary<string, string> activeLocalizationMap = new Dictionary<string, string>();

	protected override void Initialize() {
		// Starting at None forces the first switch to load a file, unless the saved language is
		// also None; then the map stays empty and every lookup returns "#KEY".
		CurrentLanguage = Language.None;

		EventBus.AddListener(GameEvent.LanguageChange, SwitchActiveLanguage);
		SwitchActiveLanguage();
	}

	public static string Translate(string key) { return Translate(key, (List<string>)null); }
	public static string Translate(string key, List<string> tokenList) { return Instance.GetActiveMapping(key, tokenList); }
	/// <summary>
	/// For None the key itself is returned untranslated.
	/// </summary>
	public static string Translate(string key, Language language) {
		if (language == Language.None) { return key; }
		else return Instance.GetActiveMapping(key, language); }

	/// <summary>
	/// The generic Enum.TryParse here is case-sensitive and also accepts numeric strings. For
	/// example, "3" parses to bg, and an undefined number such as "99" still succeeds.
	/// </summary>
	public static Language ParseLanguage(string languageString) {
		Language language;
		if(Enum.TryParse<Language>(languageString, out language)) {
			return language;
		}
		else {
			return Language.None;
		}
	}

	private void SwitchActiveLanguage() {
		Language language = SettingsManager.UserSettingsStore.Data.Game.Language;
		if (CurrentLanguage != language) {
			LoadLanguageFile(language);
			EventBus.Publish(GameEvent.LocalizationLanguageChanged);
		}
	}

	/// <summary>
	/// Rows with empty names are skipped, and Add throws if two rows share a name. Lookups
	/// upper-case their key, so only upper-case row names can be found.
	/// </summary>
	private void LoadLanguageFile(Language language) {
		CurrentLanguage = language;
		activeLocalizationMap.Clear();

		LocalizationTableRow currentRow = null;
		for(int i = 0; i < LocalizationTable.Instance.rowNames.Length; i++) {
			if(string.IsNullOrEmpty(LocalizationTable.Instance.rowNames[i])) {
				continue;
			}
			currentRow = LocalizationTable.Instance.GetRow(LocalizationTable.Instance.rowNames[i]);

			activeLocalizationMap.Add(LocalizationTable.Instance.rowNames[i], GetLanguageRowString(currentRow, CurrentLanguage));
		}
	}

	private string GetLanguageRowString(LocalizationTableRow row, Language language) {
		switch (language) {
			case Language.en:
				return GetDeserialized(row._en);
			case Language.de:
				return GetDeserialized(row._de);
			case Language.ar:
				return GetDeserialized(row._ar);
			case Language.bg:
				return GetDeserialized(row._bg);
			case Language.zhTW:
				return GetDeserialized(row._zhTW);
			case Language.zhCN:
				return GetDeserialized(row._zhCN);
			case Language.cs:
				return GetDeserialized(row._cs);
			case Language.da:
				return GetDeserialized(row._da);
			case Language.nl:
				return GetDeserialized(row._nl);
			case Language.fi:
				return GetDeserialized(row._fi);
			case Language.fr:
				return GetDeserialized(row._fr);
			case Language.hu:
				return GetDeserialized(row._hu);
			case Language.id:
				return GetDeserialized(row._id);
			case Language.ga:
				return GetDeserialized(row._ga);
			case Language.it:
				return GetDeserialized(row._it);
			case Language.ja:
				return GetDeserialized(row._ja);
			case Language.ko:
				return GetDeserialized(row._ko);
			case Language.no:
				return GetDeserialized(row._no);
			case Language.pl:
				return GetDeserialized(row._pl);
			case Language.pt:
				return GetDeserialized(row._pt);
			case Language.ro:
				return GetDeserialized(row._ro);
			case Language.ru:
				return GetDeserialized(row._ru);
			case Language.es:
				return GetDeserialized(row._es);
			case Language.sv:
				return GetDeserialized(row._sv);
			// None reads the test column.
			case Language.None:
				return GetDeserialized(row._test);
			default:
				return "#LANG";
		}
	}

	/// <summary>
	/// Turns the two-character sequences backslash-n and backslash-t into real newline and tab
	/// characters, so "A\\nB" becomes A, a line break, then B.
	/// </summary>
	private string GetDeserialized(string raw) {
		raw = raw.Replace("\\n", "\n");
		raw = raw.Replace("\\t", "\t");

		return raw;
	}

	/// <summary>
	/// Example: if row "SCORE" maps to "{a} of {b}", then Translate("score", ["3","5"]) gives "3 of
	/// 5".
	/// </summary>
	private string GetActiveMapping(string rowID, List<string> tokenList) {
		rowID = rowID.ToUpper();
		if (activeLocalizationMap.ContainsKey(rowID)) {
			if(tokenList != null && tokenList.Count > 0) {
				return ReplaceTokensInString(activeLocalizationMap[rowID], tokenList);
			}
			return activeLocalizationMap[rowID];
		}
		return "#" + rowID;
	}

	/// <summary>
	/// Fetches the row by upper-cased id from the table and returns its text in the requested
	/// language, or "#ID" when no row is returned.
	/// </summary>
	private string GetActiveMapping(string rowID, Language language) {
		rowID = rowID.ToUpper();
		LocalizationTableRow currentRow = null;
		for (int i = 0; i < LocalizationTable.Instance.rowNames.Length; i++) {
			currentRow = LocalizationTable.Instance.GetRow(rowID);
			if (currentRow != null) {
				return GetLanguageRowString(currentRow, language);
			}
		}
		return "#" + rowID;
	}

	private string ReplaceTokensInString(string input, List<string> tokens) {
		for (int i = 0; i < tokens.Count; i++) {
			// Null or empty tokens are skipped, so their placeholder stays visible in the output.
			if(!string.IsNullOrEmpty(tokens[i])){
				input = input.Replace(GetToken(i), tokens[i]);
			}
		}
		return input;
	}

	/// <summary>
	/// Index 0 maps to {a} through index 4 to {e}; any later index maps to {z}.
	/// </summary>
	private string GetToken(int index) {
		switch (index) {
			case 0:
				return "{a}";
			case 1:
				return "{b}";
			case 2:
				return "{c}";
			case 3:
				return "{d}";
			case 4:
				return "{e}";
			default:
				//Cannot have more than 5 tokens in a loaded string.
				return "{z}";
		}
	}
}
