using System.Collections.Generic;
using UnityEngine;
using ZalviZo;

public class ShopItemDetailDisplay : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_titleTextMesh;

    [SerializeField]
    private Renderer m_icon;

    public void Initialise(ShopItemPack pack, GameObject popupPrefab, string analyticsSource)
    {
        DownloadableAsset iconAsset;
        m_titleTextMesh.text = LanguageProvider.Instance.GetNamedTextImmediate(pack.Title);
        AssetCatalogueUtils.UpdateSpriteWithLoadedTexture(m_icon, pack.IconTextureID, true, out iconAsset);
    }
}

public class ShopScreen : Singleton<ShopScreen>
{
    [SerializeField]
    private tk2dUIScrollableArea m_scrollableArea;

    /// <summary>
    /// Scrolls to the pack's place in the shop's list, 0 for the first and 1 for the last.
    /// </summary>
    public void ScrollToItem(ShopItemPack pack)
    {
        List<ShopItemPack> packs = Configuration.Current.ShopItemPacks;
        m_scrollableArea.Value = packs.Count > 1 ? packs.IndexOf(pack) / (float)(packs.Count - 1) : 0;
    }
}

public class AmplitudeAnalytics : Singleton<AmplitudeAnalytics>
{
    public void CloseShopItemWithoutPurchase(ShopItemPack pack, string source)
    {
        Amplitude.Instance.logEvent("Shop Item Closed Without Purchase", new Dictionary<string, object> { { "pack", pack.Title }, { "source", source } });
    }

    public void ShowShopItemUnlockedPrompt(ShopItemPack pack)
    {
        Amplitude.Instance.logEvent("Shop Item Unlocked Prompt", new Dictionary<string, object> { { "pack", pack.Title } });
    }

    public void ViewSpellbook()
    {
        Amplitude.Instance.logEvent("View Spellbook", new Dictionary<string, object>());
    }
}

public class AchievementDisplayItem : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_nameTextMesh;

    public void Initialise(AchievementInstance achievement, ShowAchievementsPopup popup)
    {
        m_nameTextMesh.text = LanguageProvider.Instance.GetNamedTextImmediate(achievement.NameKey);
    }
}

/// <summary>
/// Places its children in a grid, row by row, m_columns to a row.
/// </summary>
public class LayoutGrid : MonoBehaviour
{
    [SerializeField]
    private int m_columns = 1;

    [SerializeField]
    private Vector2 m_cellSize = new Vector2(100, 100);

    public void RepositionChildren()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = new Vector3(i % m_columns * m_cellSize.x, -(i / m_columns) * m_cellSize.y, 0);
        }
    }
}

/// <summary>
/// A one-column grid.
/// </summary>
public class ScrollLayout : LayoutGrid
{
}
