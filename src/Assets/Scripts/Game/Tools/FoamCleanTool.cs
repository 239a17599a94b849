/*
 * Each frame of a drag destroys the children of foamContainer within 0.6 world units of
 * TriggerPoint(). When none are left after at least one removal, onComplete fires once. m_removed
 * and m_sent are never reset, so after completion later drags do nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Dragged over the foam bubbles, it removes those near its trigger point; when none are left it sends onComplete.
/// </summary>
public class FoamCleanTool : BaseTool
{
    [Header("Foam Clean")]
    public Transform foamContainer;
    public UnityEvent<FoamCleanTool> onComplete = new UnityEvent<FoamCleanTool>();

    bool m_removed;
    bool m_sent;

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
        if (!m_isDragging || m_sent || foamContainer == null) { return; }
        Vector2 point = TriggerPoint();
        // Destroy only takes effect after this Update, so every child stays in place and countable
        // through the loop. The variable left subtracts each removal to tell whether the container
        // will end up empty.
        int left = foamContainer.childCount;
        for (int i = 0; i < foamContainer.childCount; i++)
        {
            Transform foam = foamContainer.GetChild(i);
            if (Vector2.Distance(foam.position, point) <= 0.6f)
            {
                Destroy(foam.gameObject);
                m_removed = true;
                left--;
            }
        }
        if (m_removed && left == 0)
        {
            m_sent = true;
            onComplete.Invoke(this);
        }
    }
}
