/*
 * Loads a page's declared assets one after another in Start, then calls Init, marks every BaseView
 * in the scene as preloaded, and hands over to the loading screen. Loaded pictures go into two
 * static dictionaries keyed by asset path, which every page shares. Each page records the keys it
 * wrote and the objects it created, and its OnDestroy removes those keys and destroys those
 * objects. Subclasses fill in Init and OnLoadingRemoved. OnLoadingRemoved runs straight from Start
 * when no loading screen exists, and otherwise from the loading screen's OnRemoved event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every page: preloads its assets into the shared dictionaries, then Init, then waits for the loading screen.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    public enum AssetPath { StreamingAssets, Resources }
    public enum AssetType { Texture2D, Sprite, Sprites }
    public enum AssetWrapMode { Clamp, Repeat }

    [Serializable]
    public class Asset
    {
        public string path;
        public AssetPath folder;
        public AssetType type;
        public bool readable;
        public AssetWrapMode warpMode;
        /// <summary>
        /// Used only for sprites built from StreamingAssets pictures; the default is the centre of
        /// the picture.
        /// </summary>
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public SpriteMeshType meshType;
    }

    /// <summary>
    /// Keyed by Asset.path. For a Sprites entry, each sprite goes in as path/spriteName, and the
    /// first sprite's texture goes in under the bare path.
    /// </summary>
    public static Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
    public static Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();

    [Header("预加载的资源")]
    public Asset[] preLoadTextures;

    // What this page put into the dictionaries, and what it made itself (freed on destroy).
    List<string> m_textureKeys = new List<string>();
    List<string> m_spriteKeys = new List<string>();
    List<UnityEngine.Object> m_made = new List<UnityEngine.Object>();

    protected virtual IEnumerator Start()
    {
        LoadingStudio loading = Loading.current;
        // The subscription is made before the first yield, so a removal that happens while assets
        // are still loading still reaches this page.
        if (loading != null) { loading.OnRemoved += OnRemoved; }

        if (preLoadTextures != null)
        {
            // Assets load one at a time in array order, because each LoadAsset coroutine finishes
            // before the next one starts.
            foreach (Asset asset in preLoadTextures) { yield return LoadAsset(asset); }
        }

        Init();
        foreach (BaseView view in FindObjectsOfType<BaseView>()) { view.isPreloaded = true; }

        // Without a loading screen, OnLoadingRemoved runs here. With the launch loading screen,
        // this page neither waits for it nor removes it.
        if (loading == null) { OnLoadingRemoved(); }
        else if (!loading.isLaunchLoading)
        {
            // The loop uses Unity's null comparison on each frame, so a loading screen destroyed
            // elsewhere ends the wait.
            while (loading != null && !loading.loadingProgressIsEnd) { yield return null; }
            if (loading != null) { loading.Remove(); }
        }
    }

    void OnRemoved(LoadingStudio loading)
    {
        // Unity's overloaded comparison makes a page that has already been destroyed ignore a late
        // callback.
        if (this != null) { OnLoadingRemoved(); }
    }

    protected virtual void Init() { }

    protected virtual void OnLoadingRemoved() { }

    IEnumerator LoadAsset(Asset asset)
    {
        if (asset == null || string.IsNullOrEmpty(asset.path)) { yield break; }
        string key = asset.path;
        // Sprite entries are checked in loadedSprite and the other types in loadedTexture2D. A
        // path that is already present, even one loaded by another page, is skipped.
        if (asset.type == AssetType.Sprite ? loadedSprite.ContainsKey(key) : loadedTexture2D.ContainsKey(key)) { yield break; }

        if (asset.folder == AssetPath.Resources)
        {
            if (asset.type == AssetType.Sprites)
            {
                // This load is synchronous. For example, a sprite named star at ui/icons is kept
                // as ui/icons/star.
                Sprite[] sprites = Resources.LoadAll<Sprite>(key);
                foreach (Sprite s in sprites) { Keep(key + "/" + s.name, s); }
                if (sprites.Length > 0) { Keep(key, sprites[0].texture); }
            }
            else
            {
                // Objects loaded from Resources are not added to m_made, so OnDestroy only removes
                // their keys and does not destroy them.
                ResourceRequest rr = asset.type == AssetType.Sprite ? Resources.LoadAsync<Sprite>(key) : Resources.LoadAsync<Texture2D>(key);
                yield return rr;
                if (rr.asset is Sprite) { Keep(key, (Sprite)rr.asset); }
                else if (rr.asset is Texture2D) { Keep(key, (Texture2D)rr.asset); }
            }
            yield break;
        }

        // Sprites entries are only read from Resources; from StreamingAssets they load nothing.
        if (asset.type == AssetType.Sprites) { yield break; }
        WWW www = new WWW(FileUtil.streamingAssetPath + key);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // readable picks the copy that keeps its pixels readable on the CPU; otherwise the
            // texture is non-readable.
            Texture2D texture = asset.readable ? www.texture : www.textureNonReadable;
            texture.wrapMode = asset.warpMode == AssetWrapMode.Repeat ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
            texture.name = key;
            // The texture is kept for Sprite entries too, so such an entry fills both dictionaries
            // under the same key.
            Keep(key, texture);
            m_made.Add(texture);
            if (asset.type == AssetType.Sprite)
            {
                // The sprite covers the whole texture at 100 pixels per unit, with the pivot and
                // mesh type taken from the entry.
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), asset.pivot, 100, 0, asset.meshType);
                Keep(key, sprite);
                m_made.Add(sprite);
            }
        }
        else
        {
            // A failed load is only printed and stores nothing, and the page still goes on to
            // Init.
            print(www.error);
        }
        www.Dispose();
    }

    void Keep(string key, Texture2D texture)
    {
        // The indexer overwrites any existing entry instead of throwing on a duplicate key.
        loadedTexture2D[key] = texture;
        m_textureKeys.Add(key);
    }

    void Keep(string key, Sprite sprite)
    {
        loadedSprite[key] = sprite;
        m_spriteKeys.Add(key);
    }

    protected virtual void OnDestroy()
    {
        foreach (string key in m_textureKeys) { loadedTexture2D.Remove(key); }
        foreach (string key in m_spriteKeys) { loadedSprite.Remove(key); }
        // Keys are unlisted first. Then only the objects this page created are destroyed, and any
        // that were already destroyed are skipped.
        foreach (UnityEngine.Object obj in m_made) { if (obj != null) { DestroyImmediate(obj); } }
        m_textureKeys.Clear();
        m_spriteKeys.Clear();
        m_made.Clear();
    }
}
