using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace ZalviZo
{
    /// <summary>
    /// Flags from Resources/AppConfiguration.json.
    /// </summary>
    public class AppConfiguration : Singleton<AppConfiguration>
    {
        private Dictionary<string, bool> m_values;

        public bool? GetConfigurationBool(string key)
        {
            if (m_values == null)
            {
                m_values = JsonConvert.DeserializeObject<Dictionary<string, bool>>(((TextAsset)Resources.Load("AppConfiguration")).text);
            }
            bool value;
            return m_values.TryGetValue(key, out value) ? value : (bool?)null;
        }
    }
}
