using System;
using System.Collections.Generic;
using System.IO;

namespace PELDEBEX.Client.Language
{
    public delegate void LanguageChangedDlg(object sender, string newLanguage);

    /// <summary>
    /// The client's texts, looked up by name or numeric id in a plain key=value file per language
    /// in the Languages folder beside the program.
    /// </summary>
    public static class LanguageService
    {
        private static Dictionary<string, string> m_strings = new Dictionary<string, string>();
        private static string m_language;

        public static event EventHandler<string> LanguageChanged;
        public static event LanguageChangedDlg OnLanguageChanged;

        /// <summary>True once a language's texts are loaded.</summary>
        public static bool Enabled => m_language != null;

        /// <summary>Setting another language loads its file and tells every open form.</summary>
        public static string Language
        {
            get { return m_language; }
            set
            {
                string file = Path.Combine(Path.GetDirectoryName(typeof(LanguageService).Assembly.Location), "Languages", value + ".txt");
                var strings = new Dictionary<string, string>();
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        strings[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
                m_strings = strings;
                m_language = value;
                LanguageChanged?.Invoke(null, value);
                OnLanguageChanged?.Invoke(null, value);
            }
        }

        /// <summary>The text of the key, or the key itself when the language has none.</summary>
        public static string GetString(string key)
        {
            string text;
            return m_strings.TryGetValue(key, out text) ? text : key;
        }

        public static string GetString(string key, params object[] args)
        {
            return string.Format(GetString(key), args);
        }

        public static string GetString(int id)
        {
            return GetString(id.ToString());
        }

        public static string GetString(int id, params object[] args)
        {
            return GetString(id.ToString(), args);
        }
    }
}
