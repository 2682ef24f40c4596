/*
 * Checks the team-move handler: finding moves against the daily chance table, banking found moves
 * in the status model, sending banked moves to the remote model, and the popups that announce and
 * claim them. Tests unlock the feature through UnlockWithChances and then call the handler
 * directly or through popups and frames.
 */
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;
using ZalviZo;
using Xunit;

public class TeamMoveTests : SceneTest
{
    private static FindTeamMoveHandler Handler
    {
        get { return FindTeamMoveHandler.Instance; }
    }

    /// <summary>
    /// Starts the handler while the feature is locked, unlocks it, sets the chance table and selects a level.
    /// </summary>
    private void UnlockWithChances(params float[] chances)
    {
        Scene.Frames(1);
        Status.HighestLevelCompleted = 12;
        Configuration.Current.MiscData.DailyChallengeFindMoveChances = new List<float>(chances);
        SelectedLevel.Instance.Set(new LevelReference(Scene.Levels, 0));
    }

    [Fact]
    public void FindATeamMove()
    {
        // Logged out, three certain chances still yield one move. The search fails with no level
        // selected and fails again after the first find.
        UnlockWithChances(1, 1, 1);
        SelectedLevel.Instance.Set(null);
        Assert.False(Handler.TryFindMove());
        SelectedLevel.Instance.Set(new LevelReference(Scene.Levels, 0));
        Assert.True(Handler.TryFindMove());
        Assert.False(Handler.TryFindMove());
        Assert.Equal(1, Handler.GetNumberOfMovesBanked());
    }

    [Fact]
    public void FindATeamMoveOnlineIsCappedByTheChanceTableAcrossLocalAndRemoteMoves()
    {
        Scene.AddPlayer("you", 1, null);
        UnlockWithChances(1, 1, 0);
        // Counting the 1 move the remote model already holds, the first search meets chance 1,
        // which is certain, and the next meets chance 2, which is 0. Raising chance 2 to 1 allows
        // one more find, after which the table runs out, and only the 2 local finds are banked.
        Assert.True(Handler.TryFindMove());
        Assert.False(Handler.TryFindMove());
        Configuration.Current.MiscData.DailyChallengeFindMoveChances[2] = 1;
        Assert.True(Handler.TryFindMove());
        Assert.False(Handler.TryFindMove());
        Assert.Equal(2, Handler.GetNumberOfMovesBanked());
    }

    [Fact]
    public void FindATeamMoveAuthenticatedButOfflineFindsNothing()
    {
        Scene.AddPlayer("you", 0, null);
        UnlockWithChances(1, 1, 1);
        Assert.True(Handler.TryFindMove());
        // Once reachability reports offline, a logged-in player finds nothing.
        InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.Offline;
        Assert.False(Handler.TryFindMove());
    }

    [Fact]
    public void ReconcileMoves()
    {
        Scene.AddPlayer("you", 1, null);
        Status.BankedMoves = 2;
        bool? success = null;
        Handler.ReconcileMoves(result => success = result);
        Scene.Frames();
        // The 2 banked moves are added to the remote count, 1 + 2 = 3, and the local bank empties.
        Assert.True(success);
        Assert.Equal(0, Status.BankedMoves);
        Assert.Equal(3, RemoteData.Instance.Model.MultiplayerMovesFound);
    }

    [Fact]
    public void ReconcileMovesLoggedOutKeepsThem()
    {
        Status.BankedMoves = 2;
        bool? success = null;
        Handler.ReconcileMoves(result => success = result);
        Scene.Frames();
        // With no user, the callback reports false and the bank keeps both moves.
        Assert.False(success);
        Assert.Equal(2, Status.BankedMoves);
    }

    [Fact]
    public void DailyMovePopup()
    {
        // With nothing banked, the coroutine ends at once without showing a popup.
        Assert.False(Handler.TryShowDailyMovePopup().MoveNext());

        Status.BankedMoves = 1;
        IEnumerator popup = Handler.TryShowDailyMovePopup();
        Assert.True(popup.MoveNext());
        Scene.Frames();
        Assert.Equal("You found 1 move for your team!", Scene.Text("Notification"));
        // The coroutine keeps yielding while the popup is open and ends only after the popup is
        // dismissed.
        Assert.True(popup.MoveNext());
        UIPopupManager.Instance.DismissCurrentPopup();
        Assert.False(popup.MoveNext());
        Assert.Null(Scene.Text("Notification"));
    }

    [Fact]
    public void ClaimMovesButton()
    {
        Show(Scene.TeamMoveFoundPopup);
        Scene.Frames();
        Assert.Equal("No moves", Scene.Text("ClaimLabel"));
        Assert.Equal(Color.grey, Find<tk2dSlicedSprite>("ClaimButton").color);
        UIPopupManager.Instance.DismissCurrentPopup();

        Scene.AddPlayer("you", 0, null);
        Status.BankedMoves = 2;
        Show(Scene.TeamMoveFoundPopup);
        Scene.Frames();
        Assert.Equal("Claim 2", Scene.Text("ClaimLabel"));
        Assert.Equal(Color.white, Find<tk2dSlicedSprite>("ClaimButton").color);
        Scene.Tap("ClaimButton");
        Assert.Equal("No moves", Scene.Text("ClaimLabel"));
        Assert.Equal(Color.grey, Find<tk2dSlicedSprite>("ClaimButton").color);
        Assert.Equal(2, RemoteData.Instance.Model.MultiplayerMovesFound);

        Status.BankedMoves = 1;
        // The popup was not reopened, so the button, still in its "No moves" state, does not claim
        // the newly banked move.
        Scene.Tap("ClaimButton");
        Assert.Equal(1, Status.BankedMoves);
    }
}
