// Stand-in for UnityEngine.UI's Graphic, Image, RawImage and Text (engine UI, not rebuilt): state only, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        internal static string NameOf(Object o)
        {
            Sprite s = o as Sprite;
            if (s != null && string.IsNullOrEmpty(s.name) && s.texture != null)
                return s.texture.name;
            return o != null ? o.name : "none";
        }
    }

    public class Image : Graphic
    {
        /// <summary>
        /// Only Filled exists here, so a new Image defaults to Filled, where Unity's default is
        /// Simple.
        /// </summary>
        public enum Type { Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] float m_FillAmount = 1;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // The sprite's pixel size (100 px per unit on both sides).
        public void SetNativeSize()
        {
            if (m_Sprite != null && rectTransform != null)
                rectTransform.sizeDelta = m_Sprite.rect.size;
        }

        public override string Summary()
        {
            return base.Summary() + Fmt.F(" sprite={0} a={1:0.00} fill={2:0.00}", NameOf(m_Sprite), color.a, m_FillAmount);
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }

        /// <summary>
        /// Uses the full texture size and leaves the anchors alone; Unity multiplies the size by
        /// uvRect's width and height, rounds it and also sets anchorMax to anchorMin.
        /// </summary>
        public void SetNativeSize()
        {
            if (m_Texture != null && rectTransform != null)
                rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }

        public override string Summary()
        {
            return base.Summary() + " texture=" + NameOf(m_Texture);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public override string Summary()
        {
            return base.Summary() + " \"" + m_Text.Replace("\n", "\\n") + "\"";
        }
    }
}
