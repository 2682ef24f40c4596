using System;
using UnityEngine;
using ZalviZo;

/// <summary>
/// One joinable team's button: hidden without a team, else it shows the team's name.
/// </summary>
public class TeamChoiceController : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_nameTextMesh;

    public void Setup(TeamModel team)
    {
        gameObject.SetActive(team != null);
        if (team != null)
        {
            m_nameTextMesh.text = team.Name;
        }
    }
}

public class TeamplayUnlockHandler : Singleton<TeamplayUnlockHandler>
{
    public enum Feature
    {
        DailyChallenge,
        DailyChallengeMoves
    }

    /// <summary>
    /// A feature unlocks once the highest level completed reaches its level in Configuration.
    /// </summary>
    public bool HasUnlockedFeature(Feature feature)
    {
        return SaveData.Instance.StatusModel.HighestLevelCompleted >= Configuration.Current.MiscData.TeamplayFeatureUnlockLevels[feature.ToString()];
    }
}

public class BuildConfig : Singleton<BuildConfig>
{
    [SerializeField]
    private bool m_isTeamplayEnabled;

    public bool GetIsTeamplayEnabled()
    {
        return m_isTeamplayEnabled;
    }
}

/// <summary>
/// Raises OnNewDaySessionStart on start and on resume when the last session was on an earlier (UTC) day.
/// </summary>
public class NewSessionDetector : Singleton<NewSessionDetector>
{
    public event Action OnNewDaySessionStart;

    void Start()
    {
        CheckForNewDay();
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            CheckForNewDay();
        }
    }

    private void CheckForNewDay()
    {
        SettingsModel settings = SaveData.Instance.SettingsModel;
        if (settings.LastSessionDate != null && settings.LastSessionDate.Value.Date != DateTime.UtcNow.Date && OnNewDaySessionStart != null)
        {
            OnNewDaySessionStart();
        }
        settings.LastSessionDate = DateTime.UtcNow;
        SaveData.Instance.SaveModels(SaveData.SaveType.SyncUpToServer, false);
    }
}
