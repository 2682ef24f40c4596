using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalviZo;

public class MapTemplate : ScriptableObject
{
    public List<BoardTemplate> m_boards = new List<BoardTemplate>();

    public int TotalNumberOfLevels()
    {
        return m_boards.Count;
    }

    public BoardTemplate GetBoardForLevelIndex(int index)
    {
        return m_boards[index];
    }
}

public class BoardTemplate
{
    public GameRules.RuleData m_ruleData;
}

public static class GameRules
{
    public class RuleData
    {
        public int m_numberOfMoves;
        public GatherTarget m_gatherTarget;
        public int[] m_starScores;

        public class GatherTarget
        {
            public RewardTier[] m_rewardTiers;

            public class RewardTier
            {
                public int m_target;
                public PlayerReward m_reward;
            }
        }
    }
}

/// <summary>
/// A level of a MapTemplate.
/// </summary>
public class LevelReference
{
    private MapTemplate m_map;
    private int m_levelIndex;

    public LevelReference(MapTemplate map, int levelIndex)
    {
        m_map = map;
        m_levelIndex = levelIndex;
    }

    public BoardTemplate GetBoard()
    {
        return m_map.GetBoardForLevelIndex(m_levelIndex);
    }
}

public class SelectedLevel : Singleton<SelectedLevel>
{
    private LevelReference m_level;

    public LevelReference Get()
    {
        return m_level;
    }

    public void Set(LevelReference level)
    {
        m_level = level;
    }
}

public class GameFlowCoordinator : Singleton<GameFlowCoordinator>
{
    public void SelectLevel(LevelReference level, bool fromMap)
    {
        SelectedLevel.Instance.Set(level);
        UIScreenManager.Instance.ShowScreen("GameScreen");
        FindObjectOfType<GameScreen>().SetUpGameUI();
    }

    public void PrepareToRetryCurrentLevel()
    {
        SelectedLevel.Instance.Set(null);
    }

    public void BackToAreaMapFromGame(LevelReference level)
    {
        SelectedLevel.Instance.Set(null);
        UIScreenManager.Instance.ShowScreen("MapScreen");
    }
}

public class GameModeUI : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_movesTextMesh;

    public void SetUp()
    {
        m_movesTextMesh.text = SelectedLevel.Instance.Get().GetBoard().m_ruleData.m_numberOfMoves.ToString();
    }
}

/// <summary>
/// The score of the level played, and its stars.
/// </summary>
public class ScoreDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_stars;

    [SerializeField]
    private float m_pauseBetweenStars = 0.3f;

    public int Score;

    /// <summary>
    /// One star on for each star score reached, with a pause after each.
    /// </summary>
    public IEnumerator DisplayStars(BoardTemplate board)
    {
        int[] starScores = board.m_ruleData.m_starScores;
        for (int i = 0; i < m_stars.Length && i < starScores.Length && Score >= starScores[i]; i++)
        {
            m_stars[i].SetActive(true);
            yield return new WaitForSeconds(m_pauseBetweenStars);
        }
    }
}
