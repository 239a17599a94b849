/*
 * Covers a locked scene with a dimming mask and a pulsing lock button, and offers to unlock it
 * through an IAP popup. Start runs a timed intro: a one second wait, the mask fading in, the lock
 * popping in, then the popup opening on its own. After the intro the lock can be clicked, and an
 * unlock comes either from the popup's video callback or from the event_unlock_level message. Both
 * paths end in Remove, which animates the overlay away, calls removed, and destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScenLockedController : MonoBehaviour
{
    public static ScenLockedController Instance;

    /// <summary>
    /// Stays null until the intro finishes and is nulled again by Remove; OnClickLock uses it as
    /// the sign that the lock is live.
    /// </summary>
    private Tween m_yoyoTween;

    public Image mask;
    public Transform lockBtn;

    [HideInInspector]
    public string unlockId;
    public System.Action removed;

    Vector3 m_LockSc;

    /// <summary>
    /// Zero offsets stretch the overlay to fill its parent rect. The button stays disabled until
    /// the intro has finished.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        (transform as RectTransform).offsetMin = new Vector2(0, 0);
        (transform as RectTransform).offsetMax = new Vector2(0, 0);

        Instance = this;

        m_LockSc = lockBtn.localScale;
        lockBtn.localScale = Vector3.zero;

        lockBtn.GetComponent<Button>().enabled = false;

        mask.enabled = false;

        yield return new WaitForSeconds(1);

        mask.enabled = true;

        mask.color = new Color(0, 0, 0, 0);
        // The mask fades to 70 percent black in 0.25 seconds before the lock starts scaling in.
        yield return mask.DOFade(0.7f, 0.25f).WaitForCompletion();
        yield return lockBtn.DOScale(m_LockSc, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        m_yoyoTween = lockBtn.transform.DOScale(m_LockSc * 1.1f, 1).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(0.25f);

        ShowVideoAlert();

        lockBtn.GetComponent<Button>().enabled = true;

        Messenger.AddListener("event_unlock_level", Remove);
    }

    private void ShowVideoAlert()
    {
        string path = "MiniIapPopup";
        // Loads the popup prefab from Resources and puts it beside this overlay under the same
        // parent, so it is not destroyed along with the overlay.
        Transform iap = GameObject.Instantiate(Resources.Load<Transform>(path));
        iap.SetParent(transform.parent);
        iap.localScale = Vector3.one;
        iap.localPosition = Vector3.zero;
        IapPopUp popup = iap.GetComponent<IapPopUp>();
        popup.shopType = IapPopUp.IapShopType.Full_Level;
        popup.bUnlockScenePopup = true;
        popup.SetVideoUnlockCallback(unlockId, OnUnlock);
    }
    private void OnUnlock()
    {
        // Saves the unlock for unlockId before removing the overlay.
        UnlockManager.instance.SaveMapSceneUnlocked(unlockId);
        Remove();
    }

    public void OnClickMap()
    {
        Loading.Create("MapPage", 0);
    }
    public void OnClickLock()
    {
        if (enabled && m_yoyoTween != null)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            ShowVideoAlert();
        }
    }
    /// <summary>
    /// Unsubscribes first and turns off enabled, which blocks OnClickLock. The lock shrinks over
    /// 0.4 seconds while the mask fades out from 0.3 to 0.55 seconds. Only then is removed called,
    /// the object destroyed and Instance cleared.
    /// </summary>
    public void Remove()
    {
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
        Messenger.RemoveListener("event_unlock_level", Remove);
        enabled = false;

        m_yoyoTween.Kill();
        m_yoyoTween = null;

        lockBtn.GetComponent<Button>().interactable = false;

        lockBtn.DOScale(0, 0.4f).SetEase(Ease.InBack);
        mask.DOFade(0, 0.25f).SetDelay(0.3f).OnComplete(() =>
        {
            if (removed != null)
            {
                removed();
            }
            Destroy(gameObject);
            Instance = null;
        });
    }

}
