/*
 * Checks how the daily challenge manager picks today's and tomorrow's boards, sums their move
 * counts from team and player data, records whether today's level was played, advances the offline
 * board on a new day and reads boards from a downloaded file. Each test builds state through the
 * scene helpers and then reads only the manager's getters. The expected numbers therefore come
 * from the scene's level set and the values passed to AddTeam and AddPlayer.
 */
using Parse;
using Xunit;

public class DailyChallengeTests : SceneTest
{
    [Fact]
    public void DailyLevel()
    {
        TeamModel team = Scene.AddTeam("Pals", 6, 3);
        Scene.AddPlayer("sam", 2, team);
        Scene.AddPlayer("you", 4, team);
        Assert.Same(Scene.Levels.GetBoardForLevelIndex(1), Daily.GetTodaysLevel());
        Assert.Same(Scene.Levels.GetBoardForLevelIndex(2), Daily.GetTomorrowsLevel());
        // Today's total adds the team's last argument, 3, to board 1's moves, and tomorrow's adds
        // each member's count, 4 and 2, to board 2's.
        Assert.Equal(Moves(1) + 3, Daily.GetTodaysTotalMoveCount());
        Assert.Equal(Moves(2) + 4 + 2, Daily.GetTomorrowsTotalMoveCount());

        ParseUser.LogOut();
        // Logged out, the stored offline index picks the board directly. Tomorrow wraps from board
        // 4 to board 0, and no team or player moves are added.
        SaveData.Instance.SettingsModel.OfflineDailyBoardIndex = 4;
        Assert.Same(Scene.Levels.GetBoardForLevelIndex(4), Daily.GetTodaysLevel());
        Assert.Same(Scene.Levels.GetBoardForLevelIndex(0), Daily.GetTomorrowsLevel());
        Assert.Equal(Moves(4), Daily.GetTodaysTotalMoveCount());
    }

    [Fact]
    public void MovesContributed()
    {
        TeamModel team = Scene.AddTeam("Pals", 0, 3);
        Scene.AddPlayer("sam", 2, team);
        Scene.AddPlayer("you", 1, team);
        Assert.Equal(3, Daily.GetTodaysMoveCountContributed());
        Assert.Equal(1 + 2, Daily.GetTomorrowsMoveCountContributed());

        // A player with no team contributes the remote model's ExtraDailyChallengeMoves today and
        // its own count tomorrow.
        Scene.AddPlayer("solo", 5, null).Get<ParseObject>("remoteModel")["ExtraDailyChallengeMoves"] = 7;
        Assert.Equal(7, Daily.GetTodaysMoveCountContributed());
        Assert.Equal(5, Daily.GetTomorrowsMoveCountContributed());

        ParseUser.LogOut();
        Assert.Equal(0, Daily.GetTodaysMoveCountContributed());
        Assert.Equal(0, Daily.GetTomorrowsMoveCountContributed());
    }

    [Fact]
    public void PlayedToday()
    {
        Assert.False(Daily.GetTodaysLevelWasPlayed());
        Daily.StartCoroutine(Daily.SetTodaysLevelWasPlayed());
        // The logged-out path needs no frames: the flag reads true right after the coroutine's
        // first step, and today's UTC date is already in save.json.
        Assert.True(Daily.GetTodaysLevelWasPlayed());
        string saved = System.IO.File.ReadAllText(System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "save.json"));
        Assert.Contains("\"MultiplayerLevelLastPlayed\":\"" + System.DateTime.UtcNow.ToString("yyyy-MM-dd"), saved);

        Scene.AddPlayer("you", 0, null);
        Assert.False(Daily.GetTodaysLevelWasPlayed());
        Daily.StartCoroutine(Daily.SetTodaysLevelWasPlayed());
        // Logged in, the date reaches the remote model only after frames run the rest of the
        // coroutine.
        Scene.Frames();
        Assert.Equal(System.DateTime.UtcNow.Date, RemoteData.Instance.Model.MultiplayerLevelLastPlayed.Value.Date);
        Assert.True(Daily.GetTodaysLevelWasPlayed());
    }

    [Fact]
    public void PlayedTodayComparesUtcDaysAndUnlimitedPlaysNeverCount()
    {
        // One tick before today's UTC midnight is still yesterday, so the level counts as unplayed
        // until the stored time reaches midnight itself.
        SaveData.Instance.SettingsModel.MultiplayerLevelLastPlayed = System.DateTime.UtcNow.Date.AddTicks(-1);
        Assert.False(Daily.GetTodaysLevelWasPlayed());
        SaveData.Instance.SettingsModel.MultiplayerLevelLastPlayed = System.DateTime.UtcNow.Date;
        Assert.True(Daily.GetTodaysLevelWasPlayed());
        SaveData.Instance.SettingsModel.UnlimitedDailyChallengePlays = true;
        Assert.False(Daily.GetTodaysLevelWasPlayed());
    }

    [Fact]
    public void NewDay()
    {
        SettingsModel settings = SaveData.Instance.SettingsModel;
        settings.LastSessionDate = System.DateTime.UtcNow.AddDays(-1);
        settings.OfflineDailyBoardIndex = 2;
        Scene.Frames(1);
        Assert.Equal(3, settings.OfflineDailyBoardIndex);
        UnityEngine.EngineHost.SendApplicationPause(false);
        // A resume on the same day leaves the index at 3, so the new-day step advances it once.
        Assert.Equal(3, settings.OfflineDailyBoardIndex);

        settings.LastSessionDate = System.DateTime.UtcNow.AddDays(-1);
        Scene.AddPlayer("you", 0, null);
        UnityEngine.EngineHost.SendApplicationPause(false);
        // With a player logged in, a resume after a stale session date leaves the offline index
        // where it was.
        Assert.Equal(3, settings.OfflineDailyBoardIndex);
    }

    [Fact]
    public void DownloadedLevels()
    {
        Assert.Same(Scene.Levels.GetBoardForLevelIndex(0), Daily.GetTodaysLevel());

        UnityEngine.EngineHost.ClearScene();
        string folder = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "AssetBundles");
        System.IO.Directory.CreateDirectory(folder);
        // The file holds one board of 99 moves, and the fresh Scene built after clearing the old
        // one takes today's total from it.
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "MultiplayerAssets"),
            "{\"MultiplayerLevels\": {\"$type\": \"MapTemplate, Game\", \"m_boards\": [{\"m_ruleData\": {\"m_numberOfMoves\": 99}}]}}");
        new Scene();
        Assert.Equal(99, Daily.GetTodaysTotalMoveCount());
    }
}
