/*
 * Drives the daily-challenge and team popups through a SceneTest scene. Each test sets game state
 * (completed level, players, teams, banked moves or reachability), then shows or opens a popup. It
 * then advances frames so the popup can lay out, reads named labels and taps named buttons. Any
 * dialog left open is tapped away before the next open.
 */
using System.Linq;
using Parse;
using UnityEngine;
using ZalviZo;
using Xunit;

public class TeamPopupTests : SceneTest
{
    private const string Unavailable = "The daily challenge is not available right now.";

    /// <summary>
    /// The open call is not awaited, so Scene.Frames lets it finish. The pre-team-game popup has a
    /// PlayLabel and the unavailable dialog has a Body, so the first non-null of the two shows
    /// which one opened.
    /// </summary>
    private string OpenDailyChallenge()
    {
        ShowDailyChallengeScreenController.Instance.TryOpenAsync();
        Scene.Frames();
        return Scene.Text("PlayLabel") ?? Scene.Text("Body");
    }

    [Fact]
    public void OpenDailyChallenge_UnlockedOpensThePreTeamGamePopupAndLockedTheUnavailableDialog()
    {
        // Until HighestLevelCompleted is raised, the challenge stays locked.
        Assert.Equal(Unavailable, OpenDailyChallenge());
        Scene.Tap("DefaultButton");
        Status.HighestLevelCompleted = 10;
        Assert.Equal("Play", OpenDailyChallenge());
    }

    [Fact]
    public void OpenDailyChallengeAuthenticatedNeedsTheNetworkAndARemoteModel()
    {
        // Level 10 unlocks the challenge, so each Unavailable here comes from the authenticated
        // path: first while offline, then online with a user just signed up.
        Status.HighestLevelCompleted = 10;
        Scene.AddPlayer("you", 0, null);
        InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.Offline;
        Assert.Equal(Unavailable, OpenDailyChallenge());
        Scene.Tap("DefaultButton");

        InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.NetVerified;
        new ParseUser { Username = "new", Password = "new" }.SignUpAsync();
        Assert.Equal(Unavailable, OpenDailyChallenge());
    }

    [Fact]
    public void PreTeamGamePopup()
    {
        // A last-played time of now counts as already played today, so the Play button is
        // relabelled and greyed.
        SaveData.Instance.SettingsModel.MultiplayerLevelLastPlayed = System.DateTime.UtcNow;
        UIPopUp popup = Show(Scene.PreTeamGamePopup);
        Scene.Frames();
        Assert.Equal("Already played", Scene.Text("PlayLabel"));
        Assert.Equal(Color.grey, Find<tk2dSlicedSprite>("PlayButton").color);
        BoostImpController boost = popup.GetComponent<BoostImpController>();
        boost.ChosenBoost = BoostType.SwapPieces;
        // Closing must clear the chosen boost and destroy the popup. Unity's overloaded == reports
        // a destroyed object as null, which Assert.Null would not see.
        Scene.Tap("CloseButton");
        Assert.Null(boost.ChosenBoost);
        Assert.True(popup == null);
    }

    [Fact]
    public void JoinableTeams_SevenTeamsOnThreeButtonsPageThroughAllOfThem()
    {
        for (int i = 1; i <= 7; i++)
        {
            Scene.AddTeam("Team " + i, i, 0);
        }
        // With no user the list stays empty until a player is added. Seven teams on three buttons
        // page as 1–3, 4–6, then 7 with two empty labels, and the next refresh wraps back to 1–3.
        ParseUser.LogOut();
        Show(Scene.JoinableTeamsPopup);
        Scene.Frames();
        Assert.Null(Scene.Text("Team1Name"));

        Scene.AddPlayer("you", 0, null);
        Scene.Frames();
        string[] buttons = { "Team1Name", "Team2Name", "Team3Name" };
        Assert.Equal(new[] { "Team 1", "Team 2", "Team 3" }, buttons.Select(Scene.Text));
        Scene.Tap("RefreshButton");
        Assert.Equal(new[] { "Team 4", "Team 5", "Team 6" }, buttons.Select(Scene.Text));
        Scene.Tap("RefreshButton");
        Assert.Equal(new[] { "Team 7", null, null }, buttons.Select(Scene.Text));
        Scene.Tap("RefreshButton");
        Assert.Equal(new[] { "Team 1", "Team 2", "Team 3" }, buttons.Select(Scene.Text));
    }

    [Fact]
    public void LeaveTeam()
    {
        TeamModel team = Scene.AddTeam("Pals", 0, 0);
        Scene.AddPlayer("you", 0, team);
        Show(Scene.PreTeamGamePopup);
        Scene.Frames();
        Scene.Tap("LeaveTeamButton");
        Assert.Equal("Do you really want to leave Pals?", Scene.Text("Body"));
        // Dismissing keeps the membership and the team name; confirming removes the player from
        // the team's members.
        Scene.Tap("DismissButton");
        Assert.Equal("Pals", Scene.Text("TeamName"));

        Scene.Tap("LeaveTeamButton");
        Scene.Tap("ConfirmButton");
        Assert.False(TeamManager.Instance.IsMemberOfTeam);
        Assert.Empty(team.Members);
    }

    [Fact]
    public void TeamTexts()
    {
        Scene.AddPlayer("you", 0, Scene.AddTeam("Pals", 0, 0));
        Status.BankedMoves = 3;
        Show(Scene.PreTeamGamePopup);
        Show(Scene.TeamMoveFoundPopup);
        Scene.Frames();
        Assert.Equal("Pals", Scene.Text("TeamName"));
        Assert.Equal("Currently Unknown..", Scene.Text("League"));
        // The move-found popup sits on top. Dismissing it brings back the screen that shows the
        // three banked moves.
        UIPopupManager.Instance.DismissCurrentPopup();
        Scene.Frames();
        Assert.Equal("You found 3 moves for your team!", Scene.Text("Notification"));
    }

    [Fact]
    public void MovesFoundCountUp()
    {
        Status.BankedMoves = 2;
        int total = Daily.GetTomorrowsTotalMoveCount();
        Show(Scene.TeamMoveFoundPopup);
        // The total counts up by one per step. For example, with total 5 the label reads 5, then 6
        // in green, then settles at 7 in white.
        Scene.Frames(1);
        Assert.Equal("Tomorrow: " + total + " moves", Scene.Text("TomorrowsMoves"));
        Object.FindObjectOfType<MoveFoundDisplayController>().StartAnimationSequence();
        Assert.Equal("+ 2", Scene.Text("MovesFoundCount"));
        Scene.Frames(1);
        Assert.Equal("Tomorrow: " + (total + 1) + " moves", Scene.Text("TomorrowsMoves"));
        Assert.Equal(Color.green, Find<tk2dTextMesh>("TomorrowsMoves").color);
        Scene.Frames();
        Assert.Equal("Tomorrow: " + (total + 2) + " moves", Scene.Text("TomorrowsMoves"));
        Assert.Equal(Color.white, Find<tk2dTextMesh>("TomorrowsMoves").color);
    }

    [Fact]
    public void GatherTargets()
    {
        Show(Scene.PreTeamGamePopup);
        Scene.Frames();
        // Labels named Target and Reward are read in on-screen order.
        Assert.Equal(new[] { "10", "25", "40" }, Texts("Target"));
        Assert.Equal(new[] { "50 beans", "1 life", "5 gems" }, Texts("Reward"));
    }
}
