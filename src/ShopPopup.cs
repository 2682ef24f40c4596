/*
 * Shop popup for one item pack. SetupPopup reads the pack and analytics source from the popup
 * data, passes them to the detail display and hooks the dismiss button, whose handler may report a
 * close-without-purchase event before dismissing.
 */
using UnityEngine;
using ZalviZo;

public class ShopPopupData : UIPopupData
{
    public ShopItemPack m_shopItem;
    public string m_analyticsSource;
}

public class ShopPopup : UIPopUp 
{
    [SerializeField] private tk2dUIItem m_dismissUiItem;

    [SerializeField] private ShopItemDetailDisplay m_detailDisplay;

    private ShopItemPack m_currentItem;

    private string m_analyticsSource;

    public override void SetupPopup(UIPopupData data) 
    {
        base.SetupPopup(data);

        // Data that is not a ShopPopupData casts to null, and the next line then throws.
        ShopPopupData shopData = data as ShopPopupData;

        m_currentItem = shopData.m_shopItem;
        m_analyticsSource = shopData.m_analyticsSource;

        m_detailDisplay.Initialise(m_currentItem, data.Prefab, m_analyticsSource);

        m_dismissUiItem.OnClick += HandleCloseButtonClicked;
    }


    private void HandleCloseButtonClicked() 
    {
        // The event is sent only when the SendShopOpenCloseEvents setting exists and is true.
        if (Singleton<AppConfiguration>.Instance.GetConfigurationBool("SendShopOpenCloseEvents").HasValue && Singleton<AppConfiguration>.Instance.GetConfigurationBool("SendShopOpenCloseEvents").Value)
        {
            Singleton<AmplitudeAnalytics>.Instance.CloseShopItemWithoutPurchase(m_currentItem, m_analyticsSource);
        }
        DismissPopup();
    }
}
