/*
 * Fills a gift notice with the sender's name: a title from the given text key and two fixed
 * bodies, one for a thanked gift and one for a gift not yet thanked. Each call sets all three
 * texts.
 */
using UnityEngine;
using ZalviZo;

public class GiftReceivedDisplayController : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_giftReceivedTitle;
    [SerializeField]
    private tk2dTextMesh m_thankedTextMesh;
    [SerializeField]
    private tk2dTextMesh m_unthankedTextMesh;

    public void SetGiftReceived(string localisedKey, string playerName)
    {
        // Set title
        string titleTemplate = LanguageProvider.Instance.GetNamedTextImmediate(localisedKey);
        // Every template here takes the player name as its only format argument.
        m_giftReceivedTitle.text = string.Format(titleTemplate, playerName);

        // Body for THANKED_FOR_GIFT.
        string bodyTemplateThanked = LanguageProvider.Instance.GetNamedTextImmediate("THANKED_FOR_GIFT");
        m_thankedTextMesh.text = string.Format(bodyTemplateThanked, playerName);

        // Body for THANK_FOR_GIFT.
        string bodyTemplateUnthanked = LanguageProvider.Instance.GetNamedTextImmediate("THANK_FOR_GIFT");
        m_unthankedTextMesh.text = string.Format(bodyTemplateUnthanked, playerName);
    }
}
