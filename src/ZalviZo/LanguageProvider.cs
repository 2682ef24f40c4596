using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace ZalviZo
{
    /// <summary>
    /// Marks a serialized string that holds a Language.json key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NamedTextAttribute : Attribute
    {
    }

    /// <summary>
    /// Texts by key from Resources/Language.json, loaded on first use.
    /// </summary>
    public class LanguageProvider : Singleton<LanguageProvider>
    {
        private Dictionary<string, string> m_texts;

        private Dictionary<string, string> Texts
        {
            get
            {
                if (m_texts == null)
                {
                    m_texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(((TextAsset)Resources.Load("Language")).text);
                }
                return m_texts;
            }
        }

        /// <summary>
        /// The text of the key, or the key itself when it is unknown.
        /// </summary>
        public string GetNamedTextImmediate(string key)
        {
            string text;
            return key != null && Texts.TryGetValue(key, out text) ? text : key;
        }

        public bool HasNamedText(string key)
        {
            return key != null && Texts.ContainsKey(key);
        }
    }
}
