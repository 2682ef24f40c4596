/*
 * Sets up the daily challenge's pre-game popup. The play button's label and colour depend on
 * whether today's level was already played, and the dismiss button removes the selected boost and
 * closes the popup.
 */
using UnityEngine;
using ZalviZo;

public class PlayTeamGameController : MonoBehaviour
{
    [SerializeField]
    [NamedText]
    string m_canPlayText;

    [SerializeField]
    [NamedText]
    string m_alreadyPlayedText;

    [SerializeField]
    UIPopUp m_popup;

    [SerializeField]
    tk2dUIItem m_playGameButton;

    [SerializeField]
    tk2dUIItem m_dismissPopupButton;

    [SerializeField]
    tk2dTextMesh m_playGameTextMesh;

    [SerializeField]
    tk2dSlicedSprite m_playGameSprite;

    [SerializeField]
    BoostImpController m_boostSelectionController;

    /// <summary>
    /// Play only shows state here: an already played level greys the sprite but leaves the click
    /// handler attached.
    /// </summary>
	// Use this for initialization
	void Start () 
    {
        m_playGameButton.OnClick += HandlePlayGame;
        m_dismissPopupButton.OnClick += HandleDismiss;

        // Played status is read once at Start, so a level marked played later leaves this button
        // unchanged.
        if (DailyChallengeManager.Instance.GetTodaysLevelWasPlayed())
        {
            m_playGameSprite.color = Color.grey;
            m_playGameTextMesh.text = LanguageProvider.Instance.GetNamedTextImmediate(m_alreadyPlayedText); 
        }
        else
        {
            m_playGameTextMesh.text = LanguageProvider.Instance.GetNamedTextImmediate(m_canPlayText);
        }
	}

    void HandlePlayGame()
    {
    }

    void HandleDismiss()
    {
        // The boost is removed first, then the popup closes.
        m_boostSelectionController.RemoveBoost(false, true);
        m_popup.DismissPopup();
    }
}
