/*
 * Shows a button whose label follows the count of banked moves and which, when clicked, sends
 * those moves to the server through FindTeamMoveHandler. Start sets the button's enabled look once
 * from the banked count, while Update rewrites the label every frame from that same count.
 */
using UnityEngine;
using ZalviZo;

public class ClaimMovesButtonController : MonoBehaviour 
{
    [SerializeField]
    private UIPopUp m_popup;
    [NamedText]
    [SerializeField]
    private string m_claimMovesButtonText;
    [NamedText]
    [SerializeField]
    private string m_noMovesButtonText;
    [SerializeField]
    private tk2dTextMesh m_buttonTextMesh;
    [SerializeField]
    private tk2dSlicedSprite m_spriteBackground;
    [SerializeField]
    private Collider m_collider;
    [SerializeField]
    private tk2dUIItem m_uiItem;

    // Use this for initialization
    void Start() 
    {
        // Enabled state is set only here and on click, so banking moves after Start does not
        // re-enable the collider.
        SetButtonActive(FindTeamMoveHandler.Instance.GetNumberOfMovesBanked() > 0);
        m_uiItem.OnClick += HandleOnClick;
    }
    
    // Update is called once per frame
    void Update() 
    {
        int numMoves = FindTeamMoveHandler.Instance.GetNumberOfMovesBanked();
        string textkey = LanguageProvider.Instance.GetNamedTextImmediate(m_noMovesButtonText);

        if (numMoves > 0) 
        {
            textkey = LanguageProvider.Instance.GetNamedTextImmediate(m_claimMovesButtonText);
            // The claim text is used as a format string with the move count as its only argument.
            textkey = string.Format(textkey, numMoves);
        }

        m_buttonTextMesh.text = textkey;
    }

    void SetButtonActive(bool active) 
    {
        m_collider.enabled = active;
        m_spriteBackground.color = active ? Color.white : Color.grey;
    }

    void HandleOnClick() 
    {
        SetButtonActive(false);
        FindTeamMoveHandler.Instance.ReconcileMoves();
    }

}
