// Stand-in for the outside InputUtil helper (not rebuilt): whether the pointer is on the UI.
using UnityEngine;
using UnityEngine.UI;

public static class InputUtil
{
    public static bool isOnUI;

    // The flag, or the pointer over an active Graphic of the Canvas that takes raycasts.
    public static bool CheckMouseOnUI()
    {
        if (isOnUI) return true;
        var canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas == null) return false;
        Vector2 point = Input.mousePosition;
        foreach (var graphic in canvas.GetComponentsInChildren<Graphic>())
        {
            Vector2 local;
            if (graphic.enabled && graphic.raycastTarget
                && RectTransformUtility.ScreenPointToLocalPointInRectangle(graphic.rectTransform, point, Camera.main, out local)
                && graphic.rectTransform.rect.Contains(local))
            {
                return true;
            }
        }
        return false;
    }
}
