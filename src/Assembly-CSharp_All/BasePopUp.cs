/*
 * Shows a modal popup behind a darkening mask, animates it in from the top or by scaling up, and
 * destroys it after an animated close. Start runs the intro: it hides the container, fades the
 * mask, waits for an optional view to report it is preloaded, and then StartPreLoad starts one
 * LoadAsset coroutine per configured asset, each filling the shared sprite and texture
 * dictionaries. The last load to finish starts PreLoadComplete, which calls OnStart, plays the
 * entry animation, turns raycasts back on and calls OnShow. Subclasses hook these virtuals and
 * read loaded assets from the dictionaries. Close reverses the entry while a BlockLayer is up, and
 * OnDestroy frees what was loaded from streaming assets.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasePopUp : MonoBehaviour
{
    /// <summary>
    /// With None the popup still scales in from zero when shown, but Close skips both exit
    /// animations and only fades the mask before the object is destroyed.
    /// </summary>
    public enum AnimType { TopToCenter, Scale, None }

    public AnimType animType = AnimType.Scale;

    [Header("预加载的资源")]
    public BaseView checkViewLoaded;
    /// <summary>
    /// Assets fetched before the popup appears; each entry is loaded by its own LoadAsset
    /// coroutine, and the last one to finish releases the entry animation.
    /// </summary>
    public BasePageManager.Asset[] preLoadTextures;
    /// <summary>
    /// Count of finished LoadAsset coroutines; preloading is complete when it reaches m_loadTotal,
    /// the number of assets.
    /// </summary>
    int m_loadIndex;
    int m_loadTotal;

    public Graphic mask;
    public RectTransform container;
    public Graphic[] animDisables;
    public RectTransform handTip;

    /// <summary>
    /// Keyed by asset path; a Sprites-type atlas also adds one entry per sub-sprite under
    /// "path/spriteName". Entries loaded from streaming assets are destroyed in OnDestroy.
    /// </summary>
    public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

    public UnityEngine.Events.UnityEvent onStartEvent;
    public UnityEngine.Events.UnityEvent onShowEvent;
    public UnityEngine.Events.UnityEvent onCloseEvent;
    /// <summary>
    /// Set by Show before Start runs. When present, the container grows out of this transform's
    /// position and shrinks back into it, instead of scaling in place.
    /// </summary>
    [HideInInspector]
    public Transform scaleCenter;

    //----------------------------------Begin----设置音效----------------------------------
    protected string m_openPopupSoundPath = "UI/pop_up_open";   //弹窗
    protected string m_closePopupSoundPath = "UI/pop_up_close";
    //----------------------------------End------设置音效----------------------------------

    Vector3 m_ContainerPos;
    protected virtual IEnumerator Start()
    {
        // Recorded so the scale animation can move the container back here after it starts at
        // scaleCenter.
        m_ContainerPos = container.position;

        // The listed graphics ignore clicks until the entry animation ends and PreLoadComplete
        // turns them back on.
        foreach (var c in animDisables) { if (c != null) { c.raycastTarget = false; } }

        mask.color = new Color(0, 0, 0, 0);
        // 1200 is the off-screen start y; PreLoadComplete animates it to 0, and _Close animates it
        // back out to 1200.
        if (animType == AnimType.TopToCenter) { container.anchoredPosition = new Vector2(container.anchoredPosition.x, 1200); }
        else { container.localScale = Vector3.zero; }
        yield return mask.DOFade(0.5f, 0.4f).WaitForCompletion();

        // Pause before loading begins; the scale type waits longer.
        if (animType == AnimType.TopToCenter) { yield return new WaitForSeconds(0.1f); }
        else { yield return new WaitForSeconds(0.4f); }

        // Polls once per frame until the referenced view has finished its own preload, so this
        // popup's loading and animation never start before that view is ready.
        if (checkViewLoaded) { while (!checkViewLoaded.isPreloaded) { yield return new WaitForEndOfFrame(); } }

        StartPreLoad();

        // Subscribed only after the intro and removed in OnDestroy, so the subclass unlock
        // handlers run only while the popup exists.
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);
    }

    protected virtual void OnUnlockContents() { }
    protected virtual void OnUnlockLevels() { }

    /// <summary>
    /// Unlocks every ToolIconButton under the given transform, inactive ones included; a null
    /// transform is ignored.
    /// </summary>
    protected void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (var icon in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                icon.Unlock(false);
            }
        }
    }

    protected void SetToolIconsClickSound(RectTransform icons)
    {
        if (icons)
        {
            // Replaces each icon's own click sound with the shared game-page icon sound. Each call
            // adds one more listener per icon.
            foreach (var icon in icons.GetComponentsInChildren<UITouchScale>(true))
            {
                icon.clickSound = null;
                icon.onTouchClick.AddListener(() =>
                {
                    GamePageManager.gamePageInstance.PlayClickIconsSound();
                });
            }
        }
    }

    public virtual void StartPreLoad()
    {
        // With no assets, m_loadTotal stays 0 and completion runs at once; otherwise the loads run
        // side by side and can finish in any order.
        if (preLoadTextures != null && preLoadTextures.Length > 0)
        {
            m_loadTotal = preLoadTextures.Length;
            foreach (var temp in preLoadTextures)
            {
                StartCoroutine(LoadAsset(temp));
            }
        }
        else
        {
            StartCoroutine(PreLoadComplete());
        }
    }

    IEnumerator LoadAsset(BasePageManager.Asset asset)
    {
        // Resources assets are loaded asynchronously and cached by path. A path already in the
        // matching dictionary is not loaded again, but it still counts toward m_loadIndex.
        if (asset.folder == BasePageManager.AssetPath.Resources)
        {
            switch (asset.type)
            {
                case BasePageManager.AssetType.Texture2D:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.path);
                        yield return rr;
                        if (rr.isDone) { loadedTexture2D[asset.path] = rr.asset as Texture2D; }
                    }
                    break;
                case BasePageManager.AssetType.Sprite:
                    if (!loadedSprite.ContainsKey(asset.path))
                    {
                        ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.path);
                        yield return rr;
                        if (rr.isDone) { loadedSprite[asset.path] = rr.asset as Sprite; }
                    }
                    break;
                // Loads every sprite sliced from one atlas synchronously. For path "UI/atlas" with
                // a sprite "star", the sprite is stored under "UI/atlas/star", and the atlas
                // texture, taken from the first sprite, is stored under "UI/atlas".
                case BasePageManager.AssetType.Sprites:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        Sprite[] sprites = Resources.LoadAll<Sprite>(asset.path);
                        for (int i = 0; i < sprites.Length; i++)
                        {
                            loadedSprite[asset.path + "/" + sprites[i].name] = sprites[i];
                        }
                        loadedTexture2D[asset.path] = sprites[0].texture;
                    }
                    break;
            }
            m_loadIndex++;
        }
        else
        {
            // A streaming-asset entry is skipped when its path is already cached for the same
            // type; otherwise the file is downloaded from the streaming assets folder.
            bool check = true;
            if (asset.type == BasePageManager.AssetType.Texture2D)
            {
                if (loadedTexture2D.ContainsKey(asset.path))
                {
                    check = false;
                }
            }
            else if (asset.type == BasePageManager.AssetType.Sprite)
            {
                if (loadedSprite.ContainsKey(asset.path))
                {
                    check = false;
                }
            }
            if (check)
            {
                WWW www = new WWW(FileUtil.streamingAssetPath + asset.path);
                yield return www;
                if (www.error == null || www.error.Length == 0)
                {
                    switch (asset.type)
                    {
                        case BasePageManager.AssetType.Texture2D:
                        case BasePageManager.AssetType.Sprite:
                            Texture2D texture = null;
                            // A readable texture keeps a CPU copy for pixel access; the
                            // non-readable one lives only on the GPU.
                            if (asset.readable) { texture = www.texture; }
                            else { texture = www.textureNonReadable; }

                            texture.wrapMode = (asset.warpMode) == BasePageManager.AssetWrapMode.Repeat ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
                            texture.filterMode = FilterMode.Bilinear;
                            loadedTexture2D[asset.path] = texture;

                            if (asset.type == BasePageManager.AssetType.Sprite)
                            {
                                // The sprite covers the whole texture at 100 pixels per unit;
                                // OnDestroy's full-size check relies on this to destroy it.
                                Sprite sprit = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), asset.pivot, 100, 0, asset.meshType);
                                loadedSprite[asset.path] = sprit;
                            }
                            break;
                    }
                }
                else
                {
                    print(www.error);
                }
                www.Dispose();
            }

            m_loadIndex++;
        }
        // Each coroutine compares after its own increment, so only the one that finishes last
        // matches. With three assets it sees 3 == 3 and starts PreLoadComplete after a 0.1 s
        // pause.
        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(PreLoadComplete());
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// OnStart fires before the entry animation, so subclasses can fill in loaded sprites while the
    /// content is still hidden. OnShow fires after the animation ends and raycasts are back on.
    /// </summary>
    IEnumerator PreLoadComplete()
    {
        OnStart();
        yield return new WaitForSeconds(0.05f);
        if (!string.IsNullOrEmpty(m_openPopupSoundPath))
            AudioManager.Instance.PlaySoundEffect(m_openPopupSoundPath, 1, 0);

        if (animType == AnimType.TopToCenter) { yield return container.DOAnchorPosY(0, 0.6f).SetEase(Ease.OutBack).WaitForCompletion(); }
        else
        {
            // Places the container at scaleCenter and moves it back to its recorded position while
            // it scales, both over 0.8 s.
            if (scaleCenter) { container.position = scaleCenter.position; container.DOMove(m_ContainerPos, 0.8f).SetEase(Ease.OutQuart); }
            yield return container.DOScale(1, 0.8f).SetEase(Ease.OutQuart).WaitForCompletion();
        }
        foreach (var c in animDisables) { if (c != null) { c.raycastTarget = true; } }
        OnShow();
    }

    /// <summary>
    /// Downloads an image from streaming assets, puts it on the renderer, and passes the new
    /// texture to callBack, or null on a download error. The previous sprite and its texture are
    /// destroyed first unless the sprite is packed in an atlas; in that case the reference is only
    /// cleared.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone == true)
        {
            if (sr)
            {
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture) { DestroyImmediate(sr.sprite.texture, false); DestroyImmediate(sr.sprite, false); }
                else { sr.sprite = null; }
            }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;

                if (sr) { sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect); }
                texture.name = url;

                if (callBack != null) { callBack(texture); }
            }
            else if (callBack != null) { callBack(null); }
        }
        www.Dispose();
    }
    /// <summary>
    /// Same flow as the SpriteRenderer overload; after the swap, the Image is also resized to the
    /// texture's pixel size.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, Image sr, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone == true)
        {
            if (sr)
            {
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture) { DestroyImmediate(sr.sprite.texture, false); DestroyImmediate(sr.sprite, false); }
                else { sr.sprite = null; }
            }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
                    sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                    sr.SetNativeSize();
                }
                texture.name = url;

                if (callBack != null) { callBack(texture); }
            }
            else if (callBack != null) { callBack(null); }
        }
        www.Dispose();
    }
    /// <summary>
    /// For RawImage, the old texture itself is destroyed before the new one is assigned, whatever
    /// its source.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, RawImage sr, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone == true)
        {
            if (sr && sr.texture) { DestroyImmediate(sr.texture, false); }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                if (sr) { sr.texture = texture; }
                texture.name = url;

                if (callBack != null) { callBack(texture); }
            }
            else if (callBack != null) { callBack(null); }
        }
        www.Dispose();
    }

    /// <summary>
    /// Downloads without assigning anything; the texture handed to callBack is not tracked in the
    /// preload dictionaries, so the caller owns it.
    /// </summary>
    protected IEnumerator LoadTexture(string url, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone == true)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                texture.name = url;
                if (callBack != null) { callBack(texture); }
            }
            else if (callBack != null) { callBack(null); }
        }
        www.Dispose();
    }

    protected virtual void OnStart()
    {
        onStartEvent.Invoke();
    }

    protected virtual void OnShow()
    {
        onShowEvent.Invoke();
    }

    public virtual void Close()
    {
        StartCoroutine(_Close());
    }
    IEnumerator _Close()
    {
        // The BlockLayer pushed here is popped only after the mask fade, so it stays up for the
        // whole close sequence.
        BlockLayer.Show();

        // Half-second pause before the sound and the exit animation.
        yield return new WaitForSeconds(0.5f);

        //----------------------------------Begin----设置音效----------------------------------
        if (!string.IsNullOrEmpty(m_closePopupSoundPath))
            AudioManager.Instance.PlaySoundEffect(m_closePopupSoundPath, 1, 0);
        //----------------------------------End------设置音效----------------------------------

        if (animType == AnimType.TopToCenter) { yield return container.DOAnchorPosY(1200, 0.6f).SetEase(Ease.InBack).WaitForCompletion(); }
        else if (animType == AnimType.Scale)
        {
            // Reverses the entry: the container moves toward scaleCenter while it shrinks to zero
            // over 0.6 s.
            if (scaleCenter) { container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart); }
            yield return container.DOScale(0, 0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
        }
        yield return mask.DOFade(0, 0.35f).WaitForCompletion();
        BlockLayer.Remove();

        // OnClose runs after the animations and BlockLayer.Remove, just before the object is
        // destroyed, which in turn triggers OnDestroy.
        OnClose();
        Destroy(gameObject);
    }
    protected virtual void OnClose()
    {
        onCloseEvent.Invoke();
    }

    /// <summary>
    /// Entries loaded through Resources are taken out of both dictionaries first, including an
    /// atlas's "path/" sub-sprite keys, so the loops below destroy only what was loaded from
    /// streaming assets.
    /// </summary>
    protected virtual void OnDestroy()
    {
        foreach (var asset in preLoadTextures)//Resources的资源是工程共用的,不销毁
        {
            if (asset.folder == BasePageManager.AssetPath.Resources)
            {
                loadedTexture2D.Remove(asset.path);
                loadedSprite.Remove(asset.path);
                foreach (var key in new List<string>(loadedSprite.Keys)) { if (key.StartsWith(asset.path + "/")) { loadedSprite.Remove(key); } }
            }
        }
        // Sprites are destroyed before the textures they reference.
        foreach (var sprite in loadedSprite.Values)
        {
            if (sprite != null && sprite.textureRect.width == sprite.texture.width && sprite.textureRect.height == sprite.texture.height)//这些存储的Sprite都是完整图集的
            {
                DestroyImmediate(sprite);
            }
        }

        foreach (var texture in loadedTexture2D.Values)
        {
            if (texture != null)
            {
                DestroyImmediate(texture);
            }
        }
        loadedSprite.Clear();
        loadedTexture2D.Clear();

        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
    }

    /// <summary>
    /// Instantiates the named Resources prefab under the scene Canvas, found by tag and otherwise
    /// by name, at unit scale and zero local position, and returns its component T. scaleCenter is
    /// assigned before the instance's Start runs, so it already shapes the entry animation.
    /// </summary>
    public static T Show<T>(string name, Transform scaleCenter = null)
    {
        var root = Instantiate(Resources.Load<Transform>(name));

        var canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas == null)
            canvas = GameObject.Find("Canvas");
        root.SetParent(canvas.transform);

        root.transform.localScale = Vector3.one;
        root.transform.localPosition = Vector3.zero;

        var popUp = root.GetComponent<BasePopUp>();
        if (popUp) { popUp.scaleCenter = scaleCenter; }

        return root.GetComponent<T>();
    }
}
