// Host: Level4, the dress-up page (DressPageManager: the model in DressViewController's container, DressUIController
// with the five category buttons, their item bars and bench marks; the first four play the tool voices).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Each entry of Kinds yields one category, built in table order: an item bar, a button in
    /// firstBar and a bench mark on that button.
    /// </summary>
    public static class Dress
    {
        // category: item prefix, ModelController method, video-locked item, iap-locked item
        static readonly (string, string, int, int)[] Kinds =
        {
            ("jacket", "ChangeJacket", 6, 0), ("pant", "ChangePant", 0, 0), ("shoes", "ChangeShoes", 0, 0),
            ("socks", "ChangeSocks", 0, 0), ("headdress", "ChangeHeaddress", 0, 6),
        };

        public static void Register()
        {
            Engine.RegisterScene("Level4", Build);
        }

        /// <summary>
        /// The model is built under the view's container, and the same ModelController is both the
        /// page's and the target of every item bar, so an item tap calls ChangeJacket, ChangePant
        /// and the rest directly on it.
        /// </summary>
        static void Build()
        {
            Kit.MainCamera();
            Canvas canvas = Kit.Canvas();
            DressPageManager page = new GameObject("DressPageManager").AddComponent<DressPageManager>();
            // The page takes the three general voice paths from Makeup.Voices, which returns a
            // fresh list on each call.
            page.generalSounds = Makeup.Voices();
            page.successSmallParticle = Kit.Go("successSmallParticle", page.transform).AddComponent<Particle2DSystem>();

            DressViewController view = Kit.Go("viewController", null).AddComponent<DressViewController>();
            view.container = Kit.Go("container", view.transform).transform;
            page.modelController = ModelKit.Build(view.container);
            view.model = page.modelController.transform;

            RectTransform ui = Kit.Rect("uiController", canvas.transform, 0, 0, 768, 1024);
            DressUIController uiCtrl = ui.gameObject.AddComponent<DressUIController>();
            CommUIButtonController comm = ui.gameObject.AddComponent<CommUIButtonController>();
            page.uiController = uiCtrl;

            uiCtrl.mapBtn = Makeup.Top(Makeup.Touch("mapBtn", ui, comm, "OnClickMapButton"), 0, 60, 60);
            uiCtrl.okBtn = Makeup.Touch("okBtn", ui, comm, "OnClickOKButton");
            uiCtrl.okBtn.anchoredPosition = new Vector2(300, -430);
            // The OK button is placed at (300, -430) but starts at zero scale.
            uiCtrl.okBtn.localScale = Vector3.zero;
            Makeup.Top(Makeup.Touch("zoomInBtn", ui, view, "ZoomIn"), 1, -60, -55);
            Makeup.Top(Makeup.Touch("zoomOutBtn", ui, view, "ZoomOut"), 1, -170, -55);

            RectTransform right = Kit.Rect("rightBar", ui, 384, 0, 0, 1024);
            uiCtrl.secondBar = Kit.Rect("secondBar", right, -90, 0, 150, 860);
            uiCtrl.m_SecondContent = Kit.Rect("m_SecondContent", uiCtrl.secondBar, 0, 0, 150, 860);

            // the category buttons (left), each with its bench mark, bring their bar into the second bar
            RectTransform first = Kit.Rect("firstBar", ui, -310, 0, 130, 800);
            uiCtrl.iconBars = new RectTransform[Kinds.Length];
            uiCtrl.benchOkArray = new RectTransform[Kinds.Length];
            // The category buttons step down 150 from y = 300: i = 0..4 gives 300, 150, 0, -150
            // and -300.
            for (int i = 0; i < Kinds.Length; i++)
            {
                (string kind, string method, int video, int iap) = Kinds[i];
                // Bar numbers its items from 1, so a 0 in the video or iap slot locks nothing;
                // jacket item 6 gets the video lock and headdress item 6 the purchase lock.
                uiCtrl.iconBars[i] = Makeup.Bar(kind + "Icons", ui, kind + "_", page.modelController, method, video, iap);
                // Each button passes its own bar as the argument to ShowSecondBar.
                Button btn = Kit.Button(kind + "Btn", first, 0, 300 - 150 * i, 120, 120, uiCtrl, "ShowSecondBar", uiCtrl.iconBars[i]);
                btn.gameObject.AddComponent<UITouchScale>();
                if (i < 4)
                    Kit.Wire(btn.onClick, uiCtrl, "PlayToolVoice", i + 1);
                uiCtrl.benchOkArray[i] = Kit.Image("benchOk" + (i + 1), btn.transform, 40, -40, 50, 50).rectTransform;
                // Each bench mark starts at zero scale, offset (40, -40) on its button.
                uiCtrl.benchOkArray[i].localScale = Vector3.zero;
            }
        }
    }
}
