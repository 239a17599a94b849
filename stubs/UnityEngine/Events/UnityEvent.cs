// Stand-in for UnityEngine.Events (engine, not rebuilt): runtime listeners plus serialized persistent calls
// (target, method name, optional argument), which is how the host wires buttons as a scene would.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_calls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> m_listeners = new List<Delegate>();

        public void AddPersistentCall(Object target, string method, object argument = null)
        {
            m_calls.Add(new PersistentCall { target = target, method = method, argument = argument });
        }
        internal void Add(Delegate d) { if (d != null) m_listeners.Add(d); }

        // Runtime listeners first, then the persistent calls: a method found by name on the target (public or not),
        // with the call's own argument, else the event's argument, else no parameter.
        internal void Fire(object[] args)
        {
            // Unity builds its call list with the persistent calls ahead of the runtime listeners,
            // so the two groups run in the opposite order there.
            foreach (var d in m_listeners.ToArray())
            {
                // A listener that throws is logged here and the remaining calls still run. In
                // Unity the exception leaves Invoke, and the calls after it are skipped.
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
            }
            foreach (var call in m_calls.ToArray())
            {
                if (!call.target || string.IsNullOrEmpty(call.method)) continue;
                var targets = new List<Object> { call.target };
                if (call.target is GameObject) targets.AddRange(((GameObject)call.target).m_components);
                if (!targets.Exists(t => Call(t, call, args))) Engine.Log("persistent call " + call.method + " not found on " + call.target.name);
            }
        }

        static bool Call(Object target, PersistentCall call, object[] args)
        {
            MethodInfo m = null;
            object[] pass = null;
            if (call.argument != null) { m = Find(target, call.method, call.argument.GetType()); pass = new[] { call.argument }; }
            else if (args.Length == 1) { m = Find(target, call.method, args[0] == null ? null : args[0].GetType()); pass = args; }
            if (m == null) { m = Engine.FindMethod(target.GetType(), call.method, 0); pass = null; }
            if (m == null) return false;
            if (pass != null && pass[0] != null && pass[0].GetType().IsPrimitive) pass = new[] { Convert.ChangeType(pass[0], m.GetParameters()[0].ParameterType) };
            Engine.Invoke(target, m, pass);
            return true;
        }

        static MethodInfo Find(Object target, string name, Type arg)
        {
            MethodInfo m = Engine.FindMethod(target.GetType(), name, 1);
            if (m == null) return null;
            Type p = m.GetParameters()[0].ParameterType;
            if (arg == null) return p.IsValueType ? null : m;
            return p.IsAssignableFrom(arg) || (p.IsPrimitive && arg.IsPrimitive) ? m : null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { Fire(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { Fire(new object[] { arg0 }); }
    }
}
