using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Beside a SpriteDrag: while the sprite is dragged (and sends hover events), the first of its colliders under it
/// becomes hoverCollider2D and the hover event fires, once a frame.
/// </summary>
public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public Collider2D[] cols;
    public Collider2D hoverCollider2D;
    public Sprite defaultSprite;
    public UnityEvent<SpriteCollisionTriggerTool> onHover = new UnityEvent<SpriteCollisionTriggerTool>();

    SpriteDrag m_drag;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
    }

    void Update()
    {
        if (m_drag == null || !m_drag.isDragging || !m_drag.sendHoverEvent || cols == null) { return; }
        Vector2 point = transform.position;
        foreach (Collider2D col in cols)
        {
            if (col != null && col.OverlapPoint(point))
            {
                hoverCollider2D = col;
                onHover.Invoke(this);
                return;
            }
        }
    }
}
