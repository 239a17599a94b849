// Stand-in for Unity's EventSystem input module (engine, not rebuilt): host/test pointer calls, sent each frame up the
// named target's hierarchy (no raycast, so an overlay does not stop them), with Input kept in step.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        const float DragThreshold = 5f;
        static readonly List<Action> s_pointerQueue = new List<Action>();
        static PointerEventData s_press;        // the press in progress, null when released
        static GameObject s_pointerTarget;      // the object pressed

        public static void PointerDown(GameObject target, Vector2 screen)
        {
            s_pointerQueue.Add(() => Down(target, screen));
        }

        public static void PointerMove(Vector2 screen)
        {
            s_pointerQueue.Add(() => Move(screen));
        }

        public static void PointerUp()
        {
            s_pointerQueue.Add(Up);
        }

        internal static void DispatchPointer()
        {
            Input.s_down = Input.s_up = false;
            Action[] queue = s_pointerQueue.ToArray();
            s_pointerQueue.Clear();
            foreach (Action a in queue)
                a();
        }

        internal static void ResetPointer()
        {
            s_pointerQueue.Clear();
            s_press = null;
            s_pointerTarget = null;
            Input.s_position = Vector3.zero;
            Input.s_down = Input.s_held = Input.s_up = false;
        }

        static void Down(GameObject target, Vector2 screen)
        {
            if (s_press != null)
                Up();
            Input.s_position = screen;
            Input.s_down = Input.s_held = true;
            s_pointerTarget = target;
            PointerEventData e = new PointerEventData(EventSystem.current);
            e.position = e.pressPosition = screen;
            s_press = e;
            if (!Reachable(target))
                return;
            GameObject down = Handler<IPointerDownHandler>(target);
            Send<IPointerDownHandler>(down, h => h.OnPointerDown(e));
            e.pointerPress = down != null ? down : Handler<IPointerClickHandler>(target);
            e.pointerDrag = Handler<IDragHandler>(target) ?? Handler<IBeginDragHandler>(target);
        }

        static void Move(Vector2 screen)
        {
            Input.s_position = screen;
            PointerEventData e = s_press;
            if (e == null)
                return;
            e.position = screen;
            if (e.pointerDrag == null)
                return;
            if (!e.dragging && (screen - e.pressPosition).magnitude > DragThreshold)
            {
                e.dragging = true;
                Send<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
            }
            if (e.dragging && e.pointerDrag != null)
                Send<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
        }

        static void Up()
        {
            Input.s_up = true;
            Input.s_held = false;
            PointerEventData e = s_press;
            s_press = null;
            if (e == null)
                return;
            Send<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            if (e.dragging)
                Send<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            else if (Reachable(s_pointerTarget))
                Send<IPointerClickHandler>(Handler<IPointerClickHandler>(s_pointerTarget), h => h.OnPointerClick(e));
            e.dragging = false;
            e.pointerPress = e.pointerDrag = null;
        }

        // An active target whose own Graphics (if it has any) are not all off raycastTarget.
        static bool Reachable(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
                return false;
            Graphic[] graphics = target.GetComponents<Graphic>();
            foreach (Graphic g in graphics)
            {
                if (g.enabled && g.raycastTarget)
                    return true;
            }
            return graphics.Length == 0;
        }

        static bool Takes(Component c)
        {
            Behaviour b = c as Behaviour;
            return c != null && (b == null || b.enabled) && c.gameObject.activeInHierarchy;
        }

        // The first object up from target with an enabled component implementing T.
        static GameObject Handler<T>(GameObject target) where T : class
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is T && Takes(c))
                        return t.gameObject;
                }
            }
            return null;
        }

        // Every enabled component of go implementing T gets the event, as Unity's Execute does: the receivers are
        // collected first, so one that hides the object does not stop the others.
        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null)
                return;
            foreach (Component c in Array.FindAll(go.GetComponents<Component>(), c => c is T && Takes(c)))
                call(c as T);
        }
    }
}
