/*
 * Builds a scrolling list with one display entry per reward tier of today's daily level's gather
 * target. It then lays the entries out and resizes the scroll area to fit. The tiers come from
 * DailyChallengeManager, so that level must be readable by Start.
 */
using UnityEngine;
using ZalviZo;
using System.Collections.Generic;

public class GatherTargetSpawner : MonoBehaviour 
{
    List<GatherTargetDisplayController> m_gatherTargetControllers;

    [SerializeField]
    GameObject m_gatherTargetObjectPrefab;

    [SerializeField]
    Transform m_scrollViewTransform;

    [SerializeField]
    tk2dUIScrollableArea m_scrollableArea;
	
    // Use this for initialization
    void Start () 
    {
        GameRules.RuleData rd = DailyChallengeManager.Instance.GetTodaysLevel().m_ruleData;
        GameRules.RuleData.GatherTarget.RewardTier[] rewardTiers = rd.m_gatherTarget.m_rewardTiers;

        if (m_gatherTargetControllers == null)
        {
            m_gatherTargetControllers = new List<GatherTargetDisplayController>();
        }

        foreach (GameRules.RuleData.GatherTarget.RewardTier rt in rewardTiers)
        {
            CreateObjectInList(rt);
        }

        // Layout runs once, after all entries exist, and content length is measured only after
        // repositioning so it covers the final positions.
        Reposition();
	}

    void Reposition()
    {
        ScrollLayout sl = m_scrollViewTransform.GetComponent<ScrollLayout>();
        sl.RepositionChildren();

        m_scrollableArea.ContentLength = m_scrollableArea.MeasureContentLength();
    }
	
    void CreateObjectInList(GameRules.RuleData.GatherTarget.RewardTier rt)
    {
        // Parenting under the scroll view transform is what lets Reposition lay the entry out with
        // the others.
        GameObject go = SpawningHelpers.InstantiateUnderWithPrefabTransforms(m_gatherTargetObjectPrefab, m_scrollViewTransform);
        GatherTargetDisplayController controller = go.GetComponent<GatherTargetDisplayController>();
        controller.Setup(rt);
        m_gatherTargetControllers.Add(controller);
    }
}
