// Stand-in for the outside UGUIDrag helper (not rebuilt): drags a UI tool above the rest with the pointer, then tweens it home.
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUIDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform dragTarget;
    public bool canDrag = true;
    public Transform triggerPos;
    public Transform prevParent;
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction, OnDragAction, OnEndDragAction, OnClickAction;
    public event Action<UGUIDrag> OnTweenOverAction;
    private bool m_dragging;
    private int m_homeIndex;
    private Vector3 m_homePos, m_homeAngles, m_offset;
    private Tween m_back;

    void Awake()
    {
        if (dragTarget == null) dragTarget = transform as RectTransform;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClickAction != null) OnClickAction(this, eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_dragging = canDrag && enabled;
        if (!m_dragging) return;
        if (prevParent == null) Remember();
        if (m_back != null) m_back.Kill();
        m_back = null;
        var canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas != null) dragTarget.SetParent(canvas.transform, true);
        dragTarget.SetAsLastSibling();
        m_offset = dragTarget.position - Pointer(eventData.pressPosition);
        if (OnBeginDragAction != null) OnBeginDragAction(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_dragging) return;
        dragTarget.position = Pointer(eventData.position) + m_offset;
        if (OnDragAction != null) OnDragAction(this, eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_dragging) return;
        m_dragging = false;
        if (OnEndDragAction != null) OnEndDragAction(this, eventData);
        GoHome();
    }

    // Ends a drag in progress (the rest of that press is ignored) and tweens the tool home.
    public void BackPosition()
    {
        m_dragging = false;
        GoHome();
    }

    void Remember()
    {
        prevParent = dragTarget.parent;
        m_homeIndex = dragTarget.GetSiblingIndex();
        m_homePos = dragTarget.localPosition;
        m_homeAngles = dragTarget.localEulerAngles;
    }

    void GoHome()
    {
        if (prevParent == null) Remember();
        if (m_back != null) m_back.Kill();
        dragTarget.SetParent(prevParent, true);
        dragTarget.SetSiblingIndex(m_homeIndex);
        dragTarget.localEulerAngles = m_homeAngles;
        m_back = dragTarget.DOLocalMove(m_homePos, 0.3f).OnComplete(() =>
        {
            m_back = null;
            prevParent = null;
            if (OnTweenOverAction != null) OnTweenOverAction(this);
        });
    }

    Vector3 Pointer(Vector2 screen)
    {
        Vector3 point = Camera.main.ScreenToWorldPoint(screen);
        point.z = dragTarget.position.z;
        return point;
    }
}
