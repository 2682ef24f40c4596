using System.Collections;
using System.Collections.Generic;
using ZalviZo;
using Parse;
using UnityEngine;

/// <summary>
/// Manages the daily challenge, which contributes extra moves to the daily
/// level.
/// 
/// Keeps track of whether or not today's daily challenge level has been
/// played by the user.
/// 
/// Keeps track of whether or not the user has played any games today, so the
/// next time they log in it will provide a new level.
/// </summary>
public class DailyChallengeManager : Singleton<DailyChallengeManager>
{
    [SerializeField]
    MapTemplate m_builtInMultiplayerLevels;
    MapTemplate m_currentMultiplayerLevels;

    // Get index into list of daily level
    public int GetTodaysBoardIndex()
    {
        if (TeamManager.Instance.IsMemberOfTeam)
        {
            return TeamManager.Instance.CurrentTeam.BoardIndex;
        }
        else
        {
            return SaveData.Instance.SettingsModel.OfflineDailyBoardIndex;
        }
    }

    // Get the daily level
    public BoardTemplate GetTodaysLevel()
    {
        // The modulo wraps the index, so with 30 levels an index of 31 selects board 1. A level
        // count of zero would throw.
        int dailyBoardIndex = GetTodaysBoardIndex() % m_currentMultiplayerLevels.TotalNumberOfLevels();
        return m_currentMultiplayerLevels.GetBoardForLevelIndex(dailyBoardIndex);
    }

    // Get tomorrow's level
    public BoardTemplate GetTomorrowsLevel()
    {
        // Tomorrow is simply the next board, wrapped the same way, so index 29 of 30 levels gives
        // board 0.
        int dailyBoardIndex = (GetTodaysBoardIndex() + 1) % m_currentMultiplayerLevels.TotalNumberOfLevels();
        return m_currentMultiplayerLevels.GetBoardForLevelIndex(dailyBoardIndex);
    }

    // Get the total number of moves for today
    public int GetTodaysTotalMoveCount()
    {
        return GetTodaysLevel().m_ruleData.m_numberOfMoves + GetTodaysMoveCountContributed();
    }

    // Get the total number of moves for tomorrow
    public int GetTomorrowsTotalMoveCount()
    {
        return GetTomorrowsLevel().m_ruleData.m_numberOfMoves + GetTomorrowsMoveCountContributed();
    }

    // Get the number of moves the daily challenge found today
    public int GetTodaysMoveCountContributed()
    {
        if (TeamManager.Instance.IsMemberOfTeam)
        {
            return TeamManager.Instance.CurrentTeam.GetMovesContributedForToday();
        }
        else if (ParseStateManager.Instance.IsLoggedInToParse) //Individual users
        {
            return RemoteData.Instance.Model.ExtraDailyChallengeMoves;
        }
        else
        {
            return 0;
        }
    }
    
    // Get the number of moves the daily challenge found for tomorrow
    public int GetTomorrowsMoveCountContributed()
    {
        int numMoves = 0;
        if (ParseStateManager.Instance.IsLoggedInToParse)
        {
            // Moves you have found count towards the number of moves.
            numMoves = RemoteData.Instance.Model.MultiplayerMovesFound;

            // Consider members of your team and their moves
            if (TeamManager.Instance.IsMemberOfTeam && TeamManager.Instance.TeamMembers != null)
            {
                foreach (ParseUser member in TeamManager.Instance.TeamMembers)
                {
                    PlayerRemoteModel rm = null;
                    if (member.TryGetValue("remoteModel", out rm))
                    {
                        numMoves += rm.MultiplayerMovesFound;
                    }
                }
            }
        }

        return numMoves;
    }

    // Check to see if the player has played today
    public bool GetTodaysLevelWasPlayed()
    {
        // The unlimited-plays setting makes the level always count as unplayed.
        if (SaveData.Instance.SettingsModel.UnlimitedDailyChallengePlays)
        {
            return false;
        }

        // Dates compare by UTC calendar day, so the level unlocks again at UTC midnight, not at
        // local midnight. A null last-played date means never played.
        if (ParseStateManager.Instance.IsAuthenticated)
        {
            return RemoteData.Instance.Model.MultiplayerLevelLastPlayed != null &&
                RemoteData.Instance.Model.MultiplayerLevelLastPlayed.Value.Date == System.DateTime.UtcNow.Date;
        }
        else
        {
            return SaveData.Instance.SettingsModel.MultiplayerLevelLastPlayed != null && 
                SaveData.Instance.SettingsModel.MultiplayerLevelLastPlayed.Value.Date == System.DateTime.UtcNow.Date;
        }
    }

    // Mark today's level as played
    public IEnumerator SetTodaysLevelWasPlayed()
    {
        // Authenticated players record the play on the server and then refresh, so the server date
        // is read back rather than set locally.
        if (ParseStateManager.Instance.IsAuthenticated)
        {
            ParseCloudCallWaiter<Dictionary<string, object>> callWaiter = new ParseCloudCallWaiter<Dictionary<string, object>>(
                "playedMultiplayer");
            while (!callWaiter.IsDone())
            {
                yield return null;
            }

            // Refresh
            yield return StartCoroutine(RemoteData.Instance.Refresh());
        }
        else
        {
            SaveData.Instance.SettingsModel.MultiplayerLevelLastPlayed = System.DateTime.UtcNow;
            SaveData.Instance.SaveModels(SaveData.SaveType.SyncUpToServer, false);
        }
    }

    void Awake()
    {
        // Starts from the built-in level set; a downloaded "MultiplayerAssets" bundle replaces it
        // on load and is reverted on unload.
        NewSessionDetector.Instance.OnNewDaySessionStart += OnNewDayLaunched;

        m_currentMultiplayerLevels = m_builtInMultiplayerLevels;
        AssetVersionCatalogue.Instance.RegisterForAsset(
            "MultiplayerAssets",
            GotMultiplayerAssetData,
            UnloadMultiplayerAssetData);
    }

    private bool GotMultiplayerAssetData(DownloadableAsset da)
    {
        // Get the asset and load it
        Object loaded = AssetVersionCatalogue.Instance.LoadFromAssetBundles(m_builtInMultiplayerLevels.name);
        if (loaded is MapTemplate)
        {
            m_currentMultiplayerLevels = (MapTemplate)loaded;
            return true;
        }
        else
        {
            return false;
        }
    }

    private bool UnloadMultiplayerAssetData(DownloadableAsset da)
    {
        // Reset back to default
        m_currentMultiplayerLevels = m_builtInMultiplayerLevels;
        return true;
    }


    void OnNewDayLaunched()
    {
        // Only offline players advance here; logged-in teams take their index from the team.
        if (!ParseStateManager.Instance.IsLoggedInToParse)
        {
            ++SaveData.Instance.SettingsModel.OfflineDailyBoardIndex;
        }
    }
}
