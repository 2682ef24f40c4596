/*
 * Displays one reward tier of a gather target, showing its target value and reward name, plus an
 * optional selected highlight. Setup stores the tier and clears the highlight.
 */
using UnityEngine;
using ZalviZo;

public class GatherTargetDisplayController : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_rewardTargetTextMesh;

    [SerializeField]
    private tk2dTextMesh m_rewardDetailsTextMesh;

    [SerializeField]
    private tk2dSprite m_rewardSprite;

    [SerializeField]
    private tk2dSprite m_targetPieceSprite;

    [SerializeField]
    GameObject m_selectedHierarchy;

    public GameRules.RuleData.GatherTarget.RewardTier RewardTier { get; private set; }

    public void SetSelected(bool selected)
    {
        // The selected hierarchy is optional; without it, selection changes nothing on screen.
        if (m_selectedHierarchy != null)
        {
            m_selectedHierarchy.SetActive(selected);
        }
    }

    public void Setup(GameRules.RuleData.GatherTarget.RewardTier rt)
    {
        RewardTier = rt;
        SetSelected(false);

        m_rewardTargetTextMesh.text = rt.m_target.ToString();
        m_rewardDetailsTextMesh.text = rt.m_reward.GetName();
    }
}
