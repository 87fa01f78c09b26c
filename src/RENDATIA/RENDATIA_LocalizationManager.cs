/*
 * Loads the current language's strings into a dictionary in DoAwake, or on the first lookup if
 * that comes earlier, and answers lookups from it. Each load reads the whole file again and
 * replaces the dictionary. It then sets isInit and raises OnLanguageLoaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RENDATIA
{
    /// <summary>
    /// Strings of the current language, read from Languages/&lt;language&gt;.txt beside the game
    /// (one "key=value" a line). A key with no string answers itself.
    /// </summary>
    public class RENDATIA_LocalizationManager : GlobalSingletonBehaviour<RENDATIA_LocalizationManager>
    {
        [SerializeField] private string language = "English";

        private Dictionary<string, string> strings;

        public bool isInit;

        public event Action OnLanguageLoaded;
        public event Action OnLanguageChanged;

        public override void DoAwake()
        {
            LoadLanguage();
        }

        public string GetLocalizedString(string key)
        {
            if (strings == null)
            {
                LoadLanguage();
            }

            string value;
            // A null key, or one not in the file, returns the key itself, so a missing string
            // shows on screen as its key.
            if (key != null && strings.TryGetValue(key, out value))
            {
                return value;
            }
            return key;
        }

        private void LoadLanguage()
        {
            // GAME_LANGUAGE, when set, wins over the serialized language. With no variable and the
            // default, the file is Languages/English.txt under the application's base directory.
            string chosen = Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? language;
            string path = Path.Combine(AppContext.BaseDirectory, "Languages", chosen + ".txt");
            // The dictionary is replaced before reading. A missing file leaves it empty rather
            // than null, and every lookup then returns its key.
            strings = new Dictionary<string, string>();

            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int split = line.IndexOf('=');
                    // split > 0 skips lines with no '=' or starting with it, and a leading '#'
                    // marks a comment. Only the first '=' splits, so 'title = Ship = 1' maps
                    // 'title' to 'Ship = 1'. A repeated key keeps its last value.
                    if (split > 0 && !line.StartsWith("#"))
                    {
                        strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                    }
                }
            }
            else
            {
                Debug.LogWarning("Language file not found: " + path);
            }

            isInit = true;
            // A handler subscribed after the first load misses it and can check isInit instead.
            if (OnLanguageLoaded != null)
            {
                OnLanguageLoaded();
            }
        }
    }
}
