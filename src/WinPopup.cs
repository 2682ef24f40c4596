/*
 * Win popup that plays a reveal sequence and offers retry and next. Start hooks the buttons and
 * starts PlayShowSequence, which shows stars, pauses, awards level-end currency and reveals the
 * play buttons; an impatient tap reveals them early. Currency is awarded at most once, through a
 * flag shared by the sequence and both buttons, and OnDestroy stops the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using ZalviZo;
using UnityEngine;

public class WinPopup : MonoBehaviour
{
    [SerializeField] private tk2dUIItem m_retryLevelButton;
    [SerializeField] private tk2dUIItem m_nextButton;
    [SerializeField] private ScoreDisplay m_scoreDisplay;
    [SerializeField] private GameObject m_softCurrencyEarnedDisplay;
    [SerializeField] private float m_pauseBeforeAwardCurrency;
    [SerializeField] private float m_pauseAfterAwardCurrency;
    [SerializeField] private tk2dUIItem m_impatientPressButton;
    [SerializeField] private GameObject m_playButtonEnable;

    /// <summary>
    /// The enumerator is kept so that OnDestroy can pass the same instance to StopCoroutine.
    /// </summary>
    private IEnumerator m_showSequenceCoroutine;
    private bool m_hasAwardedCurrency = false;

    void Start()
    {
        m_hasAwardedCurrency = false;
        if (m_retryLevelButton != null)
        {
            m_retryLevelButton.OnClick += HandleRetryButtonClicked;
        }
        m_nextButton.OnClick += HandleNextButtonClicked;
        m_impatientPressButton.OnClick += HandleImpatientClicked;

        m_softCurrencyEarnedDisplay.CustomActivate(false);

        m_showSequenceCoroutine = PlayShowSequence();
        StartCoroutine(m_showSequenceCoroutine);
    }

    /// <summary>
    /// Reveals the play buttons early and hides itself; once the buttons are active, later taps do
    /// nothing.
    /// </summary>
    private void HandleImpatientClicked()
    {
        if (m_playButtonEnable.activeInHierarchy == false)
        {
            m_playButtonEnable.SetActive(true);
            m_impatientPressButton.gameObject.SetActive(false);
        }
    }

    private IEnumerator PlayShowSequence()
    {
        // Waits for the star display to finish before the currency display appears.
        yield return StartCoroutine(m_scoreDisplay.DisplayStars(Singleton<SelectedLevel>.Instance.Get().GetBoard()));

        m_softCurrencyEarnedDisplay.SetActive(true);

        yield return new WaitForSeconds(m_pauseBeforeAwardCurrency);

        TryAwardCurrency();

        yield return new WaitForSeconds(m_pauseAfterAwardCurrency);

        if (m_playButtonEnable.activeInHierarchy == false)
        {
            m_playButtonEnable.SetActive(true);
            m_impatientPressButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Guarded by m_hasAwardedCurrency, so a button click mid-sequence awards at once and the
    /// sequence's later call does nothing.
    /// </summary>
    private void TryAwardCurrency()
    {
        if (!m_hasAwardedCurrency)
        {
            Singleton<CurrencyManager>.Instance.AwardCurrencyEarnedOnLevelEnd(true, m_softCurrencyEarnedDisplay.transform);
            m_hasAwardedCurrency = true;
        }
    }

    private void HandleRetryButtonClicked()
    {
        TryAwardCurrency();

        // The level is read before PrepareToRetryCurrentLevel and the popup dismissal, then
        // selected again.
        LevelReference currentSelectedLevel = Singleton<SelectedLevel>.Instance.Get();

        Singleton<GameFlowCoordinator>.Instance.PrepareToRetryCurrentLevel();

        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();

        Singleton<GameFlowCoordinator>.Instance.SelectLevel(currentSelectedLevel, false);
    }

    private void HandleNextButtonClicked()
    {
        TryAwardCurrency();

        // Returns to the map for the current level before the popup is dismissed.
        Singleton<GameFlowCoordinator>.Instance.BackToAreaMapFromGame(Singleton<SelectedLevel>.Instance.Get());
        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
    }

    void OnDestroy()
    {
        if (m_showSequenceCoroutine != null)
        {
            StopCoroutine(m_showSequenceCoroutine);
        }

        // The retry button is optional, so it is null-checked here as it is in Start.
        if(m_retryLevelButton != null)
        {
            m_retryLevelButton.OnClick -= HandleRetryButtonClicked;
        }
        
        m_nextButton.OnClick -= HandleNextButtonClicked;
    }
}
