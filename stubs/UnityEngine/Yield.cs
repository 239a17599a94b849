// Stand-in for UnityEngine's coroutine yield types and AsyncOperation (engine, not rebuilt).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_name;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_frame;
        internal double m_until;
        internal bool m_done;
    }

    /// <summary>
    /// In Unity this class derives from YieldInstruction; here it derives from nothing and only
    /// keeps the seconds it is given.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation
    {
        internal float m_progress;
        internal string m_scene;
        public bool isDone => m_progress >= 1;
        public float progress => m_progress;
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }
}
