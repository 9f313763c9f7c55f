// Small working replacement of the NGUI widget library: Localization (CSV text: a key column, then one column a language).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages = new string[0];
	static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static string mLanguage;
	static int mColumn = -1;

	/// <summary>The selected language; setting a known one (or any, before loading) sends "OnLocalize" to every active object.</summary>
	public static string language
	{
		get
		{
			if (mLanguage == null) mLanguage = PlayerPrefs.GetString("Language", mLanguages.Length > 0 ? mLanguages[0] : null);
			return mLanguage;
		}
		set
		{
			if (string.IsNullOrEmpty(value) || value == mLanguage) return;
			int col = System.Array.IndexOf(mLanguages, value);
			if (col < 0 && mLanguages.Length > 0) return;
			mLanguage = value;
			mColumn = col;
			PlayerPrefs.SetString("Language", value);
			UIRoot.Broadcast("OnLocalize");
		}
	}

	public static bool LoadCSV(TextAsset asset) => asset != null && LoadCSV(asset.text);

	static bool LoadCSV(string text)
	{
		var rows = ReadCSV(text);
		if (rows.Count == 0 || rows[0].Count < 2 || rows[0][0].Trim() != "KEY") return false;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ConvertAll(s => s.Trim()).ToArray();
		mDictionary.Clear();
		for (int i = 1; i < rows.Count; ++i)
		{
			var row = rows[i];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			var texts = new string[mLanguages.Length];
			for (int c = 0; c < texts.Length; ++c) texts[c] = c + 1 < row.Count ? row[c + 1] : null;
			mDictionary[row[0].Trim()] = texts;
		}
		mColumn = System.Array.IndexOf(mLanguages, language);
		if (mColumn < 0) { mColumn = 0; mLanguage = mLanguages[0]; }
		return true;
	}

	/// <summary>The selected language's text for the key (the key itself when there is none).</summary>
	public static string Get(string key)
	{
		if (key == null) return null;
		if (mColumn >= 0 && mDictionary.TryGetValue(key, out var texts) && mColumn < texts.Length && !string.IsNullOrEmpty(texts[mColumn])) return texts[mColumn];
		return key;
	}

	/// <summary>Rows of fields: commas split, quoted fields keep commas, line breaks and doubled quotes; "\n" in a field is a line break.</summary>
	static List<List<string>> ReadCSV(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') { quoted = true; any = true; }
			else if (c == ',') { row.Add(field.ToString().Replace("\\n", "\n")); field.Clear(); any = true; }
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				if (any || field.Length > 0) { row.Add(field.ToString().Replace("\\n", "\n")); rows.Add(row); }
				row = new List<string>(); field.Clear(); any = false;
			}
			else { field.Append(c); any = true; }
		}
		if (any || field.Length > 0) { row.Add(field.ToString().Replace("\\n", "\n")); rows.Add(row); }
		return rows;
	}
}
