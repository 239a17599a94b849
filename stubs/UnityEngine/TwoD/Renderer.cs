// Stand-in for UnityEngine's Renderer, SpriteRenderer and ParticleSystem (engine renderers, not rebuilt): state only, draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;

        public override string Summary()
        {
            return base.Summary() + (enabled ? "" : " off");
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override string Summary()
        {
            return base.Summary() + Fmt.F(" sprite={0} color=({1:0.00},{2:0.00},{3:0.00},{4:0.00})",
                UI.Graphic.NameOf(sprite), color.r, color.g, color.b, color.a);
        }
    }

    public class ParticleSystem : Component
    {
        bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        /// <summary>
        /// Only sets the flag, which stays on until Stop; Unity's isPlaying also turns false once a
        /// non-looping system finishes.
        /// </summary>
        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public override string Summary()
        {
            return base.Summary() + (m_Playing ? " playing" : " stopped");
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero, One, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}
