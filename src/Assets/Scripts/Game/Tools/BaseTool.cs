/*
 * Connects a tool to its UGUIDrag. Start subscribes to the drag's begin, drag, end, click and
 * tween-over callbacks, and subclasses extend them through the virtual handlers. A tool with a
 * lock type that UnlockManager reports as locked gets a lock image and cannot be dragged; tapping
 * it opens the MiniIapPopup, whose video callback unlocks the tool. A drag start plays a start
 * sound and a looping drag sound, whose id is kept until the drag ends or StopSounds runs.
 * StopSounds also plays the end sound once per drag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of the drag tools: its UGUIDrag's events, drag sounds, the selected-tool animation and the tool lock.
/// </summary>
public class BaseTool : MonoBehaviour
{
    public enum LockType { None, Iap, Video }

    public static BaseTool currentTool;

    [Header("Unlock Setting")]
    public string id;
    public LockType lockType;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;

    [Header("Drag")]
    [SerializeField]
    protected UGUIDrag m_drag;
    /// <summary>
    /// Falls back to the UGUIDrag on the same object when none was assigned in the inspector, and
    /// caches the result.
    /// </summary>
    public UGUIDrag drager
    {
        get
        {
            if (m_drag == null) { m_drag = GetComponent<UGUIDrag>(); }
            return m_drag;
        }
    }
    public bool keepStatus;
    public RectTransform draggingTip;

    [Header("Sounds")]
    public AudioClip startDragSound;
    public AudioClip dragingToolSound;
    public AudioClip endDragSound;
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string endDragSoundPath;
    protected string m_dragingToolSoundId;

    [Header("Call Functions")]
    public UnityEvent m_OnToolStart = new UnityEvent();
    public UnityEvent m_OnToolEnd = new UnityEvent();
    public UnityEvent onToolStart { get { return m_OnToolStart; } }
    public UnityEvent onToolEnd { get { return m_OnToolEnd; } }

    protected bool m_isDragging;
    bool m_soundOn;
    Image m_lockImg;
    Tween m_rotateTween;

    protected virtual void Start()
    {
        UGUIDrag drag = drager;
        drag.OnBeginDragAction += OnDragToolBegin;
        drag.OnDragAction += OnDragTool;
        drag.OnEndDragAction += OnDragToolEnd;
        drag.OnClickAction += OnClickDrag;
        drag.OnTweenOverAction += OnDragToolTweenOver;

        // The lock image is created only if the tool is locked when Start runs. Unlock destroys it
        // again, and m_lockImg being non-null is what marks the tool as locked.
        if (lockType != LockType.None && !UnlockManager.instance.GetToolUnlockStatus(this))
        {
            GameObject go = new GameObject("lockImg");
            m_lockImg = go.AddComponent<Image>();
            // The image ignores raycasts, so taps on the lock still reach the tool's drag
            // component underneath.
            m_lockImg.raycastTarget = false;
            m_lockImg.rectTransform.SetParent(transform);
            m_lockImg.transform.localPosition = new Vector3(0, 0, -0.01f);
            m_lockImg.transform.localScale = Vector3.one * 0.8f;
            drag.canDrag = false;
        }
    }

    // A tap on a locked tool offers the unlock pop-up; otherwise it is the tool's click.
    void OnClickDrag(UGUIDrag drag, PointerEventData eventData)
    {
        if (m_lockImg != null)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            IapPopUp popup = BasePopUp.Show<IapPopUp>("MiniIapPopup");
            popup.shopType = iapShopType;
            // Watching the video unlocks the tool with save left true, so the unlock is stored
            // through UnlockManager.
            popup.SetVideoUnlockCallback(id, () => Unlock());
            return;
        }
        OnClickTool();
    }

    public void Unlock(bool save = true)
    {
        // Pass false to only remove the lock image and allow dragging again without writing an
        // unlock.
        if (save) { UnlockManager.instance.SaveToolUnlock(this); }
        if (m_lockImg) { Destroy(m_lockImg.gameObject); }
        m_lockImg = null;
        if (drager) { drager.canDrag = true; }
    }

    public void SetDragEnable(bool enable)
    {
        // A locked tool stays undraggable whatever value enable has.
        drager.canDrag = enable && m_lockImg == null;
    }

    protected virtual void OnClickTool() { }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        m_isDragging = true;
        m_soundOn = true;
        if (startDragSound) { AudioManager.Instance.PlaySoundEffect(startDragSound); }
        else if (!string.IsNullOrEmpty(startDragSoundPath)) { AudioManager.Instance.PlaySoundEffect(startDragSoundPath); }

        // Stops any loop left over from a previous drag first, so two loops never play at once.
        if (!string.IsNullOrEmpty(m_dragingToolSoundId)) { AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId); }
        m_dragingToolSoundId = null;
        // A clip set in the inspector takes priority over a path. Either way the loop runs at
        // volume 1 and repeats until its id is stopped.
        if (dragingToolSound) { m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, 1, true); }
        else if (!string.IsNullOrEmpty(dragingToolSoundPath)) { m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true); }
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData) { }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        m_isDragging = false;
        StopSounds();
    }

    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
        // A finished tween only clears the dragging flag and leaves the sounds as they are.
        m_isDragging = false;
    }

    // Stops the dragging loop and plays the end sound (once a drag).
    public void StopSounds()
    {
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
        // m_soundOn is set when a drag begins, so a second StopSounds call in the same drag plays
        // no end sound.
        if (!m_soundOn) { return; }
        m_soundOn = false;
        if (endDragSound) { AudioManager.Instance.PlaySoundEffect(endDragSound); }
        else if (!string.IsNullOrEmpty(endDragSoundPath)) { AudioManager.Instance.PlaySoundEffect(endDragSoundPath); }
    }

    // The point that touches things: the drag's trigger, else its target.
    protected Vector3 TriggerPoint()
    {
        // triggerPos is used when it is set; otherwise the position comes from the drag target.
        Transform target = drager.triggerPos != null ? drager.triggerPos : drager.dragTarget;
        return target.position;
    }

    Transform AnimTarget()
    {
        return (drager && drager.dragTarget) ? drager.dragTarget : transform;
    }

    public void PlayRotateAnim()
    {
        ResetAnim();
        // The tween turns to 10 degrees in 0.3 s and back again, forever, because the loop count
        // is -1 with yoyo.
        m_rotateTween = AnimTarget().DOLocalRotate(new Vector3(0, 0, 10), 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void ResetAnim()
    {
        // The old tween is killed before the rotation is set to zero, so it cannot turn the target
        // again afterwards.
        if (m_rotateTween != null) { m_rotateTween.Kill(); }
        m_rotateTween = null;
        AnimTarget().localEulerAngles = Vector3.zero;
    }

    public virtual void ResetStatus()
    {
        // The base version stops the drag sounds and the swing; subclasses add their own reset on
        // top.
        StopSounds();
        ResetAnim();
    }

    public virtual void InitStatus() { }
}
