/*
 * Tutorial popup with either one or two buttons. Each setup method shows its button hierarchy,
 * hides the other one, sets the title and body, and hooks click handlers. The SetButtonText
 * overloads label the buttons of the matching layout.
 */
using System;
using ZalviZo;
using UnityEngine;


public class TutorialPopup : MonoBehaviour 
{
    [SerializeField] private UIPopUp m_popup;

    [SerializeField] private GameObject m_oneButtonHierarchy;
    [SerializeField] private GameObject m_twoButtonHierarchy;

    [SerializeField] private tk2dTextMesh m_titleTextMesh;
    [SerializeField] private tk2dTextMesh m_bodyTextMesh;

    [SerializeField] private tk2dTextMesh m_defaultButtonTextMesh;
    [SerializeField] private tk2dTextMesh m_acceptButtonTextMesh;
    [SerializeField] private tk2dTextMesh m_dismissButtonTextMesh;

    [SerializeField] private tk2dUIItem m_defaultItem;
    [SerializeField] private tk2dUIItem m_confirmItem;
    [SerializeField] private tk2dUIItem m_dismissItem;


    /// <summary>
    /// Handlers are added with +=, so each setup call adds to those already attached and none are
    /// removed.
    /// </summary>
    public void SetupWithOneButton(string title, string body, Action defaultAction)
    {
        m_oneButtonHierarchy.SetActive(true);
        m_twoButtonHierarchy.SetActive(false);

        m_titleTextMesh.text = title;
        m_bodyTextMesh.text = body;
        // The caller's action is added before DismissPopup, so it is invoked first when the button
        // is clicked.
        if (defaultAction != null)
        {
            m_defaultItem.OnClick += defaultAction;
        }
        m_defaultItem.OnClick += m_popup.DismissPopup;
    }

    public void SetupWithTwoButton(string title, string body, Action confirmAction, Action dismissAction)
    {
        m_oneButtonHierarchy.SetActive(false);
        m_twoButtonHierarchy.SetActive(true);

        m_titleTextMesh.text = title;
        m_bodyTextMesh.text = body;
        if(confirmAction != null)
        {
            m_confirmItem.OnClick += confirmAction;
        }
        // Both buttons dismiss the popup whether or not an action was given; a null action is
        // simply skipped.
        m_confirmItem.OnClick += m_popup.DismissPopup;
        if (dismissAction != null)
        {
            m_dismissItem.OnClick += dismissAction;
        }
        m_dismissItem.OnClick += m_popup.DismissPopup;
    }

    public void SetButtonText(string defaultText)
    {
        m_defaultButtonTextMesh.text = defaultText;
    }

    /// <summary>
    /// This two-text overload labels the accept and dismiss buttons of the two-button layout.
    /// </summary>
    public void SetButtonText(string acceptText, string dismissText)
    {
        m_acceptButtonTextMesh.text = acceptText;
        m_dismissButtonTextMesh.text = dismissText;
    }
}
