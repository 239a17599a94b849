/*
 * During a drag, frames where TriggerPoint() lies inside area periodically add a 40 by 40 UI Image
 * named foam under foamContainer, placed at the point with the container's z. m_made persists
 * across drags. When it reaches foamCount, onComplete fires on that frame and spawning stops.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Dragged over its area, it puts foam bubbles into its container; after foamCount bubbles it sends onComplete.
/// </summary>
public class FoamTool : BaseTool
{
    [Header("Foam")]
    public Transform foamContainer;
    public Collider2D area;
    public int foamCount = 12;
    public UnityEvent<FoamTool> onComplete = new UnityEvent<FoamTool>();

    int m_made;
    int m_frames;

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
        if (!m_isDragging || m_made >= foamCount || area == null || foamContainer == null) { return; }
        Vector3 point = TriggerPoint();
        if (!area.OverlapPoint(point)) { return; }
        // m_frames counts only in-area frames, so the 1st, 5th and 9th of them spawn. With
        // foamCount 12 that takes 45 such frames, the last spawn coming when m_frames is 44.
        if (m_frames++ % 4 != 0) { return; }

        GameObject foam = new GameObject("foam");
        foam.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(40, 40);
        foam.transform.SetParent(foamContainer, false);
        foam.transform.position = new Vector3(point.x, point.y, foamContainer.position.z);

        m_made++;
        if (m_made >= foamCount) { onComplete.Invoke(this); }
    }
}
