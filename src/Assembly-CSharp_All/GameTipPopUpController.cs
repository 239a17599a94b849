/*
 * Shows a one-button tip dialog and runs a callback after it closes. CreateAlert spawns it under
 * the Canvas-tagged object, and Show sets the text and animates it in. OnClickClose animates it
 * out, invokes the callback and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using DG.Tweening;

public class GameTipPopUpController : MonoBehaviour
{
    public static GameTipPopUpController instance;
    public Image mask;
    public RectTransform container;
    public Text word;
    public event Action OnCallBack;

    void Awake()
    {
        instance = this;

        // The mask and container start invisible so the tweens in Show can bring them in.
        Color maskc = mask.color;
        maskc.a = 0;
        mask.color = maskc;

        container.localScale = Vector3.zero;
    }

    public void Show(string tip, System.Action callBack)
    {
        Messenger.DispatchEvent("event_popup");
        word.text = tip;
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
        container.DOScale(Vector3.one, 0.3f).SetDelay(0.2f).SetEase(Ease.OutBack);
        // Callbacks add up if Show is called more than once, and all of them run on close.
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        // Close disables the component, so repeated clicks do nothing.
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);
            Close();
        }
    }

    void Close()
    {
        enabled = false;
        mask.DOFade(0f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1, 0);
        // The callback runs when the 0.3 s scale-out completes, just before the dialog is
        // destroyed.
        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(delegate
        {
            if (OnCallBack != null) { OnCallBack();} 
            Destroy(gameObject);
        });
    }

    public static GameTipPopUpController CreateAlert()
    {
        RectTransform instance = Resources.Load<RectTransform>("GameTipAlertPop");
        if (instance)
        {
            var newInst = Instantiate<RectTransform>(instance);
            newInst.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            newInst.localScale = Vector3.one;
            newInst.localPosition = Vector3.zero;
            return newInst.GetComponent<GameTipPopUpController>();
        }
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
