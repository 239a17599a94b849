// Host: scene-building helpers shared by every scene file (objects, UI, sprites, wiring, paths, screen points).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class Kit
    {
        public static Camera MainCamera()
        {
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            Camera cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 5.12f;
            go.transform.position = new Vector3(0, 0, -10);
            return cam;
        }

        public static Canvas Canvas()
        {
            GameObject go = new GameObject("Canvas");
            go.tag = "Canvas";
            RectTransform rt = go.AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(768, 1024);
            rt.position = Vector3.zero;
            rt.localScale = Vector3.one * 0.01f;
            return go.AddComponent<Canvas>();
        }

        public static GameObject Go(string name, Transform parent, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            GameObject go = new GameObject(name);
            RectTransform rt = go.AddComponent<RectTransform>();
            if (parent != null)
                rt.SetParent(parent, false);
            rt.sizeDelta = new Vector2(w, h);
            rt.anchoredPosition = new Vector2(x, y);
            rt.localScale = Vector3.one;
            return rt;
        }

        public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            RectTransform rt = Rect(name, parent, x, y, w, h);
            return rt.gameObject.AddComponent<Image>();
        }

        public static Button Button(string name, Transform parent, float x, float y, float w, float h, Object target, string method, object arg = null)
        {
            Image img = Image(name, parent, x, y, w, h);
            Button btn = img.gameObject.AddComponent<Button>();
            btn.targetGraphic = img;
            if (target != null)
                Wire(btn.onClick, target, method, arg);
            return btn;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            RectTransform rt = Rect(name, parent, 0, 0, 300, 60);
            Text t = rt.gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static SpriteRenderer Sprite(string name, Transform parent, float x = 0, float y = 0)
        {
            SpriteRenderer sr = Go(name, parent, x, y).AddComponent<SpriteRenderer>();
            sr.sprite = Blank();
            return sr;
        }

        public static BoxCollider2D Box(GameObject go, float w, float h)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            return box;
        }

        public static void Wire(UnityEventBase ev, Object target, string method, object arg = null)
        {
            ev.AddPersistentCall(target, method, arg);
        }

        public static Sprite Blank(int w = 100, int h = 100)
        {
            Texture2D tex = new Texture2D(w, h);
            tex.name = "blank";
            Sprite s = UnityEngine.Sprite.Create(tex, new UnityEngine.Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
            s.name = "blank";
            return s;
        }

        // Screen point of the object's centre: a rect's or collider's centre, else its position.
        public static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 world = go.transform.position;
            BoxCollider2D box = go.GetComponent<BoxCollider2D>();
            if (box != null)
                world += Vector3.Scale(box.offset, go.transform.lossyScale);
            return Camera.main.WorldToScreenPoint(world);
        }

        // Screen-space half size of the object's box (collider, else rect; zero when neither).
        public static Vector2 ScreenHalfSize(GameObject go)
        {
            Vector2 size = Vector2.zero;
            BoxCollider2D box = go.GetComponent<BoxCollider2D>();
            RectTransform rt = go.transform as RectTransform;
            if (box != null)
                size = box.size;
            else if (rt != null)
                size = rt.sizeDelta;
            Vector3 s = go.transform.lossyScale;
            return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 50f;
        }

        // Root objects of the loaded scenes (DontDestroyOnLoad ones included), in creation order.
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
                if (t.parent == null && t.gameObject.hideFlags == HideFlags.None)
                    roots.Add(t.gameObject);
            return roots;
        }

        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            string[] parts = path.Split('/');
            foreach (GameObject root in Roots())
            {
                if (root.name != parts[0])
                    continue;
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = Child(t, parts[i]);
                if (t != null)
                    return t.gameObject;
            }
            return null;
        }

        static Transform Child(Transform t, string name)
        {
            for (int i = 0; i < t.childCount; i++)
                if (t.GetChild(i).name == name)
                    return t.GetChild(i);
            return null;
        }
    }
}
