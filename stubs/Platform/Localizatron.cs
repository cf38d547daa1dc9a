// Stand-in for the platform SDK's Localizatron: the game's strings from Resources/Localization/<lang>.txt, one
// `key=value` a line (`\n` in a value is a line break, `#` starts a comment line), with {name} placeholders. An unknown
// key gives the key itself.
using System.Collections.Generic;
using UnityEngine;

public class Localizatron : HESingleton<Localizatron>
{
    private Dictionary<string, string> _strings;

    public string Translate(string key)
    {
        if (_strings == null)
        {
            _strings = Load();
        }
        string value;
        return _strings.TryGetValue(key, out value) ? value : key;
    }

    public string Translate(string key, string name, string value)
    {
        return Translate(key).Replace("{" + name + "}", value);
    }

    public string Translate(string key, string[] names, string[] values)
    {
        string text = Translate(key);
        for (int i = 0; i < names.Length; i++)
        {
            text = text.Replace("{" + names[i] + "}", values[i]);
        }
        return text;
    }

    private static Dictionary<string, string> Load()
    {
        TextAsset file = Resources.Load<TextAsset>("Localization/" + LanguageName(Application.systemLanguage));
        if (file == null)
        {
            file = Resources.Load<TextAsset>("Localization/en-US");
        }
        Dictionary<string, string> strings = new Dictionary<string, string>();
        if (file != null)
        {
            foreach (string line in file.text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith("#"))
                {
                    strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }
        return strings;
    }

    private static string LanguageName(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return "zh-CN";
            case SystemLanguage.ChineseTraditional:
                return "zh-TW";
            case SystemLanguage.Japanese:
                return "ja-JP";
            case SystemLanguage.Korean:
                return "ko-KR";
            case SystemLanguage.French:
                return "fr-FR";
            case SystemLanguage.German:
                return "de-DE";
            case SystemLanguage.Spanish:
                return "es-ES";
            default:
                return "en-US";
        }
    }
}
