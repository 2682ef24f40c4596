/*
 * Animates tomorrow's total move count rising by the number of banked moves. Start records the
 * starting total and the banked count, shows the total and a "+ n" label, and hides the
 * found-moves object. StartAnimationSequence then reveals that object and sets the counter to the
 * sum. As a SmartCounterFetch it offers that single counter once Start has created it.
 */
using UnityEngine;
using ZalviZo;

public class MoveFoundDisplayController : SmartCounterFetch 
{
    [SerializeField]
    GameObject m_movesFoundGameObject;

    [SerializeField]
    tk2dTextMesh m_currentMoveTextMesh;

    [SerializeField]
    tk2dTextMesh m_numberOfMovesFoundTextMesh;

    [SerializeField]
    SmartCounterDisplay m_smartCounterDisplay;

    [SerializeField]
    [NamedText]
    private string m_currentMoveText;

    SmartCounter m_smartCounter;
    int m_oldNumMoves;
    int m_numMovesFound;
	// Use this for initialization
	void Start () 
    {
        m_oldNumMoves = DailyChallengeManager.Instance.GetTomorrowsTotalMoveCount();
        m_numMovesFound = FindTeamMoveHandler.Instance.GetNumberOfMovesBanked();
        m_smartCounter = new SmartCounter(m_oldNumMoves);

        m_movesFoundGameObject.SetActive(false);
        
        string formatString = LanguageProvider.Instance.GetNamedTextImmediate(m_currentMoveText);
        m_smartCounterDisplay.SetDisplayFormat(formatString);
        m_currentMoveTextMesh.text = string.Format(formatString, m_oldNumMoves);
        m_numberOfMovesFoundTextMesh.text = "+ " + m_numMovesFound;
	}

    public void StartAnimationSequence()
    {
        ActivatorCallback startAction = delegate()
        {
            // With a total of 20 and 3 moves found, the counter goes from 20 to 23.
            m_smartCounter.Set(m_oldNumMoves + m_numMovesFound, m_numMovesFound, false, null, BoardEffects.EffectColor.Green);
        };

        m_movesFoundGameObject.CustomActivate(true, null, startAction);
    }

    public override bool ReadyToFetch()
    {
        // The counter is null until Start runs, so fetchers wait until then.
        return (m_smartCounter != null);
    }

    public override SmartCounter[] GetSmartCounters()
    {
        return new SmartCounter[] { m_smartCounter };
    }
}
