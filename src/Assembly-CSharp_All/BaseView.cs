using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of a page's views: preload flag and the picture loaders they use.
/// </summary>
public class BaseView : MonoBehaviour
{
    // Set by the page manager once the page's preload is done (BasePopUp.checkViewLoaded waits for it).
    public bool isPreloaded { get; set; }

    protected IEnumerator LoadTexture(string url, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        Texture2D texture = null;
        if (string.IsNullOrEmpty(www.error))
        {
            texture = www.textureNonReadable;
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.name = url;
        }
        www.Dispose();
        if (callBack != null) { callBack(texture); }
    }

    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (sr)
        {
            // The old sprite and its texture are destroyed only if the sprite is not packed;
            // otherwise the reference is just dropped. This runs after the download finishes, so
            // the old picture stays visible while loading.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture) { DestroyImmediate(sr.sprite.texture, false); DestroyImmediate(sr.sprite, false); }
            else { sr.sprite = null; }
        }
        Texture2D texture = null;
        if (string.IsNullOrEmpty(www.error))
        {
            texture = www.textureNonReadable;
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.name = url;
            // The new sprite is centred, uses 100 pixels per unit and has a full-rect mesh over
            // the whole texture.
            if (sr) { sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect); }
        }
        www.Dispose();
        if (callBack != null) { callBack(texture); }
    }
}
