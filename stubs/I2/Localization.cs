// Stand-in for the I2 Localization asset (namespace I2.Loc). Only the members the game's scripts
// call are provided: ScriptLocalization.Get(term) and LocalizationManager.CurrentLanguageCode,
// which is saved in PlayerPrefs.
// Terms are read once, lazily, from Resources/I2Languages.tsv next to the running program
// (a header "Key<TAB>en<TAB>ja<TAB>zh-CN<TAB>zh-TW<TAB>ko", then one tab-separated row per term).
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        const string DefaultLanguageCode = "en";
        const string LanguageCodeKey = "I2.Loc.CurrentLanguageCode";

        /// <summary>
        /// The language Get translates into, kept in PlayerPrefs so that it lasts to the next launch
        /// (English for a save that has none). A code that is not a column of the table is kept as
        /// set, and Get then answers in English.
        /// </summary>
        public static string CurrentLanguageCode
        {
            get { return PlayerPrefs.GetString(LanguageCodeKey, DefaultLanguageCode); }
            set { PlayerPrefs.SetString(LanguageCodeKey, string.IsNullOrEmpty(value) ? DefaultLanguageCode : value); }
        }

        static readonly object loadLock = new object();
        static bool loaded;
        static Dictionary<string, int> columns;        // language code -> cell index
        static Dictionary<string, string[]> terms;     // term -> cells (index 0 is the key)

        public static string TablePath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.tsv"); }
        }

        /// <summary>
        /// The translation of a term in the current language; the English text when that cell is
        /// empty or the language is unknown; null for a term the table does not have.
        /// </summary>
        public static string GetTranslation(string term)
        {
            if (term == null)
            {
                return null;
            }
            EnsureLoaded();
            string[] cells;
            if (!terms.TryGetValue(term, out cells))
            {
                return null;
            }
            string text = Cell(cells, CurrentLanguageCode);
            if (string.IsNullOrEmpty(text))
            {
                text = Cell(cells, DefaultLanguageCode);
            }
            return text;
        }

        static string Cell(string[] cells, string languageCode)
        {
            int index;
            if (languageCode == null || !columns.TryGetValue(languageCode, out index))
            {
                return null;
            }
            return index < cells.Length ? cells[index] : null;
        }

        static void EnsureLoaded()
        {
            if (loaded)
            {
                return;
            }
            lock (loadLock)
            {
                if (loaded)
                {
                    return;
                }
                var newColumns = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                var newTerms = new Dictionary<string, string[]>(StringComparer.Ordinal);
                string path = TablePath;
                if (File.Exists(path))
                {
                    string[] lines = File.ReadAllLines(path);
                    if (lines.Length > 0)
                    {
                        string[] header = lines[0].TrimEnd('\r').Split('\t');
                        for (int i = 1; i < header.Length; i++)
                        {
                            string code = header[i].Trim();
                            if (code.Length > 0 && !newColumns.ContainsKey(code))
                            {
                                newColumns[code] = i;
                            }
                        }
                        for (int l = 1; l < lines.Length; l++)
                        {
                            string line = lines[l].TrimEnd('\r');
                            if (line.Length == 0)
                            {
                                continue;
                            }
                            string[] cells = line.Split('\t');
                            if (cells[0].Length > 0)
                            {
                                newTerms[cells[0]] = cells;
                            }
                        }
                    }
                }
                else
                {
                    Console.Error.WriteLine("[I2] missing " + path);
                }
                columns = newColumns;
                terms = newTerms;
                loaded = true;
            }
        }
    }

    public static class ScriptLocalization
    {
        /// <summary>
        /// The term's text in LocalizationManager.CurrentLanguageCode (English fallback), or null
        /// if the term is unknown.
        /// </summary>
        public static string Get(string term)
        {
            return LocalizationManager.GetTranslation(term);
        }
    }
}
