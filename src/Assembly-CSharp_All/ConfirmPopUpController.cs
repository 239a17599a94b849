/*
 * Shows a yes/no dialog and reports the choice to a callback once the dialog has fully closed.
 * CreateAlert spawns the prefab under the root Canvas, and Show sets the text and plays the entry
 * tweens. Either button records the result and starts Close, which invokes and clears the callback
 * before destroying the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using DG.Tweening;

public class ConfirmPopUpController : MonoBehaviour
{
    public static ConfirmPopUpController instance;
    public Image mask;
    public Image bg;
    public RectTransform container;
    public Text txtInfo;
    public event Action<bool> OnCallBack;
    /// <summary>
    /// Answer passed to OnCallBack; the button handlers set it just before Close.
    /// </summary>
    bool m_result;

    void Awake()
    {
        instance = this;

        // The mask and container start invisible so the tweens in Show can bring them in.
        Color maskc = mask.color;
        maskc.a = 0;
        mask.color = maskc;

        container.localScale = Vector3.zero;
    }

    public void Show(string info, System.Action<bool> callBack)
    {
        if (!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;
        }
        else
        {
            txtInfo.text = "Return to map?\nYour progress will be lost.";
        }

        Messenger.DispatchEvent("event_popup");

        container.localScale = Vector3.zero;
        OnCallBack += callBack;
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.5f);
        // The container waits 0.5 s, matching the delayed open sound, then scales in over 0.7 s.
        container.DOScale(Vector3.one, 0.7f).SetDelay(0.5f).SetEase(Ease.OutQuart);
    }

    public void OnClickYES()
    {
        // Close sets enabled to false, so a second click during the exit animation is ignored.
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0f);
            m_result = true;
            Close();
        }
    }

    public void OnClickNO()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0f);
            m_result = false;
            Close();
        }
    }

    void Close()
    {
        enabled = false;
        foreach (var button in GetComponentsInChildren<Button>())
        {
            button.enabled = false;
        }

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1, 0.5f);
        container.DOScale(0f, 0.7f).SetDelay(0.5f).SetEase(Ease.InQuart);
        // The container finishes shrinking at 1.2 s and the mask at 1.3 s, so the callback fires
        // about 1.3 s after the click.
        mask.DOFade(0f, 0.3f).SetDelay(1.0f).OnComplete(delegate
        {
            if (OnCallBack != null) { OnCallBack(m_result); } OnCallBack = null;
            Destroy(gameObject);
        });
    }

    public static ConfirmPopUpController CreateAlert()
    {
        RectTransform instance = Resources.Load<RectTransform>("ConfirmPopUp");
        if (instance)
        {
            var newInst = Instantiate<RectTransform>(instance);
            // "/Canvas" matches only a root-level object named Canvas; a missing prefab returns
            // null.
            newInst.SetParent(GameObject.Find("/Canvas").transform);
            newInst.localScale = Vector3.one;
            newInst.localPosition = Vector3.zero;
            return newInst.GetComponent<ConfirmPopUpController>();
        }
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
