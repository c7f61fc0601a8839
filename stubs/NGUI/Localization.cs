// Stand-in for NGUI's Localization (a language and texts by key, read from Resources/Localization.csv), written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class Localization : MonoBehaviour
{
    static Localization mInstance;
    static string mLanguage;

    // Read once: the language names from the header, and each key's row of texts in that order.
    static bool mLoaded;
    static readonly List<string> mLanguages = new List<string>();
    static readonly Dictionary<string, string[]> mTexts = new Dictionary<string, string[]>();

    public string startingLanguage = "English";

    // The component on the persistent "Localization" object, made on first use.
    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("Localization");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<Localization>();
            }
            return mInstance;
        }
    }

    // The language set last; before one is set, the instance's startingLanguage, else the file's first language.
    public static string language
    {
        get
        {
            if (!string.IsNullOrEmpty(mLanguage)) return mLanguage;
            if (mInstance != null && !string.IsNullOrEmpty(mInstance.startingLanguage)) return mInstance.startingLanguage;
            Load();
            return mLanguages.Count > 0 ? mLanguages[0] : "English";
        }
        set
        {
            mLanguage = value;
        }
    }

    // The current language's text for the key, or the key itself when there is none.
    public static string Get(string key)
    {
        if (string.IsNullOrEmpty(key)) return key;
        Load();
        string[] row;
        if (!mTexts.TryGetValue(key, out row)) return key;
        int column = mLanguages.IndexOf(language);
        if (column < 0 || column >= row.Length || string.IsNullOrEmpty(row[column])) return key;
        return row[column];
    }

    static void Load()
    {
        if (mLoaded) return;
        mLoaded = true;
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv");
        if (!File.Exists(path))
        {
            Debug.LogWarning("Localization: " + path + " not found; keys are shown instead of texts");
            return;
        }
        List<List<string>> rows = ParseCsv(File.ReadAllText(path));
        if (rows.Count == 0) return;
        for (int i = 1; i < rows[0].Count; i++) mLanguages.Add(rows[0][i].Trim());
        for (int r = 1; r < rows.Count; r++)
        {
            List<string> fields = rows[r];
            if (fields.Count == 0 || string.IsNullOrEmpty(fields[0])) continue;
            mTexts[fields[0]] = fields.GetRange(1, fields.Count - 1).ToArray();
        }
    }

    // Splits comma-separated text into rows of fields; a quoted field may hold commas, line breaks and "" for a quote.
    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        bool rowHasData = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
                rowHasData = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Clear();
                rowHasData = true;
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                if (rowHasData || field.Length > 0)
                {
                    row.Add(field.ToString());
                    rows.Add(row);
                }
                row = new List<string>();
                field.Clear();
                rowHasData = false;
            }
            else
            {
                field.Append(c);
                rowHasData = true;
            }
        }
        if (rowHasData || field.Length > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
