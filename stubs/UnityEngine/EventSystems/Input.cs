// Stand-in for UnityEngine's Input (engine, not rebuilt): mouse state kept in step by the pointer feed.
namespace UnityEngine
{
    public static class Input
    {
        internal static Vector3 s_position;
        internal static bool s_held, s_down, s_up;

        public static Vector3 mousePosition { get { return s_position; } }
        public static int touchCount { get { return 0; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
    }
}
