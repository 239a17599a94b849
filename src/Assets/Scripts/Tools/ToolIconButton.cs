/*
 * An icon button that can be locked behind a purchase or a rewarded video. Start asks
 * UnlockManager whether this icon is unlocked; if not, it overlays a lock image and disables any
 * Toggle. A click on a locked icon opens the matching unlock flow, and a successful one runs
 * OnUnlock, which saves the unlock, removes the lock and plays effects. Once unlocked,
 * onClickEvent fires on click when there is no Toggle, or when the Toggle turns on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class ToolIconButton : MonoBehaviour, IPointerClickHandler {

	[Header("Unlock Setting")]
	public string id;
	public LockType lockType;
	public Sprite iapUnlockSprite;
	public Sprite adUnlockSprite;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;
	public Vector2 lockImgPos;
	public float lockImgScale = 0.8f;

	Toggle m_tg;
	bool m_tg_default;
	Image m_lockImg;

    public Material unlockMat;


	[Header("Call Funtions")]
	[SerializeField]UnityEvent m_onClick=new UnityEvent();
	public UnityEvent onClickEvent{
		get{ return m_onClick; }
	}

	void Start () {
		m_tg = GetComponent<Toggle> ();
		if (m_tg) {
			m_tg.onValueChanged.AddListener (OnToggleChange);
			m_tg_default = m_tg.isOn;
        }
        if (lockType != LockType.None)
        {
            Sprite unlockSprite = (lockType == LockType.Iap) ? iapUnlockSprite : adUnlockSprite;
            if (!UnlockManager.instance.GetSideIconUnlockStatus(this))
            {
                GameObject go = new GameObject("lockImg");
                m_lockImg = go.AddComponent<Image>();
                // Not a raycast target, so clicks pass through to the button; z -0.01 offsets it
                // slightly from the icon plane.
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = unlockSprite;
                m_lockImg.material = unlockMat;
                m_lockImg.rectTransform.SetParent(transform);
                m_lockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                m_lockImg.SetNativeSize();

                if (m_tg)
                {
                    m_tg.interactable = false;
                }
            }
        }
    }

	private bool showStraightADs = true;

	public void OnPointerClick (PointerEventData eventData) {
		if (m_lockImg != null && lockType != LockType.None) {
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");

            // The sprite check matches what Start assigned, and drags are ignored so that a scroll
            // swipe can't start an unlock.
            if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite && !eventData.dragging)
            {
                if (showStraightADs) {
					ShowVideoStraight ();
				} else {
					ShowVideoAlert ();
				}
			} 
            else if (lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite && !eventData.dragging)
            {
				ShowIapPopUp ();
			}
		} else {
			// With a Toggle present, onClickEvent comes from OnToggleChange instead.
			if (m_tg == null) {
				onClickEvent.Invoke ();
			}
		}
	}

	void ShowVideoAlert () {
		IapPopUp alert=BasePopUp.Show<IapPopUp> ("MiniIapPopup");
        alert.shopType = iapShopType;
        alert.SetVideoUnlockCallback (id, OnUnlock);
	}

	void ShowIapPopUp () {
		Transform iapPop = Instantiate (Resources.Load<Transform> ("IapPopUp"));
		iapPop.SetParent (GameObject.FindGameObjectWithTag ("Canvas").transform);
		iapPop.localScale = Vector3.one;
		iapPop.localPosition = Vector3.zero;
	}

	void ShowVideoStraight () {
		if (string.IsNullOrEmpty (id)==false) {
			// In the editor the video is skipped and the icon unlocks at once; otherwise only a
			// true ad result unlocks it.
			if (Application.isEditor) {
				OnUnlock ();
				return;
			}

			PluginManager.Instance.ShowInterstitialRewardAd (flag => {
				if (flag) {
					OnUnlock ();
				}
			});
		}
	}

	void OnUnlock () {
		Unlock ();

		AudioManager.Instance.PlaySoundEffect ("UI/KeyUnlock");

		Transform particle = Instantiate (Resources.Load<Transform> ("IconParticle"));
		particle.transform.SetParent (transform);
		particle.transform.localScale = Vector3.one;
		particle.transform.localPosition = Vector3.zero;
		Destroy (particle.gameObject, 3);

		Sequence seq = DOTween.Sequence ();
		// Both end scales are read when the sequence is built, before it plays, so a scale of 1
		// goes to 1.2 and back to 1 over 0.4 s.
		seq.Append (transform.DOScale (transform.localScale.x + 0.2f, 0.2f));
		seq.Append (transform.DOScale (transform.localScale.x, 0.2f));
		seq.Play ();
	}

	/// <summary>
	/// With save false, the lock is removed without recording the unlock with UnlockManager.
	/// </summary>
	public void Unlock (bool save = true) {
		if (save) {
			UnlockManager.instance.SaveSideIconUnlock (this);
		}
		if (m_lockImg) {
			Destroy (m_lockImg.gameObject);
		}
		if (m_tg) {
			m_tg.interactable = true;
		}
		m_lockImg = null;
	}

	void OnToggleChange (bool flag) {
		// m_tg_default holds the last seen state, and the event fires only on a change to on: off
		// to on fires, while on to off only records the new state.
		if (flag && m_tg_default != flag) {
			onClickEvent.Invoke ();
		}
		m_tg_default = flag;
	}

	public enum LockType {
		None,
		Iap,
		Video
	}
}
