using System;
using UnityEngine;

namespace ZalviZo
{
    /// <summary>
    /// Queues the generic dialog (a UIPopUp with a TutorialPopup) at the front of the popups.
    /// </summary>
    public class CommonUtils : Singleton<CommonUtils>
    {
        [SerializeField]
        private GameObject m_genericPopupPrefab;

        public void ShowGenericPopupNext(string title, string body, string buttonText)
        {
            TutorialPopup popup = ShowGenericPopup();
            popup.SetupWithOneButton(title, body, null);
            popup.SetButtonText(buttonText);
        }

        public void ShowGenericPopupNext(string title, string body, Action onOk, Action onCancel, string okText, string cancelText)
        {
            TutorialPopup popup = ShowGenericPopup();
            popup.SetupWithTwoButton(title, body, onOk, onCancel);
            popup.SetButtonText(okText, cancelText);
        }

        private TutorialPopup ShowGenericPopup()
        {
            return UIPopupManager.Instance.AddPopupToFrontOfQueue(m_genericPopupPrefab, new UIPopupData()).GetComponent<TutorialPopup>();
        }
    }

    /// <summary>
    /// Shows one of the screens by name and hides the others.
    /// </summary>
    public class UIScreenManager : Singleton<UIScreenManager>
    {
        [SerializeField]
        private GameObject[] m_screens;

        public void ShowScreen(string screenName)
        {
            foreach (GameObject screen in m_screens)
            {
                screen.SetActive(screen.name == screenName);
            }
        }
    }
}
