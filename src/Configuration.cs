using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's tuning, read on first use from Resources/Configuration.json.
/// </summary>
public class Configuration
{
    private static Configuration s_current;

    public static Configuration Current
    {
        get
        {
            if (s_current == null)
            {
                s_current = JsonConvert.DeserializeObject<Configuration>(((TextAsset)Resources.Load("Configuration")).text);
            }
            return s_current;
        }
    }

    public MiscData MiscData;
    public List<ShopItemPack> ShopItemPacks;
}

public class MiscData
{
    public List<float> DailyChallengeFindMoveChances;
    public double HoursBetweenFindingMovesWhenLoggedOut;
    public LoadingScreenData LoadingScreenData;
    /// <summary>
    /// The level to complete to unlock each TeamplayUnlockHandler.Feature, by its name.
    /// </summary>
    public Dictionary<string, int> TeamplayFeatureUnlockLevels;
}

public class ShopItemPack
{
    public string IconTextureID;
    public string Title;
    public string UnlockPopupTitle;
    public string UnlockPopupDescription;
}

/// <summary>
/// A date window; either end may be left open.
/// </summary>
public class EligibilityCondition
{
    public DateTime? StartDate;
    public DateTime? EndDate;

    public bool GetIsValid()
    {
        DateTime now = DateTime.UtcNow;
        return (StartDate == null || now >= StartDate.Value) && (EndDate == null || now < EndDate.Value);
    }
}
