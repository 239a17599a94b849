/*
 * Runs a drag-to-erase interaction over a set of render-texture painters. A drag start puts every
 * initialised painter into erase mode with this tool's pen, shuts down any active ScribbleTool and
 * starts the particle effect. Each drag step erases at the tool's screen position and feeds the
 * same point to an optional checker; once the checker's progress passes completeRate,
 * OnCheckComplete fires. Ending the drag closes the strokes and turns erase mode off, and the
 * particle stops only after the drop tween finishes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


/// <summary>
/// 通过橡皮刷擦干净脏物品 的触发器
/// </summary>
public class ScribbleCleanTool : BaseTool
{
    [Header("Scribble Clean Tool")]
    public ParticleSystem   draggingParticle;
    public RenderTexturePainter[] painterCanvas;
    public float penScale = 1;
    public Texture2D penTex;
    [Header("Complete Checker")]
    public PaintCompleteChecker check;
    public float completeRate = 0.9f;
    public UnityEvent OnCheckComplete;
    /// <summary>
    /// Latches after the first completion, so OnCheckComplete fires at most once per instance,
    /// because no shown code sets it back to false.
    /// </summary>
    private bool    m_SendComplete = false;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (draggingParticle)
        {
            draggingParticle.Play();
        }

        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                // A null penTex keeps the painter's own pen texture rather than clearing it.
                item.penTex    = (penTex != null) ? penTex : item.penTex;
                item.brushScale = penScale;
                item.isErase = true;
            }
        }
        ScribbleTool.DisableCurrentScribbleTool();

        m_OnToolStart.Invoke();
    }

    //在拖拽阶段
    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        // Erases at triggerPos when one is assigned, otherwise at the dragged object itself,
        // converted to screen space through the main camera.
        Transform target = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        Vector3 pos = Camera.main.WorldToScreenPoint(target.position);
        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                item.Drawing(pos);
            }
        }
        if(check)
        {
            check.Drawing(pos);
            // The comparison is strict: with completeRate 0.9, a progress of exactly 0.9 does not
            // fire yet, while 0.91 does.
            if(!m_SendComplete && check.Progress>completeRate)
            {
                m_SendComplete = true;
                this.OnCheckComplete.Invoke();
            }
        }
    }

    //在拖拽动画已结束
    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                item.EndDraw();
                item.isErase = false;
            }
        }
        m_OnToolEnd.Invoke();
        if(check)
        {
            check.EndDraw();
        }
    }

    //在拖拽结束到位动画执行完毕
    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        if (draggingParticle)
        {
            draggingParticle.Stop();
        }
    }

    public override void ResetStatus()
    {
    }

    public override void InitStatus()
    {
    }

    void OnDisable()
    {
        // Disabling the object closes any open strokes and clears erase mode; eventData is passed
        // as null here.
        OnDragToolEnd(m_drag, null);
    }
}
