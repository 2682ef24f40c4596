using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using ZalviZo;

public class ParseStateManager : Singleton<ParseStateManager>
{
    public bool IsLoggedInToParse
    {
        get { return ParseUser.CurrentUser != null; }
    }

    public bool IsAuthenticated
    {
        get { return IsLoggedInToParse && ParseUser.CurrentUser.IsAuthenticated; }
    }

    /// <summary>
    /// The current user's object under that key; null when logged out or unset.
    /// </summary>
    public static T GetCurrentUserObject<T>(string key) where T : ParseObject
    {
        T value = null;
        if (ParseUser.CurrentUser != null)
        {
            ParseUser.CurrentUser.TryGetValue(key, out value);
        }
        return value;
    }
}

[ParseClassName("PlayerRemoteModel")]
public class PlayerRemoteModel : ParseObject
{
    public int ExtraDailyChallengeMoves
    {
        get { return Field<int>("ExtraDailyChallengeMoves"); }
    }

    public int MultiplayerMovesFound
    {
        get { return Field<int>("MultiplayerMovesFound"); }
    }

    public DateTime? MultiplayerLevelLastPlayed
    {
        get { return Field<DateTime?>("MultiplayerLevelLastPlayed"); }
    }

    private T Field<T>(string key)
    {
        T value;
        TryGetValue(key, out value);
        return value;
    }
}

[ParseClassName("Team")]
public class TeamModel : ParseObject
{
    public string Name
    {
        get { return Get<string>("name"); }
    }

    public int BoardIndex
    {
        get { return Get<int>("boardIndex"); }
    }

    public List<ParseUser> Members
    {
        get { return Get<List<ParseUser>>("members"); }
    }

    public int GetMovesContributedForToday()
    {
        return Get<int>("movesContributedToday");
    }
}

/// <summary>
/// The current user's remote model; Refresh fetches the user again.
/// </summary>
public class RemoteData : Singleton<RemoteData>
{
    public bool IsBusy { get; private set; }

    public PlayerRemoteModel Model
    {
        get { return ParseStateManager.GetCurrentUserObject<PlayerRemoteModel>("remoteModel"); }
    }

    public IEnumerator Refresh()
    {
        if (ParseUser.CurrentUser != null)
        {
            IsBusy = true;
            Task fetch = ParseUser.CurrentUser.FetchAsync();
            while (!fetch.IsCompleted)
            {
                yield return null;
            }
            IsBusy = false;
        }
    }
}

public class TeamManager : Singleton<TeamManager>
{
    public bool IsBusy { get; private set; }

    public TeamModel CurrentTeam
    {
        get { return ParseStateManager.GetCurrentUserObject<TeamModel>("team"); }
    }

    public bool IsMemberOfTeam
    {
        get { return CurrentTeam != null; }
    }

    /// <summary>
    /// The team's other members.
    /// </summary>
    public List<ParseUser> TeamMembers
    {
        get { return IsMemberOfTeam ? CurrentTeam.Members.FindAll(member => member != ParseUser.CurrentUser) : null; }
    }

    public string TeamName
    {
        get { return IsMemberOfTeam ? CurrentTeam.Name : string.Empty; }
    }

    public IEnumerator LeaveTeam()
    {
        IsBusy = true;
        ParseCloudCallWaiter<Dictionary<string, object>> callWaiter = new ParseCloudCallWaiter<Dictionary<string, object>>("leaveTeam");
        while (!callWaiter.IsDone())
        {
            yield return null;
        }
        yield return StartCoroutine(RemoteData.Instance.Refresh());
        IsBusy = false;
    }
}
