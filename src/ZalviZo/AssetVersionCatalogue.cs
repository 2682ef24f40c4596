using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ZalviZo
{
    /// <summary>
    /// An asset downloaded earlier: a file named by the asset in the AssetBundles folder.
    /// </summary>
    public class DownloadableAsset
    {
        private Texture2D m_texture;

        public DownloadableAsset(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public int TextureUseCount { get; private set; }

        public Texture2D RegisterLoadAsTexture()
        {
            ++TextureUseCount;
            if (m_texture == null)
            {
                m_texture = new Texture2D { name = Name };
            }
            return m_texture;
        }

        /// <summary>
        /// The texture is released when its last user lets go.
        /// </summary>
        public void DeRegisterLoadAsTexture()
        {
            if (--TextureUseCount == 0)
            {
                m_texture = null;
            }
        }
    }

    /// <summary>
    /// The assets downloaded earlier, found in persistentDataPath/AssetBundles/.
    /// </summary>
    public class AssetVersionCatalogue : Singleton<AssetVersionCatalogue>
    {
        private Dictionary<string, DownloadableAsset> m_assets = new Dictionary<string, DownloadableAsset>();

        private static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "AssetBundles"); }
        }

        public void RegisterForAsset(string assetName, Func<DownloadableAsset, bool> onLoaded, Func<DownloadableAsset, bool> onUnloaded)
        {
            DownloadableAsset asset = GetAssetFromName(assetName);
            if (asset != null)
            {
                onLoaded(asset);
            }
        }

        public DownloadableAsset GetAssetFromName(string assetName)
        {
            if (string.IsNullOrEmpty(assetName) || !File.Exists(Path.Combine(Folder, assetName)))
            {
                return null;
            }
            if (!m_assets.ContainsKey(assetName))
            {
                m_assets[assetName] = new DownloadableAsset(assetName);
            }
            return m_assets[assetName];
        }

        public UnityEngine.Object LoadFromAssetBundles(string objectName)
        {
            foreach (string file in Directory.GetFiles(Folder))
            {
                AssetBundle bundle = AssetBundle.LoadFromFile(file);
                UnityEngine.Object loaded = bundle != null ? bundle.LoadAsset(objectName) : null;
                if (loaded != null)
                {
                    return loaded;
                }
            }
            return null;
        }
    }

    public static class AssetCatalogueUtils
    {
        public static bool UpdateSpriteWithLoadedTexture(Renderer renderer, string key, bool registerUse, out DownloadableAsset asset)
        {
            return UpdateSpriteWithLoadedTextureDontModifyAlpha(renderer, key, registerUse, out asset);
        }

        /// <summary>
        /// Puts the texture of the key on the renderer, a downloaded asset first, else Resources.
        /// </summary>
        public static bool UpdateSpriteWithLoadedTextureDontModifyAlpha(Renderer renderer, string key, bool registerUse, out DownloadableAsset asset)
        {
            asset = AssetVersionCatalogue.Instance.GetAssetFromName(key);
            Texture texture = asset != null ? asset.RegisterLoadAsTexture() : Resources.Load(key) as Texture2D;
            if (texture == null)
            {
                return false;
            }
            renderer.material.mainTexture = texture;
            return true;
        }
    }
}
