/*
 * Shows how many moves are banked, using a one-move or many-moves text key picked once at Start.
 */
using UnityEngine;
using ZalviZo;

public class TeamMoveNotificationDisplayController : MonoBehaviour 
{
    [SerializeField]
    tk2dTextMesh m_notificationText;

    [NamedText]
    [SerializeField]
    string m_notificationNamedTextKey_oneMove;

    [NamedText]
    [SerializeField]
    string m_notificationNamedTextKey_manyMoves;

	// Use this for initialization
	void Start () 
    {
        int numMoves = FindTeamMoveHandler.Instance.GetNumberOfMovesBanked();

        string localisedText = string.Empty;
        // Exactly 1 uses the one-move key; 0 and anything above 1, such as 5, use the many-moves
        // key.
        if (numMoves == 1) 
        {
            localisedText = LanguageProvider.Instance.GetNamedTextImmediate(m_notificationNamedTextKey_oneMove);
        } 
        else 
        {
            localisedText = LanguageProvider.Instance.GetNamedTextImmediate(m_notificationNamedTextKey_manyMoves);
        }

        m_notificationText.text = string.Format(localisedText, numMoves);
	}
}
