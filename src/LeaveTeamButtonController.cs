/*
 * Asks for confirmation before leaving the team. A click closes this popup and queues a generic
 * confirm popup naming the team. Confirming starts the leave on TeamManager, and cancelling shows
 * this popup again from its own data.
 */
using UnityEngine;
using ZalviZo;

public class LeaveTeamButtonController : MonoBehaviour
{
    [SerializeField]
    UIPopUp m_popup;

    [SerializeField]
    tk2dUIItem m_uiItem;

    [SerializeField]
    tk2dSlicedSprite m_uiItemBackground;

    [NamedText]
    [SerializeField]
    string m_confirmLeaveTeamTitle;

    [NamedText]
    [SerializeField]
    string m_confirmLeaveTeamBody;

    [NamedText]
    [SerializeField]
    string m_confirmLeaveTeamOkButton;

    [NamedText]
    [SerializeField]
    string m_confirmLeaveTeamCancelButton;

    // Use this for initialization
    void Start()
    {
        m_uiItem.OnClick += LeaveTeam;
    }

    void LeaveTeam()
    {
        string title = LanguageProvider.Instance.GetNamedTextImmediate(m_confirmLeaveTeamTitle);
        string body = LanguageProvider.Instance.GetNamedTextImmediate(m_confirmLeaveTeamBody);
        body = string.Format(body, TeamManager.Instance.TeamName);
        string okText = LanguageProvider.Instance.GetNamedTextImmediate(m_confirmLeaveTeamOkButton);
        string cancelText = LanguageProvider.Instance.GetNamedTextImmediate(m_confirmLeaveTeamCancelButton);

        System.Action onOk = delegate()
        {
            // Runs on TeamManager rather than on this popup, which is dismissed right after the
            // confirm popup is queued.
            TeamManager.Instance.StartCoroutine(TeamManager.Instance.LeaveTeam());
        };

        System.Action onCancel = delegate()
        {
            UIPopupManager.Instance.DisplayPopup(m_popup.Data.Prefab, m_popup.Data);
        };

        // The confirm popup is queued before this one is dismissed, and cancel rebuilds this popup
        // from its saved prefab and data.
        CommonUtils.Instance.ShowGenericPopupNext(title, body, onOk, onCancel, okText, cancelText);
        m_popup.DismissPopup();
    }
}
