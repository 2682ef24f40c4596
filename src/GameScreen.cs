/*
 * Screen component that shows its board object while enabled and hides it while disabled.
 * SetUpGameUI sets up every GameModeUI found in the scene, then raises OnReset.
 */
using System;
using ZalviZo;
using UnityEngine;

public class GameScreen : MonoBehaviour 
{
    [SerializeField] private GameObject m_boardDisplay;

    public event Action OnReset;

    public void SetUpGameUI()
    {
        GameModeUI[] gameModeUIs = FindObjectsOfType<GameModeUI>();
        for (int i = 0; i < gameModeUIs.Length; i++)
        {
            gameModeUIs[i].SetUp();
        }

        if (OnReset != null) 
        {
            OnReset();
        }
    }

	private void OnEnable()
	{
        m_boardDisplay.SetActive(true);
	}

	private void OnDisable()
	{
        m_boardDisplay.SetActive(false);
	}
}
