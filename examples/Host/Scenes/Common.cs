// Host: the launch, loading, home and map scenes, and the common prefabs (loading, block layer, pop-ups, lock, particle).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Common
    {
        public static void Register()
        {
            Engine.RegisterScene("Launch", Launch);
            Engine.RegisterScene("LoadingPage", LoadingPage);
            Engine.RegisterScene("HomePage", HomePage);
            Engine.RegisterScene("MapPage", MapPage);
            Engine.RegisterPrefab("LoadingStudio", () => Studio("LoadingStudio", false).gameObject);
            Engine.RegisterPrefab("BlockLayer2", BlockLayer2);
            Engine.RegisterPrefab("ConfirmPopUp", ConfirmPopUp);
            Engine.RegisterPrefab("GameTipAlertPop", GameTipAlertPop);
            Engine.RegisterPrefab("RateUsPopUp", RateUsPopUp);
            Engine.RegisterPrefab("PhotoPopUp", PhotoPopUp);
            Engine.RegisterPrefab("IapPopUp", () => Iap("IapPopUp", IapPopUp.IapShopType.Full_Version));
            Engine.RegisterPrefab("MiniIapPopup", () => Iap("MiniIapPopup", IapPopUp.IapShopType.Full_Level));
            Engine.RegisterPrefab("ScenLocked", ScenLocked);
            Engine.RegisterPrefab("IconParticle", () => Kit.Go("IconParticle", null).AddComponent<Particle2DSystem>().gameObject);
        }

        // Scenes --------------------------------------------------------------------------------------------------

        static void Launch()
        {
            Kit.MainCamera();
            Kit.Canvas();
            LoadingStudio studio = Studio("LoadingStudio", true);
            studio.isLaunchLoading = true;
            studio.nextScene = "HomePage";
        }

        static void LoadingPage()
        {
            Kit.MainCamera();
            Kit.Image("loading", Kit.Canvas().transform, 0, 0, 768, 1024);
        }

        static void HomePage()
        {
            Kit.MainCamera();
            Transform canvas = Kit.Canvas().transform;
            Kit.Go("HomePageManager", null).AddComponent<HomePageManager>();
            CommUIButtonController ui = Kit.Go("CommUIButtonController", null).AddComponent<CommUIButtonController>();

            Kit.Image("logo", canvas, 0, 250, 500, 250).gameObject.AddComponent<LogoController>();
            SpriteRenderer more = Kit.Sprite("moreGame", null, 2.8f, 4.2f);
            Kit.Box(more.gameObject, 1, 1);
            more.gameObject.AddComponent<MoreGameAnim>();

            TouchButton("playBtn", canvas, 0, -200, 260, 140, ui, "OnClickOKButton");
            TouchButton("rateBtn", canvas, -270, -420, 120, 120, ui, "OnClickRateus");
            TouchButton("privacyBtn", canvas, 270, -420, 120, 120, ui, "OnClickPrivacyButton");
            TouchButton("storeBtn", canvas, -270, 420, 120, 120, ui, "OnClickStore");
        }

        static void MapPage()
        {
            Kit.MainCamera();
            Transform canvas = Kit.Canvas().transform;
            MapPageManager manager = Kit.Go("MapPageManager", null).AddComponent<MapPageManager>();
            CommUIButtonController ui = Kit.Go("CommUIButtonController", null).AddComponent<CommUIButtonController>();

            // The map is a world object, 7.68 x 10.24 as the zoom's numbers take it; its buttons sit on a UI layer.
            Transform viewT = Kit.Go("viewController", null).transform;
            MapPageViewController view = viewT.gameObject.AddComponent<MapPageViewController>();
            view.container = Kit.Go("container", viewT).transform;
            Kit.Sprite("map", view.container).sprite = Kit.Blank(768, 1024);
            view.btnContainer = UiLayer("btnContainer", view.container);
            // where ZoomIn brings each level: left middle, lower left, right middle, lower right, upper left
            float[] xs = { -200, -200, 200, 200, -200 };
            float[] ys = { 0, -250, 0, -250, 250 };
            for (int i = 0; i < 5; i++)
            {
                Button level = Kit.Button("Level" + (i + 1), view.btnContainer, xs[i], ys[i], 150, 150, null, null);
                Kit.Wire(level.onClick, view, "ChangeScene", level.gameObject);
            }
            SpriteRenderer dark = Kit.Sprite("darkLayer", view.container);
            dark.sprite = Kit.Blank(768, 1024);
            view.darkLayer = dark.transform;
            view.handTap = Kit.Image("handTap", UiLayer("handLayer", viewT), 0, 0, 80, 80).rectTransform;
            view.handTap.GetComponent<Image>().raycastTarget = false;
            view.handTap.gameObject.SetActive(false);
            view.functionSprkle = Kit.Go("functionSprkle", viewT).AddComponent<Particle2DSystem>();
            manager.viewController = view;
            manager.uiController = Kit.Rect("uiController", canvas, 0, 0, 768, 1024).gameObject.AddComponent<MapUIController>();

            TouchButton("homeBtn", canvas, -300, 430, 120, 120, ui, "OnClickHomeButton");
            TouchButton("cameraBtn", canvas, 300, 430, 120, 120, ui, "OnClickCameraButton");
        }

        // A screen-sized UI rect in world units (scale 0.01, as the Canvas is) under a world object.
        static RectTransform UiLayer(string name, Transform parent)
        {
            RectTransform rt = Kit.Rect(name, parent, 0, 0, 768, 1024);
            rt.localScale = Vector3.one * 0.01f;
            return rt;
        }

        // A common button: Image + Button wired to `method` (with arg) + UITouchScale (click sound, squash).
        public static Button TouchButton(string name, Transform parent, float x, float y, float w, float h, Object target, string method, object arg = null)
        {
            Button b = Kit.Button(name, parent, x, y, w, h, target, method, arg);
            b.gameObject.AddComponent<UITouchScale>();
            return b;
        }

        // An item button: Image + UITouchScale + ToolIconButton whose click calls target.method with the item itself.
        public static ToolIconButton Item(string name, Transform parent, float y, Object target, string method)
        {
            Image img = Kit.Image(name, parent, 0, y, 120, 120);
            img.gameObject.AddComponent<UITouchScale>();
            ToolIconButton item = img.gameObject.AddComponent<ToolIconButton>();
            Kit.Wire(item.onClickEvent, target, method, img.gameObject);
            return item;
        }

        // Prefabs -------------------------------------------------------------------------------------------------

        // A loading screen on its own (untagged) canvas: block, content, bg, and for the launch one a studio picture.
        static LoadingStudio Studio(string name, bool launch)
        {
            RectTransform root = Kit.Rect(name, null, 0, 0, 768, 1024);
            root.localScale = Vector3.one * 0.01f;
            Canvas canvas = root.gameObject.AddComponent<Canvas>();
            LoadingStudio studio = root.gameObject.AddComponent<LoadingStudio>();
            studio.canvas = canvas;
            GameObject content = Kit.Rect("content", root, 0, 0, 768, 1024).gameObject;
            studio.content = content;
            studio.bg = Kit.Image("bg", content.transform, 0, 0, 768, 1024).gameObject;
            if (launch)
                studio.studioAnim = Kit.Image("studioAnim", content.transform, 0, 0, 400, 400).gameObject;
            studio.block = Kit.Image("block", root, 0, 0, 2048, 2048);
            studio.block.color = new Color(0, 0, 0, 0);
            return studio;
        }

        static GameObject BlockLayer2()
        {
            RectTransform root = Kit.Rect("BlockLayer2", null, 0, 0, 768, 1024);
            root.localScale = Vector3.one * 0.01f;
            root.gameObject.AddComponent<Canvas>();
            Image block = Kit.Image("block", root, 0, 0, 2048, 2048);
            block.color = new Color(0, 0, 0, 0);
            root.gameObject.AddComponent<BlockLayer>();
            return root.gameObject;
        }

        // A full-screen pop-up root with its dark mask and a centred container.
        static RectTransform PopRoot(string name, out Image mask, out RectTransform container)
        {
            RectTransform root = Kit.Rect(name, null, 0, 0, 768, 1024);
            mask = Kit.Image("mask", root, 0, 0, 768, 1024);
            mask.color = new Color(0, 0, 0, 0.5f);
            container = Kit.Rect("container", root, 0, 0, 600, 600);
            return root;
        }

        static GameObject ConfirmPopUp()
        {
            RectTransform root = PopRoot("ConfirmPopUp", out Image mask, out RectTransform container);
            ConfirmPopUpController c = root.gameObject.AddComponent<ConfirmPopUpController>();
            c.mask = mask;
            c.container = container;
            c.bg = Kit.Image("bg", container, 0, 0, 600, 600);
            c.txtInfo = Kit.Text("txtInfo", container);
            Kit.Button("YES", container, -150, -200, 160, 100, c, "OnClickYES");
            Kit.Button("NO", container, 150, -200, 160, 100, c, "OnClickNO");
            return root.gameObject;
        }

        static GameObject GameTipAlertPop()
        {
            RectTransform root = PopRoot("GameTipAlertPop", out Image mask, out RectTransform container);
            GameTipPopUpController c = root.gameObject.AddComponent<GameTipPopUpController>();
            c.mask = mask;
            c.container = container;
            Kit.Image("bg", container, 0, 0, 600, 600);
            c.word = Kit.Text("word", container);
            Kit.Button("close", container, 250, 250, 100, 100, c, "OnClickClose");
            return root.gameObject;
        }

        static GameObject RateUsPopUp()
        {
            RectTransform root = PopRoot("RateUsPopUp", out Image mask, out RectTransform container);
            RateUsPopUp p = root.gameObject.AddComponent<RateUsPopUp>();
            p.mask = mask;
            p.container = container;
            p.bg = Kit.Image("bg", container, 0, 0, 600, 600);
            p.text1 = Kit.Image("text1", container, 0, 100, 500, 150);
            p.text2 = Kit.Image("text2", container, 0, 100, 500, 150);
            p.btnWhy = TouchButton("btnWhy", container, -150, -200, 160, 100, p, "OnClickWhy").GetComponent<Image>();
            p.btnNotNow = TouchButton("btnNotNow", container, -150, -200, 160, 100, p, "Close").GetComponent<Image>();
            p.btnRateus = TouchButton("btnRateus", container, 150, -200, 160, 100, p, "OnClickRateUs").GetComponent<Image>();
            return root.gameObject;
        }

        static GameObject PhotoPopUp()
        {
            RectTransform root = PopRoot("PhotoPopUp", out Image mask, out RectTransform container);
            BasePopUp p = root.gameObject.AddComponent<BasePopUp>();
            p.mask = mask;
            p.container = container;
            Kit.Image("bg", container, 0, 0, 600, 600);
            TouchButton("close", container, 250, 250, 100, 100, p, "Close");
            return root.gameObject;
        }

        static GameObject Iap(string name, IapPopUp.IapShopType type)
        {
            RectTransform root = PopRoot(name, out Image mask, out RectTransform container);
            IapPopUp p = root.gameObject.AddComponent<IapPopUp>();
            p.mask = mask;
            p.container = container;
            p.shopType = type;
            Kit.Image("bg", container, 0, 0, 600, 600);
            TouchButton("btnBuy", container, 0, -50, 300, 100, p, "OnClickBuy");
            if (type == IapPopUp.IapShopType.Full_Level)
                TouchButton("btnVideo", container, 0, -200, 300, 100, p, "OnClickVideo");
            TouchButton("btnClose", container, 250, 250, 100, 100, p, "Close");
            return root.gameObject;
        }

        static GameObject ScenLocked()
        {
            RectTransform root = Kit.Rect("ScenLocked", null, 0, 0, 768, 1024);
            ScenLockedController c = root.gameObject.AddComponent<ScenLockedController>();
            c.mask = Kit.Image("mask", root, 0, 0, 768, 1024);
            c.lockBtn = Kit.Button("lockBtn", root, 0, 0, 200, 200, c, "OnClickLock").transform;
            Kit.Button("mapBtn", root, -300, 430, 120, 120, c, "OnClickMap");
            return root.gameObject;
        }
    }
}
