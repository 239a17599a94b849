/*
 * Handles the two actions of a store pop-up: buying the product named by shopType, and watching a
 * rewarded video that runs a callback set by the caller. A completed purchase saves the matching
 * unlock, broadcasts the matching Messenger event and closes the pop-up. A failed purchase or an
 * unrewarded video leaves the pop-up open.
 */
using System;

/// <summary>
/// Store pop-up: buys its shopType, or (mini pop-up) unlocks one thing with a rewarded video.
/// </summary>
public class IapPopUp : BasePopUp
{
    public enum IapShopType { Full_Version, Full_Level, Full_Decora, No_Ads }

    public IapShopType shopType;
    [UnityEngine.HideInInspector]
    public bool bUnlockScenePopup;

    Action m_videoUnlock;

    /// <summary>
    /// The id is not kept; only the callback is stored, and each call replaces the previous one.
    /// </summary>
    public void SetVideoUnlockCallback(string id, Action callBack)
    {
        m_videoUnlock = callBack;
    }

    public void OnClickVideo()
    {
        if (m_videoUnlock == null) { return; }
        PluginManager.Instance.ShowInterstitialRewardAd(rewarded =>
        {
            if (rewarded)
            {
                m_videoUnlock();
                Close();
            }
        });
    }

    public void OnClickBuy()
    {
        // The product id is the enum name, so Full_Level is requested as "Full_Level".
        PluginManager.Instance.Purchase(shopType.ToString(), paid =>
        {
            if (!paid) { return; }
            switch (shopType)
            {
                case IapShopType.Full_Version:
                    UnlockManager.instance.SaveUnlockFullVersion();
                    Messenger.DispatchEvent("event_unlock_full");
                    break;
                case IapShopType.Full_Level:
                    UnlockManager.instance.SaveUnlockAllLevel();
                    Messenger.DispatchEvent("event_unlock_level");
                    break;
                case IapShopType.Full_Decora:
                    UnlockManager.instance.SaveUnlockAllContent();
                    Messenger.DispatchEvent("event_unlock_content");
                    break;
                case IapShopType.No_Ads:
                    // No_Ads has no UnlockManager save in this code; the flag is written to
                    // PlayerPrefs and saved at once.
                    UnityEngine.PlayerPrefs.SetInt(UnlockManager.no_ads, 1);
                    UnityEngine.PlayerPrefs.Save();
                    Messenger.DispatchEvent("event_unlock_noads");
                    break;
            }
            Close();
        });
    }
}
