using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The translated texts, read from the text asset "Localization" in Resources: one entry a line,
/// the key, a tab, then the text. A key on several lines is a list of texts. A key with no entry
/// stands for itself.
/// </summary>
public class LocalizationManager
{
    private static LocalizationManager _instance;
    private readonly Dictionary<string, List<string>> _texts = new Dictionary<string, List<string>>();

    public static LocalizationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LocalizationManager();
            }
            return _instance;
        }
    }

    private LocalizationManager()
    {
        TextAsset table = Resources.Load("Localization") as TextAsset;
        if (table == null)
        {
            return;
        }
        foreach (string line in table.text.Split('\n'))
        {
            int tab = line.IndexOf('\t');
            if (tab <= 0)
            {
                continue;
            }
            string key = line.Substring(0, tab);
            if (!_texts.ContainsKey(key))
            {
                _texts[key] = new List<string>();
            }
            _texts[key].Add(line.Substring(tab + 1).TrimEnd('\r'));
        }
    }

    public string GetLocalized(string key)
    {
        List<string> texts;
        return _texts.TryGetValue(key, out texts) ? texts[0] : key;
    }

    internal List<string> GetLocalizedList(string key)
    {
        List<string> texts;
        return _texts.TryGetValue(key, out texts) ? new List<string>(texts) : new List<string> { key };
    }
}
