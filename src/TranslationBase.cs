using System;
using System.Collections.Generic;
using UnityEngine;

//Texts of the game by key, from Resources/Translations: tab-separated lines "key, one text per language",
//the first line naming the languages. A text may hold {0}, {1}... filled from the arguments.
public class TranslationBase
{
    private static TranslationBase s_instance;

    private readonly string[] m_languages;
    private readonly Dictionary<string, string[]> m_texts = new Dictionary<string, string[]>();

    public static TranslationBase Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new TranslationBase();
            }
            return s_instance;
        }
    }

    private TranslationBase()
    {
        string[] lines = Resources.Load<TextAsset>("Translations").text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        m_languages = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] columns = lines[i].Split('\t');
            m_texts[columns[0]] = columns;
        }
    }

    //Language picked in the options, else the device's: "FR" for French, "EN" otherwise
    public static string LanguageCode()
    {
        return PlayerPrefs.GetString("Language", Application.systemLanguage == SystemLanguage.French ? "FR" : "EN");
    }

    //Text of key in the current language (English if it has none), or the key itself if unknown
    public string GetTranslationFor(string key, params string[] args)
    {
        string[] columns;
        if (!m_texts.TryGetValue(key, out columns))
        {
            return key;
        }

        int column = Array.IndexOf(m_languages, LanguageCode());
        string text = column > 0 && column < columns.Length ? columns[column] : columns[1];
        return args.Length > 0 ? string.Format(text, args) : text;
    }
}
