using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalviZo
{
    public class UIPopupData
    {
        public GameObject Prefab;
        public Action<UIPopUp> PopupDismissedCallback;
    }

    public class UIPopUp : MonoBehaviour
    {
        public UIPopupData Data { get; private set; }

        public virtual void SetupPopup(UIPopupData data)
        {
            Data = data;
        }

        public void DismissPopup()
        {
            UIPopupManager.Instance.DismissPopup(this);
        }

        /// <summary>
        /// Locking turns off every tk2dUIItem under the popup; unlocking turns them on.
        /// </summary>
        public void LockInput(bool locked)
        {
            foreach (tk2dUIItem item in GetComponentsInChildren<tk2dUIItem>())
            {
                item.enabled = !locked;
            }
        }
    }

    /// <summary>
    /// Shows one popup at a time; the others wait, inactive, in a queue.
    /// </summary>
    public class UIPopupManager : Singleton<UIPopupManager>
    {
        private List<UIPopUp> m_queue = new List<UIPopUp>();
        private UIPopUp m_current;
        private Transform m_waitingRoot;

        public UIPopUp DisplayPopup(GameObject prefab, UIPopupData data)
        {
            return Enqueue(prefab, data, m_queue.Count);
        }

        public UIPopUp AddPopupToFrontOfQueue(GameObject prefab, UIPopupData data)
        {
            return Enqueue(prefab, data, 0);
        }

        public void DismissCurrentPopup()
        {
            if (m_current != null)
            {
                DismissPopup(m_current);
            }
        }

        public void DismissPopup(UIPopUp popup)
        {
            if (popup == m_current)
            {
                m_current = null;
            }
            m_queue.Remove(popup);
            Destroy(popup.gameObject);
            if (popup.Data.PopupDismissedCallback != null)
            {
                popup.Data.PopupDismissedCallback(popup);
            }
            ShowNext();
        }

        private UIPopUp Enqueue(GameObject prefab, UIPopupData data, int position)
        {
            if (m_waitingRoot == null)
            {
                GameObject waiting = new GameObject("WaitingPopups");
                waiting.SetActive(false);
                m_waitingRoot = waiting.transform;
            }

            UIPopUp popup = Instantiate(prefab, m_waitingRoot).GetComponent<UIPopUp>();
            data.Prefab = prefab;
            popup.SetupPopup(data);
            m_queue.Insert(position, popup);
            ShowNext();
            return popup;
        }

        private void ShowNext()
        {
            if (m_current == null && m_queue.Count > 0)
            {
                m_current = m_queue[0];
                m_queue.RemoveAt(0);
                m_current.transform.SetParent(transform);
            }
        }
    }
}
