/*
 * On start, clears any selected in-game boost and reports a spellbook view to analytics.
 */
using ZalviZo;
using UnityEngine;

public class SpellbookPopup : MonoBehaviour
{
    private void Start()
    {
        Singleton<InGameBoostController>.Instance.SetInGameBoostSelected(null);
        Singleton<AmplitudeAnalytics>.Instance.ViewSpellbook();
    }
}
