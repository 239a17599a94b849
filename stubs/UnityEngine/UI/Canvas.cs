// Stand-in for UnityEngine's Canvas and RectTransformUtility (engine UI, not rebuilt): the Canvas is a world object.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        // The screen point in rect's local space (camera null: the main camera).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (cam == null)
                cam = Camera.main;
            if (rect == null || cam == null)
                return false;
            Vector3 local = rect.InverseTransformPoint(cam.ScreenToWorldPoint(screenPoint));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
