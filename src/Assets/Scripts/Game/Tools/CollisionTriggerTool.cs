/*
 * Each frame of a drag tests cols in array order against TriggerPoint(). A hit is stored in
 * currentCollider before onHover fires, so listeners read it from the tool they receive. Drag
 * begin and end run the base handling, then raise the start and end events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A drag tool that sends its hover event, once a frame, for each of its colliders under its trigger point.
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    [Header("Collision Trigger")]
    public Collider2D[] cols;
    [HideInInspector]
    public Collider2D currentCollider;
    public UnityEvent<CollisionTriggerTool> onHover = new UnityEvent<CollisionTriggerTool>();

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        m_OnToolStart.Invoke();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        m_OnToolEnd.Invoke();
    }

    void Update()
    {
        if (!m_isDragging || cols == null) { return; }
        Vector2 point = TriggerPoint();
        foreach (Collider2D col in cols)
        {
            if (col != null && col.OverlapPoint(point))
            {
                currentCollider = col;
                onHover.Invoke(this);
                // A listener may end the drag or disable the tool, and checking stops there for
                // this frame.
                if (!m_isDragging || !enabled) { return; }
            }
        }
    }
}
