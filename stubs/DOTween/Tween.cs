// Stand-in for DOTween's core (DG.Tweening, outside library, not rebuilt): tweens and sequences stepped by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, OutCubic, InQuart, OutQuart, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    // A tween waits its delay, then plays its loops; Render(time) shows it at a time in [0, Full].
    public abstract class Tween
    {
        internal float m_duration, m_delay, m_time;
        internal int m_loops = 1, m_loop = -1;
        internal LoopType m_loopType;
        internal Ease m_ease = Ease.OutQuad;
        internal bool m_started, m_killed, m_nested;
        internal TweenCallback m_onComplete;

        int Count { get { return m_loops < 0 ? int.MaxValue : Math.Max(m_loops, 1); } }
        internal float Full { get { return m_loops < 0 ? float.PositiveInfinity : m_duration * Count; } }
        // one run inside a sequence (endless loops count once)
        internal float Span { get { return m_loops < 0 ? m_duration : Full; } }

        internal virtual void Startup() { }
        internal abstract void Goto(float pos, bool newLoop, bool back);
        internal abstract bool Lost();
        internal abstract bool Has(object target);

        internal void Step(float dt)
        {
            if (Lost())
            {
                m_killed = true;
                return;
            }
            if (m_delay > 0)
            {
                m_delay -= dt;
                if (m_delay > 0) return;
                dt = -m_delay;
                m_delay = 0;
            }
            m_time += dt;
            bool end = m_time >= Full;
            Render(end ? Full : m_time);
            if (end && !m_killed) Complete();
        }

        internal void Complete()
        {
            m_killed = true;
            if (m_onComplete != null) m_onComplete();
        }

        internal void Render(float time)
        {
            if (!m_started)
            {
                m_started = true;
                Startup();
            }
            int n = 0;
            float local = time;
            if (m_duration > 0)
            {
                n = (int)Math.Min(time / m_duration, int.MaxValue - 1);
                local = time - n * m_duration;
                if (n >= Count)
                {
                    n = Count - 1;
                    local = m_duration;
                }
            }
            if (m_loop >= 0 && n != m_loop)
            {
                // finish the loop that was playing before starting the next one
                bool wasBack = m_loopType == LoopType.Yoyo && m_loop % 2 == 1;
                Goto(wasBack ? 0 : m_duration, false, wasBack);
            }
            bool back = m_loopType == LoopType.Yoyo && n % 2 == 1;
            if (!m_killed) Goto(back ? m_duration - local : local, n != m_loop, back);
            m_loop = n;
        }

        internal static float Eval(Ease ease, float p)
        {
            const float s = 1.70158f;
            float q = 1 - p;
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InOutSine: return (1 - (float)Math.Cos(p * Math.PI)) / 2;
                case Ease.OutQuad: return 1 - q * q;
                case Ease.OutCubic: return 1 - q * q * q;
                case Ease.InQuart: return p * p * p * p;
                case Ease.OutQuart: return 1 - q * q * q * q;
                case Ease.InBack: return p * p * ((s + 1) * p - s);
                case Ease.OutBack: return 1 - q * q * ((s + 1) * q - s);
                default: return p;
            }
        }
    }

    // A tween of one value: m_startup reads the start from the target, m_apply sets the eased progress.
    public class Tweener : Tween
    {
        internal object m_target;
        internal Action m_startup;
        internal Action<float> m_apply;

        internal override void Startup()
        {
            if (m_startup != null) m_startup();
        }

        internal override void Goto(float pos, bool newLoop, bool back)
        {
            m_apply(Eval(m_ease, m_duration > 0 ? pos / m_duration : 1));
        }

        internal override bool Lost()
        {
            return m_target is UnityEngine.Object o && o == null;
        }

        internal override bool Has(object target)
        {
            return ReferenceEquals(m_target, target);
        }
    }

    // A timeline of nested tweens and callbacks; the nested tweens play only through it.
    public class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> m_items = new List<Item>();
        float m_lastAt, m_prev;

        internal Sequence()
        {
            m_ease = Ease.Linear;
        }

        Sequence Add(float at, Tween t, TweenCallback callback)
        {
            if (t != null)
            {
                t.m_nested = true;
                DOTween.s_tweens.Remove(t);
                at += t.m_delay;
                t.m_delay = 0;
                m_duration = Math.Max(m_duration, at + t.Span);
            }
            m_items.Add(new Item { at = at, tween = t, callback = callback });
            return this;
        }

        public Sequence Append(Tween t)
        {
            m_lastAt = m_duration;
            return Add(m_duration, t, null);
        }

        public Sequence Join(Tween t)
        {
            return Add(m_lastAt, t, null);
        }

        public Sequence AppendInterval(float interval)
        {
            m_duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return Add(m_duration, null, callback);
        }

        /// <summary>
        /// Time reaches the nested tweens unchanged, because the sequence's own m_ease is never
        /// applied. SetEase on a Sequence therefore changes nothing in this stub, while DOTween
        /// eases the whole Sequence timeline.
        /// </summary>
        internal override void Goto(float pos, bool newLoop, bool back)
        {
            if (newLoop) m_prev = back ? float.PositiveInfinity : -1;
            if (pos >= m_prev)
            {
                for (int i = 0; i < m_items.Count && !m_killed; i++)
                {
                    var it = m_items[i];
                    if (it.at > pos) continue;
                    if (it.callback != null)
                    {
                        if (it.at > m_prev) it.callback();
                        continue;
                    }
                    float span = it.tween.Span;
                    if (it.tween.m_killed || m_prev >= it.at + span) continue;
                    float t = Math.Min(pos - it.at, span);
                    it.tween.Render(t);
                    if (t >= span && it.tween.m_onComplete != null) it.tween.m_onComplete();
                }
            }
            else
            {
                for (int i = m_items.Count - 1; i >= 0 && !m_killed; i--)
                {
                    var it = m_items[i];
                    if (it.tween == null || it.tween.m_killed || it.at >= m_prev || it.at + it.tween.Span < pos) continue;
                    it.tween.Render(Math.Max(pos - it.at, 0));
                }
            }
            m_prev = pos;
        }

        internal override bool Lost()
        {
            return m_items.Exists(it => it.tween != null && it.tween.Lost());
        }

        internal override bool Has(object target)
        {
            return m_items.Exists(it => it.tween != null && it.tween.Has(target));
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();
        internal static DOTweenComponent s_runner;

        // Registers a new tween with the runner, making the runner when it is missing.
        internal static T Add<T>(T t) where T : Tween
        {
            if (s_runner == null)
            {
                Drop();
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<DOTweenComponent>();
            }
            s_tweens.Add(t);
            return t;
        }

        internal static void Drop()
        {
            foreach (var t in s_tweens) t.m_killed = true;
            s_tweens.Clear();
        }

        internal static void StepAll(float dt)
        {
            foreach (var t in s_tweens.ToArray())
            {
                if (t.m_killed || t.m_nested) continue;
                try
                {
                    t.Step(dt);
                }
                catch (Exception e)
                {
                    t.m_killed = true;
                    Engine.LogException(e);
                }
            }
            s_tweens.RemoveAll(t => t.m_killed || t.m_nested);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return ShortcutExtensions.Value(null, getter, setter, endValue, duration);
        }

        // Kills the tweens of that target and the sequences that hold one.
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (var t in s_tweens.ToArray())
            {
                if (t.m_killed || t.m_nested || !t.Has(target)) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }
    }

    // The hidden runner object "[DOTween]": steps every tween each frame; its loss drops them all.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.StepAll(Time.deltaTime);
        }

        void OnDestroy()
        {
            if (ReferenceEquals(DOTween.s_runner, this)) DOTween.Drop();
        }
    }

    class TweenWait : CustomYieldInstruction
    {
        readonly Tween m_tween;

        public TweenWait(Tween t)
        {
            m_tween = t;
        }

        public override bool keepWaiting
        {
            get { return m_tween != null && !m_tween.m_killed; }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_loops = loops;
            t.m_loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        // Tweens play on their own; Play only hands the tween back.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        // complete: jump to the end and run OnComplete first.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.m_killed) return;
            if (complete && !t.Lost())
            {
                t.m_delay = 0;
                if (t.m_loops < 0) t.m_loops = 1;
                t.Render(t.Full);
                if (!t.m_killed) t.Complete();
            }
            t.m_killed = true;
        }

        // Waits until the tween has completed or was killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWait(t);
        }
    }
}
