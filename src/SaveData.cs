using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using ZalviZo;

/// <summary>
/// The player's saved models, kept in persistentDataPath/save.json.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class SaveData : Singleton<SaveData>
{
    public enum SaveType
    {
        SyncUpToServer
    }

    [JsonProperty]
    public SettingsModel SettingsModel = new SettingsModel();
    [JsonProperty]
    public StatusModel StatusModel = new StatusModel();
    [JsonProperty]
    public BoostModel BoostModel = new BoostModel();
    [JsonProperty]
    public AchievementsModel AchievementsModel = new AchievementsModel();

    public bool Initialised { get; private set; }

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    void Awake()
    {
        if (File.Exists(FilePath))
        {
            JsonConvert.PopulateObject(File.ReadAllText(FilePath), this);
        }
        Initialised = true;
    }

    public void SaveModels(SaveType saveType, bool immediate)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(this));
    }
}

public class SettingsModel
{
    public int OfflineDailyBoardIndex;
    public bool UnlimitedDailyChallengePlays;
    public DateTime? MultiplayerLevelLastPlayed;
    public DateTime? LastSessionDate;
}

public class StatusModel
{
    public const int MaximumLives = 5;

    public int BankedMoves;
    public int Lives = MaximumLives;
    public int SoftCurrency;
    public int HardCurrency;
    public int HighestLevelCompleted;

    public void GiveLives(int count)
    {
        Lives += count;
    }

    public void ReplenishLives(bool notify)
    {
        Lives = Math.Max(Lives, MaximumLives);
    }
}

public class BoostModel
{
    public bool SwapPieceBoostWasRecharged;
    public DateTime SwapPiecesBoostRegenTime;
    public bool RemovePieceBoostWasRecharged;
    public DateTime RemovePieceBoostRegenTime;
    public int FreeContinues;
}

public class AchievementsModel
{
    public Dictionary<string, AchievementInstance> AchievementsById = new Dictionary<string, AchievementInstance>();
}

public class AchievementInstance
{
    public string NameKey;
    public bool IsComplete;
    public bool HasPlayerClaimedReward;
}
