/*
 * Shows a rate-us prompt with a first message and a Why button. Why swaps in the second message
 * and a Not Now button, and Rate Us saves the rated state, calls the SDK's rate action and closes
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsPopUp : BasePopUp
{

    public Image bg;
    public Image btnRateus;
    public Image btnNotNow;
    public Image btnWhy;
    public Image text1;
    public Image text2;

    protected override void OnStart()
    {
        base.OnStart();
        text1.gameObject.SetActive(true);
        text2.gameObject.SetActive(false);
        btnWhy.gameObject.SetActive(true);
        btnNotNow.gameObject.SetActive(false);
    }

    public void OnClickRateUs()
    {
        // Clicks are ignored while this component is disabled.
        if (enabled)
        {
            UnlockManager.instance.SaveRateused();
            PluginManager.Instance.internalSDk.rateUs();
            Close();
        }


    }

    public void OnClickWhy()
    {
        if (enabled)
        {
            btnWhy.gameObject.SetActive(false);
            btnNotNow.gameObject.SetActive(true);
            text2.gameObject.SetActive(true);
            text1.gameObject.SetActive(false);
        }
    }

}
