/*
 * Opens the daily challenge's pre-game popup, or a generic unavailable popup when it cannot open.
 * The feature must be unlocked. Signed-in players also need a verified network connection and a
 * loaded remote model, while players not signed in go straight to the popup. TryOpenAsync runs the
 * check as a coroutine on this singleton.
 */
using System.Collections;
using ZalviZo;
using Parse;
using System.Collections.Generic;
using UnityEngine;

public class ShowDailyChallengeScreenController : Singleton<ShowDailyChallengeScreenController>
{
    [SerializeField]
    GameObject m_preTeamGamePopup;

    [NamedText]
    [SerializeField]
    string m_dailyChallengeUnavailableTitle;

    [NamedText]
    [SerializeField]
    string m_dailyChallengeUnavailableBody;

    [NamedText]
    [SerializeField]
    string m_dailyChallengeUnavailableButton;

    public void TryOpenAsync()
    {
        StartCoroutine(TryOpen());
    }

    public IEnumerator TryOpen()
    {
        // Starts as an error, so a locked feature falls through to the unavailable popup.
        bool error = true;
        if (TeamplayUnlockHandler.Instance.HasUnlockedFeature(TeamplayUnlockHandler.Feature.DailyChallenge))
        {
            if (ParseStateManager.Instance.IsAuthenticated)
            {
                if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                {
                    // Waits out any remote data or team fetch in progress, so the check below sees
                    // the model after loading ends.
                    while ((RemoteData.Instance.IsBusy && RemoteData.Instance.Model == null) ||
                           RemoteData.Instance.IsBusy ||
                           TeamManager.Instance.IsBusy)
                    {
                        yield return null;
                    }

                    // A finished load that left no model still counts as unavailable.
                    error = (RemoteData.Instance.Model == null);
                }
                else
                {
                    error = true;
                }
            }
            else
            {
                error = false;
            }
        }
        
        // The failure popup, or else the pre-team-game popup.
        if (error)
        {
            string title = LanguageProvider.Instance.GetNamedTextImmediate(m_dailyChallengeUnavailableTitle);
            string body =  LanguageProvider.Instance.GetNamedTextImmediate(m_dailyChallengeUnavailableBody);
            string button = LanguageProvider.Instance.GetNamedTextImmediate(m_dailyChallengeUnavailableButton);
            CommonUtils.Instance.ShowGenericPopupNext(title, body, button);
        }
        else
        {
            UIPopupManager.Instance.DisplayPopup(m_preTeamGamePopup, new UIPopupData());
        }
    }
}
