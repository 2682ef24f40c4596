/*
 * Banks moves found by the player while team play is on, and later sends the banked count to the
 * server to be credited. TryFindMove grants one move outright when the daily-challenge-moves
 * feature first turns out unlocked; after that it rolls against a configured chance picked by how
 * many moves are already held. Banked moves live in SaveData's status model, and ReconcileMoves
 * posts them to a cloud function and subtracts them locally on success. Start and each resume
 * reread the unlocked flag once save data is initialised.
 */
using System.Collections;
using System.Collections.Generic;
using ZalviZo;
using UnityEngine;
using Parse;

/// <summary>
/// Handles finding moves by team members.
/// </summary>
public class FindTeamMoveHandler : Singleton<FindTeamMoveHandler>
{
    [SerializeField]
    GameObject m_teamMoveFoundPopup;

    [SerializeField]
    GameObject m_facebookConnectPopupPrefab;

    /// <summary>
    /// False until Start or a resume reads the unlock state, so an unlocked player calling
    /// TryFindMove before then takes the unlock branch.
    /// </summary>
    bool m_hasUnlocked = false;
    MessageData m_teamNotificationData;

    /// <summary>
    /// The cap equals the number of configured chances, so every held count below it has a chance
    /// to index.
    /// </summary>
    public int MaximumNumberOfMoves
    {
        get 
        {
            return Configuration.Current.MiscData.DailyChallengeFindMoveChances.Count;
        }
    }

    public int GetNumberOfMovesBanked()
    {
        return SaveData.Instance.StatusModel.BankedMoves;
    }

    public bool TryFindMove()
    {
        if (SelectedLevel.Instance.Get() != null &&
            BuildConfig.Instance.GetIsTeamplayEnabled())
        {
            if (m_hasUnlocked)
            {
                // Moves already credited on the server count toward the cap along with local ones;
                // a null remote model counts as 0.
                int numMovesBanked = GetNumberOfMovesBanked()
                    + ((RemoteData.Instance.Model != null) ? RemoteData.Instance.Model.MultiplayerMovesFound : 0);
                // Keeps the index in range: with 4 configured chances, held counts 0 to 3 can roll
                // and 4 or more cannot.
                if (numMovesBanked < MaximumNumberOfMoves)
                {
                    float diceRoll = UnityEngine.Random.Range(0.0f, 1.0f);
                    float chance = 0.0f;

                    bool useChance =
                        (ParseStateManager.Instance.IsAuthenticated && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified);
                    // Logged out, no network check applies; a cooldown from LastDateFound limits
                    // finds instead. With 24 configured hours, a move found at 09:00 allows the
                    // next roll from 09:00 the next day.
                    bool isLoggedOutAndCanFindMove = !ParseStateManager.Instance.IsAuthenticated &&
                                                     (LastDateFound == null || 
                                                     ((System.DateTime.Now - LastDateFound.Value).TotalHours >= Configuration.Current.MiscData.HoursBetweenFindingMovesWhenLoggedOut));

                    if (useChance || isLoggedOutAndCanFindMove)
                    {
                        chance = Configuration.Current.MiscData.DailyChallengeFindMoveChances[numMovesBanked];
                    }

                    // With chance 0.25, a roll of 0.2 banks a move and a roll of 0.3 does not.
                    if (diceRoll <= chance)
                    {
                        LastDateFound = System.DateTime.Now;
                        BankMove();
                        return true;
                    }
                }
            }
            else
            {
                // A move is banked without a roll and the flag is set, so later calls take the
                // chance path.
                if (TeamplayUnlockHandler.Instance.HasUnlockedFeature(TeamplayUnlockHandler.Feature.DailyChallengeMoves)) 
                {
                    LastDateFound = System.DateTime.Now;
                    m_hasUnlocked = true;
                    BankMove();
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// When the last move was found; the logged-out cooldown counts from it.
    /// </summary>
    public System.DateTime? LastDateFound
    {
        get;
        set;
    }


    public void ReconcileMoves(System.Action<bool> successCallback = null)
    {
        StartCoroutine(ReconcileMovesEnumerator(successCallback));
    }

    /// <summary>
    /// A caller yielding on this resumes only after the popup is dismissed; with no banked moves it
    /// ends at once.
    /// </summary>
    public IEnumerator TryShowDailyMovePopup()
    {
        if (GetNumberOfMovesBanked() > 0)
        {
            bool dismissedPopup = false;

            UIPopupData data = new UIPopupData();
            data.PopupDismissedCallback = delegate(UIPopUp popup)
            {
                dismissedPopup = true;
            };
            UIPopupManager.Instance.AddPopupToFrontOfQueue(m_teamMoveFoundPopup, data);

            while (!dismissedPopup)
            {
                yield return null;
            }
        }
    }

    public void ClearBankedMoves()
    {
        SaveData.Instance.StatusModel.BankedMoves = 0;
    }

    private void BankMove()
    {
        ++SaveData.Instance.StatusModel.BankedMoves;
    }

    private IEnumerator ReconcileMovesEnumerator(System.Action<bool> successCallback = null)
    {
        // Local banked moves are taken off only after the server reports success, so a failed call
        // keeps them for a later retry; moves banked while the call waits stay banked.
        int bankedMoveCount = GetNumberOfMovesBanked();
        if (bankedMoveCount > 0)
        {
            Dictionary<string, object> cloudParams = new Dictionary<string,object>();
            cloudParams.Add("bankedMoves", bankedMoveCount);

            ParseCloudCallWaiter<Dictionary<string, object>> callWaiter =
                new ParseCloudCallWaiter<Dictionary<string, object>>("reconcileMovesFound", cloudParams);
            while (!callWaiter.IsDone()) 
            {
                yield return null;
            }
            
            bool success = false;
            if (!callWaiter.IsError() && callWaiter.GetResult() != null)
            {
                object resultObj = null;
                if (callWaiter.GetResult().TryGetValue("result", out resultObj))
                {
                    // A missing or failed result leaves success false; the callback hears either
                    // outcome before local moves change.
                    success = (bool)resultObj;
                }
            }

            if (successCallback != null)
            {
                successCallback(success);
            }

            if (success)
            {
                SaveData.Instance.StatusModel.BankedMoves -= bankedMoveCount;
                // The remote model is reread so MultiplayerMovesFound, which TryFindMove adds to
                // the cap check, takes in the credited moves.
                yield return StartCoroutine(RemoteData.Instance.Refresh());
            }
        }
    }

    IEnumerator Start ()
    {
        // Unlock state comes from save data, so it is read only after SaveData reports
        // initialised.
        while (!SaveData.Instance.Initialised)
        {
            yield return null;
        }

        m_hasUnlocked = TeamplayUnlockHandler.Instance.HasUnlockedFeature(TeamplayUnlockHandler.Feature.DailyChallengeMoves);
    }

    IEnumerator OnApplicationPause(bool paused)
    {
        // Only on resume, not on pause, the flag is read again once save data is ready.
        if (paused == false)
        {
            while (!SaveData.Instance.Initialised)
            {
                yield return null;
            }

            m_hasUnlocked = TeamplayUnlockHandler.Instance.HasUnlockedFeature(TeamplayUnlockHandler.Feature.DailyChallengeMoves);
        }
    }
}
