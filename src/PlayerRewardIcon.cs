/*
 * Shows a reward's amount as a grouped whole number, for example 12000 as 12,000 in English
 * cultures.
 */
using UnityEngine;

public class PlayerRewardIcon : MonoBehaviour
{
    [SerializeField] private tk2dBaseSprite m_itemSprite;
    [SerializeField] private tk2dTextMesh m_quantityLabel;

    private PlayerReward m_reward;

    public void SetUp(PlayerReward reward)
    {
        m_reward = reward;
        m_quantityLabel.text = string.Format("{0:n0}", m_reward.GetRewardValue());
    }

}
