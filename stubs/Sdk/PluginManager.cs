// Stand-in for the publisher SDK's plugin manager (outside SDK, not rebuilt): ads answer "not rewarded" and purchases
// "unpaid"; only a test's own code may set answerRewarded/answerPaid. No start, setting or host command changes them.
using System;
using UnityEngine;

public class PluginManager
{
    public static PluginManager Instance { get; private set; } = new PluginManager();
    public bool answerRewarded, answerPaid;
    public InternalSdk internalSDk = new InternalSdk();

    public bool IsAdRemovedByIAP { get { return PlayerPrefs.GetInt("no_ads", 0) == 1; } }

    // A fresh manager with both answers back to false (HostApp.Setup).
    public static void Reset()
    {
        Instance = new PluginManager();
    }

    public void ShowInterstitialRewardAd(Action<bool> done)
    {
        Debug.Log("ad video");
        if (done != null) done(answerRewarded);
    }

    public void Purchase(string productId, Action<bool> done)
    {
        Debug.Log("purchase " + productId);
        if (done != null) done(answerPaid);
    }
}

public class InternalSdk
{
    public void rateUs()
    {
        Debug.Log("rate us");
    }
}
