// Stand-in for the outside RenderTexturePainter (renderer, plain): a canvas over `size` that records brush strokes as points.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RenderTexturePainter : MonoBehaviour
{
    private static readonly List<RenderTexturePainter> s_inited = new List<RenderTexturePainter>();
    public Vector2 size = new Vector2(2, 2);
    public Texture2D sourceTexture;
    public string m_sourceTexturePath;
    public Texture penTex;
    public float brushScale = 1;
    public bool isErase, isAutoInit;
    public float canvasAlpha = 1;
    public int sortingOrder;
    [NonSerialized] public Material canvasMat;
    [NonSerialized] public RenderTexture renderTexture;
    [SerializeField] private List<Vector2> m_strokes = new List<Vector2>();
    [SerializeField] private int m_erased;

    public bool isInited { get; private set; }
    public int strokes { get { return m_strokes.Count; } }

    void Start()
    {
        if (isAutoInit && !isInited) Init();
    }

    void OnDestroy()
    {
        s_inited.Remove(this);
    }

    public void Init()
    {
        isInited = true;
        if (canvasMat == null) canvasMat = new Material(Shader.Find("Sprites/Default"));
        if (renderTexture == null) renderTexture = RenderTexture.GetTemporary(256, 256, 0, RenderTextureFormat.ARGB32);
        if (!s_inited.Contains(this)) s_inited.Add(this);
    }

    // A stroke at the screen point when it is on the canvas; in erase mode the strokes within the brush go instead.
    public void Drawing(Vector3 screenPos)
    {
        if (!isInited) return;
        Vector3 local = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPos));
        if (isErase)
        {
            float r = 0.15f * Mathf.Min(size.x, size.y) * brushScale;
            m_strokes.RemoveAll(s => (s.x - local.x) * (s.x - local.x) + (s.y - local.y) * (s.y - local.y) <= r * r);
            if (Mathf.Abs(local.x) <= size.x / 2 && Mathf.Abs(local.y) <= size.y / 2) m_erased++;
        }
        else
        {
            Add(local);
        }
    }

    void Add(Vector3 local)
    {
        if (Mathf.Abs(local.x) <= size.x / 2 && Mathf.Abs(local.y) <= size.y / 2) m_strokes.Add(new Vector2(local.x, local.y));
    }

    // Points are whole strokes: nothing is left open.
    public void EndDraw()
    {
    }

    // Stamps the strokes of the painter whose canvas material is given, where they lie, onto this canvas.
    public void ClickDraw(Vector3 screenPos, Camera camera, RenderTexture target, float scale, Material mat)
    {
        s_inited.RemoveAll(p => p == null);
        var from = s_inited.Find(p => p != this && p.canvasMat == mat);
        if (from == null) return;
        foreach (var s in from.m_strokes)
        {
            Add(transform.InverseTransformPoint(from.transform.TransformPoint(new Vector3(s.x, s.y, 0))));
        }
    }

    public void ResetCanvas()
    {
        ClearCanvas();
    }

    public void ClearCanvas()
    {
        m_strokes.Clear();
        m_erased = 0;
    }

    public void Dispose()
    {
        m_strokes.Clear();
        isInited = false;
        s_inited.Remove(this);
        if (renderTexture != null) RenderTexture.ReleaseTemporary(renderTexture);
        renderTexture = null;
    }

    public override string Summary()
    {
        return base.Summary() + " strokes " + m_strokes.Count + " erased " + m_erased + (sourceTexture ? " source=" + sourceTexture.name : "");
    }
}
