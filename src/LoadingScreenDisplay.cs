/*
 * Component that fills a loading-screen renderer and label each time it is enabled. Awake resolves
 * the camera from the object's layer when none is set. OnEnable scales the renderer for phone or
 * tablet, asks LoadingScreenData for an entry and loads its texture, keeping the loaded asset so
 * OnDisable can release it.
 */
using ZalviZo;
using UnityEngine;

public class LoadingScreenDisplay : MonoBehaviour
{
    [SerializeField] private Renderer m_imageDisplay;
    [SerializeField] private tk2dTextMesh m_label;

    [SerializeField] private tk2dCamera m_camera; // the camera that sees this hierarchy

    [SerializeField] private float m_imageSizePhone = 640.0f;
    [SerializeField] private float m_imageSizeTablet = 480.0f;

    private DownloadableAsset m_loadedAsset;

	void Awake()
	{
		if (m_camera == null)
		{
			if (tk2dCamera.CameraForLayer(gameObject.layer) != null)
			{
				m_camera = tk2dCamera.CameraForLayer(gameObject.layer);
			}
			else
			{
				DebugLog.LogWarning("EnableObjectBasedOnOrientation :: GameObject " + name + " is on layer " + gameObject.layer + ", which has no tk2dCamera currently viewing it.");
			}
		}
	}

	private void OnEnable()
	{
        // Scale is set before the content check, so it is applied even when no configuration is
        // loaded.
        m_imageDisplay.transform.localScale = GetImageDisplaySize();
        bool result = false;
        // If any level of the configuration is missing, the renderer and label keep whatever state
        // they had.
        if (Configuration.Current != null && Configuration.Current.MiscData != null
            && Configuration.Current.MiscData.LoadingScreenData != null)
        {
            // GetItem returns null only for an empty list; the texture load can still fail, and
            // either case hides the image and clears the label below.
            LoadingScreenData.LoadingScreenItem data = Configuration.Current.MiscData.LoadingScreenData.GetItem();

            if (data != null && AssetCatalogueUtils.UpdateSpriteWithLoadedTextureDontModifyAlpha(m_imageDisplay, data.m_textureKey, true, out m_loadedAsset))
            {
                result = true;
                if (!string.IsNullOrEmpty(data.m_namedTextKey) && LanguageProvider.Instance.HasNamedText(data.m_namedTextKey))
                {
                    m_label.text = LanguageProvider.Instance.GetNamedTextImmediate(data.m_namedTextKey);
                }
                else
                {
                    m_label.text = string.Empty;
                }
            }

            if (!result)
            {
                m_imageDisplay.enabled = false;
                m_label.text = string.Empty;
            }
            else
            {
                m_imageDisplay.enabled = true;
            }
        }
    }

    void OnDisable()
    {
        if (m_loadedAsset != null)
        {
            m_loadedAsset.DeRegisterLoadAsTexture();
        }
    }

    Vector3 GetImageDisplaySize()
    {
        float size = m_imageSizePhone;

        
        DeviceOrientation orientation = OrientationHelper.GetOrientationFromTk2dCamera(m_camera);
        // In landscape the width is tested, otherwise the height, against 750 pixels; for example,
        // a landscape screen 1024 pixels wide gets the tablet size, 480 by default.
        if (orientation == DeviceOrientation.LandscapeLeft || orientation == DeviceOrientation.LandscapeRight)
        {
            if (Screen.width > 750)
            {
                size = m_imageSizeTablet;
            }
        }
        else
        {
            if (Screen.height > 750)
            {
                size = m_imageSizeTablet;
            }
        }
            
        return new Vector3(size,size, 1);
    }
}
