// Host: Level1, roller-skating practice (SkatingPageManager: DressView, then the practice game), and its pop-ups
// StartPopUp and ResultPopUp.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds Level1 and the two pop-ups that Engine creates by name.
    /// </summary>
    public static class Skating
    {
        public static void Register()
        {
            Engine.RegisterScene("Level1", Build);
            // Each call builds a fresh plain pop-up with a close button and returns its root
            // object.
            Engine.RegisterPrefab("StartPopUp", () => Popup<BasePopUp>("StartPopUp", true).gameObject);
            Engine.RegisterPrefab("ResultPopUp", BuildResult);
        }

        /// <summary>
        /// Builds camera, canvas and SkatingPageManager, then the UI, the practice view with the
        /// model, the dressing view and the black layer. Last, it hands the view, the dressing
        /// view, the UI controller and the layer to the page manager.
        /// </summary>
        static void Build()
        {
            Kit.MainCamera();
            Canvas canvas = Kit.Canvas();
            SkatingPageManager page = new GameObject("SkatingPageManager").AddComponent<SkatingPageManager>();

            // background and the skating game's UI
            RawImage bg = Kit.Rect("bgImag", canvas.transform, 0, 0, 768, 1024).gameObject.AddComponent<RawImage>();
            RectTransform ui = Kit.Rect("uiController", canvas.transform, 0, 0, 768, 1024);
            SkatingUIController uiCtrl = ui.gameObject.AddComponent<SkatingUIController>();
            RectTransform container = Kit.Rect("m_animationButtonsContainer", ui, 0, 0, 768, 1024);
            // Buttons call their targets by method name: mapBtn calls the UI controller's
            // ChangeToMapScene, okBtn calls the page's ChangeToPracticePage and starts hidden.
            uiCtrl.mapBtn = Common.TouchButton("mapBtn", ui, 60, 60, 90, 90, uiCtrl, "ChangeToMapScene").GetComponent<RectTransform>();
            Button ok = Common.TouchButton("okBtn", ui, 0, -420, 200, 90, page, "ChangeToPracticePage");
            ok.gameObject.SetActive(false);
            uiCtrl.okBtn = ok.GetComponent<RectTransform>();
            Image hand = Kit.Image("handTip", ui, 0, 0, 80, 80);
            hand.gameObject.SetActive(false);
            uiCtrl.handTip = hand.rectTransform;
            uiCtrl.progressbar = Kit.Rect("progressbar", ui, 0, 60, 500, 40);
            // mapBtn is anchored at the top-left corner and the progress bar at the top centre.
            Top(uiCtrl.mapBtn, 0);
            Top(uiCtrl.progressbar, 0.5f);
            Image bar = Kit.Image("progressBar", uiCtrl.progressbar, 0, 0, 480, 30);
            // A Filled image that starts empty; the same Image goes to uiCtrl.bar here and to
            // view.progressBar below, so both controllers drive one bar.
            bar.type = Image.Type.Filled;
            bar.fillAmount = 0;
            uiCtrl.bar = bar;

            // the model (world) and the practice game
            GameObject viewGo = Kit.Go("viewController", null);
            SkatingViewController view = viewGo.AddComponent<SkatingViewController>();
            view.m_gametime = 90;
            view.progressBar = bar;
            view.bgImag = bg;
            view.m_animationButtonsContainer = container;
            // This single model is also given to the DressView below, so dressing and practice act
            // on the same armature; it is moved 0.5 down under the view.
            view.modelController = ModelKit.Build(viewGo.transform);
            view.modelController.transform.localPosition = new Vector3(0, -0.5f, 0);
            // A holder for the five button templates, apart from m_animationButtonsContainer.
            RectTransform templates = Kit.Rect("m_animationBtns", ui, 0, 0, 768, 1024);
            view.m_animationBtns = new AnimationButton[5];
            // For i 0 to 4 this makes AnimationButton1..AnimationButton5 with m_animationID 1..5.
            // Each is built with no click target, then its click is wired to its own
            // AnimationButton's OnClickButton, and it starts hidden.
            for (int i = 0; i < 5; i++)
            {
                Button b = Kit.Button("AnimationButton" + (i + 1), templates, 0, 0, 120, 120, null, null);
                AnimationButton ab = b.gameObject.AddComponent<AnimationButton>();
                ab.m_animationID = i + 1;
                Kit.Wire(b.onClick, ab, "OnClickButton");
                b.gameObject.SetActive(false);
                view.m_animationBtns[i] = ab;
            }

            // dressing for practice (world)
            GameObject dressGo = Kit.Go("dressView", null);
            DressView dress = dressGo.AddComponent<DressView>();
            dress.modelController = view.modelController;
            // Drop boxes on the model: cloth 1.6x2 at y 0, shoe 1.6x1 at y -3.4, comb 1.6x1.2 at y
            // 2. They are made before the pieces because Piece reads each target's collider.
            dress.destCloth = Target("destCloth", dressGo.transform, 0, 0, 1.6f, 2f);
            dress.destShoe = Target("destShoe", dressGo.transform, 0, -3.4f, 1.6f, 1f);
            dress.destComb = Target("destComb", dressGo.transform, 0, 2f, 1.6f, 1.2f);
            // The pieces stand in a column at x 2.6 (y 2, 0, -2); each checks only its own target
            // and reports to its own hover method.
            dress.cloth = Piece("cloth", dressGo.transform, 2.6f, 2f, dress, dress.destCloth, "OnHoverCloth");
            dress.shoe = Piece("shoe", dressGo.transform, 2.6f, 0f, dress, dress.destShoe, "OnHoverShoes");
            dress.comb = Piece("comb", dressGo.transform, 2.6f, -2f, dress, dress.destComb, "OnHoverHair");
            dress.select_particle = Kit.Go("select_particle", dressGo.transform).AddComponent<Particle2DSystem>();
            dress.hairParticle = Kit.Go("hairParticle", dressGo.transform).AddComponent<Particle2DSystem>();
            // Two points for the comb: pos1 at (-0.5, 2.2) and pos2 at (0.5, 1.6).
            dress.combMovePosContainer = Kit.Go("combMovePosContainer", dressGo.transform).transform;
            Kit.Go("pos1", dress.combMovePosContainer, -0.5f, 2.2f);
            Kit.Go("pos2", dress.combMovePosContainer, 0.5f, 1.6f);

            // A full-screen black layer that starts fully transparent and inactive.
            Image black = Kit.Image("blackLayer", canvas.transform, 0, 0, 768, 1024);
            black.color = new Color(0, 0, 0, 0);
            black.gameObject.SetActive(false);

            page.viewController = view;
            page.dressView = dress;
            page.uiController = uiCtrl;
            page.blackLayer = black;
        }

        // anchors a bar or button to the top edge (x: 0 left, 0.5 centre); it slides in from above
        internal static void Top(RectTransform rt, float x)
        {
            // Both anchors get the same point, so the rect keeps a fixed size and its
            // anchoredPosition is measured from (x, 1); x 0.5 gives the top centre.
            rt.anchorMin = rt.anchorMax = new Vector2(x, 1);
        }

        // a box on the model that a piece is dropped on
        static Transform Target(string name, Transform parent, float x, float y, float w, float h)
        {
            // Kit.Box gives the box the collider that Piece later fetches with
            // GetComponent<Collider2D>.
            GameObject go = Kit.Go(name, parent, x, y);
            Kit.Box(go, w, h);
            return go.transform;
        }

        // a world piece dragged onto the model: its drag start and its hover go to the DressView
        static Transform Piece(string name, Transform parent, float x, float y, DressView dress, Transform target, string hover)
        {
            SpriteRenderer sr = Kit.Sprite(name, parent, x, y);
            Kit.Box(sr.gameObject, 1, 1);
            SpriteDrag drag = sr.gameObject.AddComponent<SpriteDrag>();
            // The DressView handlers are named as strings for Kit.Wire, so they must match its
            // method names exactly.
            Kit.Wire(drag.onBeginDrag, dress, "OnBegainDrag");
            SpriteCollisionTriggerTool tool = sr.gameObject.AddComponent<SpriteCollisionTriggerTool>();
            // Only this one target's collider is checked. If the target had no Collider2D the
            // array holds null, which the tool's Update skips, and no hover ever fires.
            tool.cols = new Collider2D[] { target.GetComponent<Collider2D>() };
            // The sprite Kit.Sprite gave the piece is kept as its default.
            tool.defaultSprite = sr.sprite;
            Kit.Wire(tool.onHover, dress, hover);
            return sr.transform;
        }

        // a pop-up: mask, container and (for a plain one) a close button
        internal static T Popup<T>(string name, bool closeBtn) where T : BasePopUp
        {
            // The root is parentless and 768x1024; the component T sits on it, with a full-size
            // mask and a 600x700 container.
            RectTransform root = Kit.Rect(name, null, 0, 0, 768, 1024);
            T popup = root.gameObject.AddComponent<T>();
            popup.mask = Kit.Image("mask", root, 0, 0, 768, 1024);
            popup.container = Kit.Rect("container", root, 0, 0, 600, 700);
            // ResultPopUp passes false and gets Retry and Tanks buttons instead.
            if (closeBtn)
                Common.TouchButton("closeBtn", popup.container, 250, 300, 80, 80, popup, "Close");
            return popup;
        }

        static GameObject BuildResult()
        {
            ResultPopUp popup = Popup<ResultPopUp>("ResultPopUp", false);
            // success and failed share the same rect at (0, 100), 500x300.
            popup.success = Kit.Rect("success", popup.container, 0, 100, 500, 300);
            popup.failed = Kit.Rect("failed", popup.container, 0, 100, 500, 300);
            popup.successParticle = Kit.Go("successParticle", popup.container).AddComponent<Particle2DSystem>();
            Common.TouchButton("retryBtn", popup.container, -120, -250, 180, 90, popup, "Retry");
            // "Tanks" is the method name on ResultPopUp as written.
            Common.TouchButton("thanksBtn", popup.container, 120, -250, 180, 90, popup, "Tanks");
            return popup.gameObject;
        }
    }
}
