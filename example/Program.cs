using System;
using System.IO;
using Parse;
using UnityEngine;
using ZalviZo;

// The start: builds the scene, puts a sample player with a team on the Parse stand-in, signs in and plays
// through the daily challenge, printing what the screen shows after each step.
Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
Scene scene = new Scene();
SaveData.Instance.StatusModel.HighestLevelCompleted = 11;
TeamModel team = Scene.AddTeam("Picnic Pals", 6, 3);
Scene.AddPlayer("sam", 2, team);
Scene.AddPlayer("alex", 1, team);
for (int i = 1; i <= 4; i++)
{
    Scene.AddTeam("Open Team " + i, i, 0);
}
Scene.AddPlayer("you", 0, team);
ParseUser.LogOut();
ParseUser.LogInAsync("you", "you").Wait();

void Step(string title, Action action)
{
    Console.WriteLine("== " + title);
    action();
    scene.Frames();
    foreach (string text in scene.Screen())
    {
        Console.WriteLine("   " + text);
    }
}

void Totals()
{
    DailyChallengeManager daily = DailyChallengeManager.Instance;
    Console.WriteLine("   moves today: " + daily.GetTodaysTotalMoveCount() + ", tomorrow: " + daily.GetTomorrowsTotalMoveCount());
}

Step("Signed in as you, team " + TeamManager.Instance.TeamName, () => { });
Totals();
Step("Open the daily challenge", ShowDailyChallengeScreenController.Instance.TryOpenAsync);
Step("Close it", () => scene.Tap("CloseButton"));
Step("Complete level 12, which unlocks finding moves, and find a team move", () =>
{
    SaveData.Instance.StatusModel.HighestLevelCompleted = 12;
    GameFlowCoordinator.Instance.SelectLevel(new LevelReference(scene.Levels, 0), false);
    Console.WriteLine("   found: " + FindTeamMoveHandler.Instance.TryFindMove());
});
Step("Show the banked moves", () => FindTeamMoveHandler.Instance.StartCoroutine(FindTeamMoveHandler.Instance.TryShowDailyMovePopup()));
Step("Claim them", () => scene.Tap("ClaimButton"));
Totals();
Step("Dismiss", UIPopupManager.Instance.DismissCurrentPopup);
