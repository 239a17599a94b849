// Stand-in for the outside SpriteDrag helper (not rebuilt): drags a world sprite with the pointer, then tweens it home.
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SpriteDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool sendHoverEvent;
    public UnityEvent<SpriteRenderer> onBeginDrag = new UnityEvent<SpriteRenderer>();
    public event Action<SpriteDrag> OnTweenBackAction;
    private bool m_dragging, m_away;
    private Vector3 m_homePos, m_offset;
    private Tween m_back;

    public bool isDragging { get { return m_dragging; } }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_dragging = enabled;
        if (!m_dragging) return;
        if (!m_away) m_homePos = transform.localPosition;
        m_away = true;
        if (m_back != null) m_back.Kill();
        m_back = null;
        m_offset = transform.position - Pointer(eventData.pressPosition);
        onBeginDrag.Invoke(GetComponent<SpriteRenderer>());
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_dragging) transform.position = Pointer(eventData.position) + m_offset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_dragging) BackPosition();
    }

    // Disabled, it ends the drag: the sprite stays where the game puts it until BackPosition().
    void OnDisable()
    {
        m_dragging = false;
    }

    // Ends a drag in progress (the rest of that press is ignored) and tweens the sprite home.
    public void BackPosition()
    {
        m_dragging = false;
        if (!m_away) m_homePos = transform.localPosition;
        if (m_back != null) m_back.Kill();
        m_back = transform.DOLocalMove(m_homePos, 0.3f).OnComplete(() =>
        {
            m_back = null;
            m_away = false;
            if (OnTweenBackAction != null) OnTweenBackAction(this);
        });
    }

    Vector3 Pointer(Vector2 screen)
    {
        Vector3 point = Camera.main.ScreenToWorldPoint(screen);
        point.z = transform.position.z;
        return point;
    }
}
