/*
 * Click handlers for common UI buttons; each one opens a popup, loads a scene through Loading, or
 * opens a web page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CommUIButtonController : MonoBehaviour
{
    void Start()
    {
    }

    public void OnClickCameraButton()
    {
        // Spawned by hand under the Canvas-tagged object rather than through BasePopUp.Show.
        Transform popup = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
        popup.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popup.transform.localPosition = Vector3.zero;
        popup.transform.localScale = Vector3.one;
    }
    public void OnClickHomeButton()
    {
        Loading.Create("HomePage", 1.0f);
    }

    public void OnClickMapButton()
    {
        // The empty string makes the confirm popup show its default return-to-map text; MapPage
        // loads only when the player confirms.
        ConfirmPopUpController popup = ConfirmPopUpController.CreateAlert();
        popup.Show(string.Empty, (bool flag) =>
        {
            if (flag == true)
            {
                Loading.Create("MapPage", 0f);
            }
        });
    }
    public void OnClickOKButton()
    {
        Loading.Create("MapPage", 0f);
    }

    public void OnClickStore()
    {
        BasePopUp.Show<IapPopUp>("IapPopUp");
    }

    public void OnClickPrivacyButton()
    {
        // Opened in the system browser.
        string url = "http://www.studio.example/privacy/";
        Application.OpenURL(url);
    }

    public void OnClickFacebookButton()
    {

    }

    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
    }
}
