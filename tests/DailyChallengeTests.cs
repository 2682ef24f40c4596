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
        Assert.Equal(Moves(1) + 3, Daily.GetTodaysTotalMoveCount());
        Assert.Equal(Moves(2) + 4 + 2, Daily.GetTomorrowsTotalMoveCount());

        ParseUser.LogOut();
        SaveData.Instance.SettingsModel.OfflineDailyBoardIndex = 4;
        Assert.Same(Scene.Levels.GetBoardForLevelIndex(4), Daily.GetTodaysLevel());
        Assert.Same(Scene.Levels.GetBoardForLevelIndex(0), Daily.GetTomorrowsLevel());
        Assert.Equal(Moves(4), Daily.GetTodaysTotalMoveCount());
    }
}
