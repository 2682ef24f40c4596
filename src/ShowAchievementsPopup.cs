/*
 * Popup listing every saved achievement in a scrolling grid. Refresh sorts achievements into three
 * lists, then spawns one display item per achievement: claimable rewards first, then incomplete
 * ones, then claimed ones. It then lays out the grid and resizes the scroll area. Start calls it
 * once, and each item is given this popup when it is initialised.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowAchievementsPopup : ZalviZo.UIPopUp
{
    [SerializeField] private GameObject m_achievementDisplayItemPrefab;
    [SerializeField] private tk2dUIScrollableArea m_scrollContainer;
    [SerializeField] private LayoutGrid m_layoutGrid;

    /// <summary>
    /// The three lists are cleared and refilled on each Refresh, so they hold only the latest
    /// grouping.
    /// </summary>
    private List<AchievementInstance> m_achievementsWithRewardsToClaim = new List<AchievementInstance>();
    private List<AchievementInstance> m_incompleteAchievements = new List<AchievementInstance>();
    private List<AchievementInstance> m_claimedAchievements = new List<AchievementInstance>();

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        m_incompleteAchievements.Clear();
        m_achievementsWithRewardsToClaim.Clear();
        m_claimedAchievements.Clear();

        // Items of an earlier refresh go first, so each achievement is listed once; each is taken off
        // the grid before it is destroyed, as the engine destroys only at the end of the frame.
        while (m_layoutGrid.transform.childCount > 0)
        {
            Transform oldItem = m_layoutGrid.transform.GetChild(0);
            oldItem.SetParent(null);
            Destroy(oldItem.gameObject);
        }

        // Order within each group follows the enumeration order of the AchievementsById values.
        foreach (AchievementInstance achievement in ZalviZo.Singleton<SaveData>.Instance.AchievementsModel.AchievementsById.Values)
        {
            // Anything not complete falls to the incomplete list, whatever its claimed flag says.
            if (achievement.IsComplete && !achievement.HasPlayerClaimedReward)
            {
                m_achievementsWithRewardsToClaim.Add(achievement);
            }
            else if (achievement.IsComplete && achievement.HasPlayerClaimedReward)
            {
                m_claimedAchievements.Add(achievement);
            }
            else
            {
                m_incompleteAchievements.Add(achievement);
            }
        }

        foreach(AchievementInstance achievementToDisplay in m_achievementsWithRewardsToClaim)
        {
            DisplayAchievement(achievementToDisplay);
        }

        foreach(AchievementInstance achievementToDisplay in m_incompleteAchievements)
        {
            DisplayAchievement(achievementToDisplay);
        }

        foreach(AchievementInstance achievementToDisplay in m_claimedAchievements)
        {
            DisplayAchievement(achievementToDisplay);
        }

        // Children are positioned before the content length is measured, so the scroll area fits
        // the new layout.
        m_layoutGrid.RepositionChildren();
        m_scrollContainer.ContentLength = m_scrollContainer.MeasureContentLength();
    }

    /// <summary>
    /// Spawns the prefab under the grid with identity transforms and passes it the achievement and
    /// this popup.
    /// </summary>
    private void DisplayAchievement(AchievementInstance achievement)
    {
        GameObject achievementDisplayItemObject = ZalviZo.SpawningHelpers.InstantiateUnderWithIdentityTransforms(m_achievementDisplayItemPrefab, m_layoutGrid.transform);
        AchievementDisplayItem achievementDisplayItem = achievementDisplayItemObject.GetComponent<AchievementDisplayItem>();

        achievementDisplayItem.Initialise(achievement, this);
    }
}
