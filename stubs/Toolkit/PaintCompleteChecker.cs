// Stand-in for the outside PaintCompleteChecker helper (not rebuilt): a grid over `size` whose cells the brush marks.
using System;
using UnityEngine;

public class PaintCompleteChecker : MonoBehaviour
{
    public Vector2 size = new Vector2(2, 2);
    public int grid = 10;
    [NonSerialized] private bool[] m_cells;
    [NonSerialized] private int m_marked;

    public float Progress { get { return m_marked / (float)(grid * grid); } }

    // Marks the cells whose centre lies within the brush (at least one cell wide) of the screen point.
    public void Drawing(Vector3 screenPos)
    {
        if (m_cells == null) m_cells = new bool[grid * grid];
        Vector3 local = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPos));
        float cw = size.x / grid, ch = size.y / grid;
        float r = Mathf.Max(cw, ch);
        for (int i = 0; i < grid; i++)
        {
            for (int j = 0; j < grid; j++)
            {
                float dx = -size.x / 2 + (i + 0.5f) * cw - local.x, dy = -size.y / 2 + (j + 0.5f) * ch - local.y;
                if (!m_cells[i * grid + j] && dx * dx + dy * dy <= r * r)
                {
                    m_cells[i * grid + j] = true;
                    m_marked++;
                }
            }
        }
    }

    public void EndDraw()
    {
    }

    public override string Summary()
    {
        return base.Summary() + " progress=" + Progress.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
    }
}
