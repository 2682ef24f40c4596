/*
 * Serializable list of loading-screen entries, read from JSON through opt-in properties, with a
 * random pick among entries that pass their checks. GetItem filters each entry, then chooses
 * uniformly among the survivors, and falls back to any entry when none pass.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalviZo;

[JsonObject(MemberSerialization.OptIn)]
public class LoadingScreenData
{
    [SerializeField]
    [JsonProperty]
    private List<LoadingScreenItem> m_loadingScreenItems = new List<LoadingScreenItem>();

    public List<LoadingScreenItem> GetLoadingScreenItems()
    {
        return m_loadingScreenItems;
    }

    public LoadingScreenItem GetItem()
    {
        List<LoadingScreenItem> results = new List<LoadingScreenItem>();

        foreach (LoadingScreenItem item in m_loadingScreenItems)
        {
            bool isEligible = true;
            // The text and texture checks also sit inside this block, so an entry with a null
            // condition list skips every check and is always eligible.
            if (item.m_eligibilityConditions != null)
            {
                foreach (EligibilityCondition condition in item.m_eligibilityConditions)
                {
                    if (condition.GetIsValid() == false)
                    {
                        isEligible = false;
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(item.m_namedTextKey) && !Singleton<LanguageProvider>.Instance.HasNamedText(item.m_namedTextKey))
                {
                    isEligible = false;
                }
                // The texture must be found either in the asset catalogue or as a Resources asset
                // under the same key.
                if (Singleton<AssetVersionCatalogue>.Instance.GetAssetFromName(item.m_textureKey) == null 
                    && Resources.Load(item.m_textureKey) == null)
                {
                    isEligible = false;
                }
            }

            if (isEligible)
            {
                results.Add(item);
            }
        }

        if (results.Count > 0)
        {
            return results[Random.Range(0,results.Count)];
        }

        // When no entry passed, one is still picked from the full list, so a non-empty list never
        // yields null.
        if (m_loadingScreenItems.Count > 0)
        {
            return m_loadingScreenItems[Random.Range(0, m_loadingScreenItems.Count)];
        }

        return null;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class LoadingScreenItem
    {
        [JsonProperty]
        public string m_namedTextKey;
        [JsonProperty]
        public string m_textureKey;
        [JsonProperty]
        public List<EligibilityCondition> m_eligibilityConditions;
    }
}
