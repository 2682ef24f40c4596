/*
 * Popup that advertises a newly unlocked shop pack and leads the player to it. SetUp must run
 * first: it loads the pack's icon texture, fills the texts and reports the prompt to analytics. A
 * click then opens the shop and scrolls to the stored pack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZalviZo;

public class ShopUnlockPopUp : MonoBehaviour
{
    [SerializeField] private UIPopUp m_popup;
    [SerializeField] private tk2dTextMesh m_itemNameTextMesh;
    [SerializeField] private tk2dTextMesh m_bodyTextLabel;
    [SerializeField] private tk2dTextMesh m_titleTextLabel;
    [SerializeField] private Renderer m_imageSpriteFromTexture;
    [SerializeField] private tk2dUIItem m_uiItem;
    ShopItemPack m_packToDisplay;
    DownloadableAsset m_textureAsset;

    void Start()
    {
        m_uiItem.OnClick += () =>
        {
            StartCoroutine(HandleGoToShop());
        };
    }

    /// <summary>
    /// Releases the texture taken in SetUp, if one was loaded.
    /// </summary>
    void OnDestroy()
    {
        if (m_textureAsset != null)
        {
            m_textureAsset.DeRegisterLoadAsTexture();
        }
    }

    public void SetUp(ShopItemPack packToDisplay)
    {
        m_packToDisplay = packToDisplay;
        AssetCatalogueUtils.UpdateSpriteWithLoadedTexture(m_imageSpriteFromTexture, packToDisplay.IconTextureID, true, out m_textureAsset);
        // An empty title leaves the name blank instead of looking up a key.
        m_itemNameTextMesh.text = string.IsNullOrEmpty(packToDisplay.Title) ? string.Empty : ZalviZo.LanguageProvider.Instance.GetNamedTextImmediate(packToDisplay.Title);
        m_titleTextLabel.text = ZalviZo.LanguageProvider.Instance.GetNamedTextImmediate(packToDisplay.UnlockPopupTitle);
        m_bodyTextLabel.text = ZalviZo.LanguageProvider.Instance.GetNamedTextImmediate(packToDisplay.UnlockPopupDescription);
        Singleton<AmplitudeAnalytics>.Instance.ShowShopItemUnlockedPrompt(packToDisplay);
    }

    /// <summary>
    /// Shows the shop screen, waits until the end of that frame before scrolling to the pack, and
    /// dismisses this popup last.
    /// </summary>
    IEnumerator HandleGoToShop()
    {
        Singleton<UIScreenManager>.Instance.ShowScreen("ShopScreen");
        yield return new WaitForEndOfFrame();
        Singleton<ShopScreen>.Instance.ScrollToItem(m_packToDisplay);
        m_popup.DismissPopup();
    }
}
