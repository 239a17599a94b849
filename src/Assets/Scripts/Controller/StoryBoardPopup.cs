/*
 * Shows a storyboard popup for the current model: it picks a background and a card image by
 * GamePageManager.MODEL_ID and adds both to the base popup's preload list. Once they have loaded,
 * OnStart moves the card, clip and close button up out of place and hides them. OnShow then drops
 * each one in, in turn, and after the last lands it plays the optional sound and closes itself
 * after soundTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using static BasePageManager;

public class StoryBoardPopup : BasePopUp
{
    public RawImage bg;
    public RawImage cardInfo;

    public RectTransform closeBtn;
    public RectTransform clip;

    [HideInInspector]
    public string bgUrl;
    [HideInInspector]
    public string cardInfoUrl;
    [HideInInspector]
    public string sound;
    [HideInInspector]
    public float soundTime;

    /// <summary>
    /// Builds the paths before base.Start runs, so they are preloaded with the popup's own
    /// textures. For example, a MODEL_ID of 3 gives storyboard/story_3.png and
    /// storyboard/card3.png.
    /// </summary>
    protected override IEnumerator Start()
    {
        int index = GamePageManager.MODEL_ID;
        bgUrl = string.Format("storyboard/story_{0}.png",index);
        cardInfoUrl = string.Format("storyboard/card{0}.png",index);
        // Seconds the popup stays open once the close button has landed.
        soundTime = 5;

        List<Asset> lists = new List<Asset>(preLoadTextures);
        Asset asset = new Asset();
        asset.path = bgUrl;
        asset.type = AssetType.Texture2D;
        lists.Add(asset);

        asset = new Asset();
        asset.path = cardInfoUrl;
        asset.type = AssetType.Texture2D;
        lists.Add(asset);

        preLoadTextures = lists.ToArray();

        return base.Start();
    }

    protected override void OnStart ()
    {

        if(loadedTexture2D.ContainsKey(bgUrl))
        {
            bg.texture = loadedTexture2D[bgUrl];
        }
        // Unlike the background, the card texture is read without a key check.
        cardInfo.texture = loadedTexture2D[cardInfoUrl];
        cardInfo.SetNativeSize();
        // The card sits 800 units and the clip and close button 600 units above their layout
        // spots, so OnShow can drop them onto fixed Y targets.
        cardInfo.transform.localPosition += new Vector3(0,800,0);
        cardInfo.enabled = false;

        closeBtn.localPosition += new Vector3(0,600,0);
        closeBtn.gameObject.SetActive(false);

        clip.localPosition += new Vector3(0,600,0);
        clip.gameObject.SetActive(false);

        base.OnStart ();
    }

    protected override void OnShow()
    {
        base.OnShow();

        cardInfo.enabled = true;
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
        // The card, the clip and the close button start 0, 0.4 and 0.8 seconds apart, each over
        // 0.4 seconds.
        cardInfo.transform.DOLocalMoveY(370.3f,0.4f).SetEase(Ease.OutBack);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        clip.gameObject.SetActive(true);
        clip.DOLocalMoveY(343.3f,0.4f).SetEase(Ease.OutBack).SetDelay(0.4f);

        closeBtn.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.8f);
        closeBtn.DOLocalMoveY(392f,0.4f).SetEase(Ease.OutBack).SetDelay(0.8f).OnComplete(() =>
        {
            if(!string.IsNullOrEmpty(sound)){
                AudioManager.Instance.PlayMusic(sound,1.0f,false,false);
            }

            Invoke("Close",soundTime);
        });

    }

    public static StoryBoardPopup ShowStoyBoard()
    {
        return Show<StoryBoardPopup>("StoryBoardPopup");
    }

    /// <summary>
    /// Cancels the timed auto-close, so a manual close does not trigger a second Close later, then
    /// stops the story sound.
    /// </summary>
    public override void Close()
    {
        CancelInvoke("Close");
        base.Close();
        AudioManager.Instance.StopMusicByPath(sound);
    }

}
