/*
 * The game's texts in the current language, looked up by id or by key name from the language
 * table Resources/Data/Language/<Language>.json, loaded on first use.
 */
using System.Collections.Generic;
using Gravity;
using Gravity.DontDance;
using UnityEngine;

public enum Language
{
    CN,
    EN,
}

public class Localization
{
    static Localization instance;
    public static Localization Instance
    {
        // Built on the first read of Instance, when the constructor loads the whole language
        // table.
        get { return instance ?? (instance = new Localization()); }
    }

    public Language Language { get; private set; }

    readonly Dictionary<int, string> textById = new Dictionary<int, string>();
    readonly Dictionary<string, string> textByKey = new Dictionary<string, string>();

    Localization()
    {
        // Language is assigned only here, so the table loaded is always Language/CN.
        Language = Language.CN;
        var table = DataManager.Instance.Load<LanguageContainer>("Language/" + Language);
        // Seven sections are merged into the two maps. A null section counts as empty. A duplicate
        // ID or Key keeps the later section's text, so an ID found in both Menu and Store gives
        // Store's text.
        foreach (var list in new[] { table.Menu, table.Game, table.Tutorial, table.Hint, table.Enum, table.Data, table.Store })
        {
            foreach (var t in list ?? new List<Translation>())
            {
                textById[t.ID] = t.Text;
                if (t.Key != null)
                {
                    textByKey[t.Key] = t.Text;
                }
            }
        }
    }

    public string Get(int id)
    {
        string text;
        if (!textById.TryGetValue(id, out text))
        {
            Debug.LogWarningFormat("No text for id {0}", id);
        }
        // A missing id logs a warning and yields an empty string.
        return text ?? string.Empty;
    }

    public string Get(string key)
    {
        string text;
        if (!textByKey.TryGetValue(key, out text))
        {
            Debug.LogWarningFormat("No text for key {0}", key);
        }
        // A missing key yields the key itself, so the raw key shows on screen.
        return text ?? key;
    }
}
