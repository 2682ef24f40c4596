/*
 * Shows the teams a player can join a page at a time, across a fixed set of team buttons. Each
 * enable waits for a Parse login, then fetches the list from a cloud function while popup input is
 * locked, then shows the first page. The refresh button then cycles through the pages. Disabling
 * stops any fetch in progress and unlocks input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using ZalviZo;

/***
 * Responsible for spawning the joinable team prefabs, and getting the data from the server.
 **/
public class JoinableTeamsSpawner : MonoBehaviour 
{
    int m_page = 0;
    int m_maxTeamSize = 0;
    int m_numPages = 0;
    bool m_initialised = false;

    [SerializeField]
    ZalviZo.UIPopUp m_popup;

    [SerializeField]
    tk2dUIItem m_refreshItem;

    [SerializeField]
    TeamChoiceController[] m_teamButtons;

    [SerializeField]
    GameObject m_loadedHierarchy;

    [SerializeField]
    GameObject m_loadingHierarchy;
	
    List<TeamModel> m_availableTeamModels;

    void Awake()
    {
        m_refreshItem.OnClick += RefreshChoices;
    }

	// Use this for initialization
	void OnEnable () 
    {
        StartCoroutine(Refresh());
	}

    void OnDisable()
    {
        // Stopping coroutines can leave Refresh between its lock and unlock, so input is unlocked
        // here.
        StopAllCoroutines();
        m_popup.LockInput(false);
    }

    public IEnumerator Refresh()
    {
        m_loadedHierarchy.SetActive(false);
        m_loadingHierarchy.SetActive(false);

        // Wait for logged in to parse so we can download team logos
        while (!ParseStateManager.Instance.IsLoggedInToParse)
        {
            yield return null;
        }

        m_loadingHierarchy.SetActive(true);

        m_popup.LockInput(true);
            yield return StartCoroutine(RefreshAvailableTeams());
        m_popup.LockInput(false);

        m_loadedHierarchy.SetActive(true);
        m_loadingHierarchy.SetActive(false);
        m_initialised = true;

        RefreshChoices();
    }

    IEnumerator RefreshAvailableTeams()
    {
        ParseCloudCallWaiter<List<object>> callWaiter =
            new ParseCloudCallWaiter<List<object>>("getListOfTeams");
        while (!callWaiter.IsDone()) 
        {
            yield return null;
        }

        // On error the earlier list is kept, and if there never was one, RefreshChoices shows
        // nothing.
        if (!callWaiter.IsError() && callWaiter.GetResult() != null)
        {
            m_availableTeamModels = callWaiter.GetResult().ConvertAll<TeamModel>(
                delegate (object x)
                {
                    return (TeamModel)x;
                }
            );
        }

        // Set to -1 because RefreshChoices increments before use, so its first call shows page 0.
        m_page = -1;
        // Rounds up, so a last partial page is shown too (7 teams across 3 buttons give 3 pages).
        // There is always at least 1 page.
        m_numPages = (m_availableTeamModels != null)? Mathf.Max((m_availableTeamModels.Count + m_teamButtons.Length - 1) / m_teamButtons.Length, 1) : 1;
    }

    void RefreshChoices()
    {
        if (m_initialised && m_availableTeamModels != null)
        {
            // Wraps after the last page: with 3 pages the order is 0, 1, 2, 0.
            m_page = (m_page + 1) % m_numPages;
            int startingIndex = m_page * m_teamButtons.Length;
            
            for (int i = 0; i < m_teamButtons.Length; ++i)
            {
                TeamModel teamModel = null;

                int teamModelIndex = startingIndex + i;
                // Buttons past the end of the list get a null model; the third page of 7 teams on
                // 3 buttons fills only its first button.
                if (teamModelIndex < m_availableTeamModels.Count)
                {
                    teamModel = m_availableTeamModels[teamModelIndex];
                }

                TeamChoiceController tc = m_teamButtons[i];
                tc.Setup(teamModel);
            }
        }
    }
}
