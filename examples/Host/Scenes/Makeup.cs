// Host: Level3, the make-up page (MakeupPageManager: MakeupViewController over the face, MakeupUIController with the
// brushes and cleansers on the eight pages of firstBar's PageView and the item bars in secondBar).
using System.Collections.Generic;
using GalneTor;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Voices, Touch, Top and Bar are internal, so the Dress scene builds its voices, buttons and
    /// item bars the same way.
    /// </summary>
    public static class Makeup
    {
        // painter part under makeup: local y, width, height (world units)
        static readonly (string, float, float, float)[] Parts =
        {
            ("Eyebrow", 1.5f, 2.6f, 0.5f), ("Eyeliner", 1.0f, 2.6f, 0.4f), ("Eyeshadow", 1.2f, 2.6f, 0.5f),
            ("Eyelash", 1.05f, 2.8f, 0.5f), ("Blush", 0.2f, 3f, 0.8f), ("Lipstick", -0.9f, 1.2f, 0.6f),
        };

        public static void Register()
        {
            Engine.RegisterScene("Level3", Build);
        }

        static void Build()
        {
            Kit.MainCamera();
            Canvas canvas = Kit.Canvas();
            MakeupPageManager page = new GameObject("MakeupPageManager").AddComponent<MakeupPageManager>();
            page.preLoadTextures = new BasePageManager.Asset[] { HairSprite(), HairSprite() };
            page.generalSounds = Voices();
            page.successSmallParticle = Kit.Go("successSmallParticle", page.transform).AddComponent<Particle2DSystem>();

            MakeupViewController view = Kit.Go("viewController", null).AddComponent<MakeupViewController>();
            RectTransform ui = Kit.Rect("uiController", canvas.transform, 0, 0, 768, 1024);
            MakeupUIController uiCtrl = ui.gameObject.AddComponent<MakeupUIController>();
            page.viewController = view;
            page.uiController = uiCtrl;

            // BuildFace must come first: Pair finds each part's painters under view.makeup, and
            // BuildPages finds Page1..Page8 under the content that BuildMenu creates.
            BuildFace(view);
            PageView pages = BuildMenu(view, uiCtrl);
            BuildPages(view, uiCtrl, pages);
        }

        // Filled by MakeupViewController.PreloadHair (the recorded hair; the second only for styles 3 and 5).
        static BasePageManager.Asset HairSprite()
        {
            BasePageManager.Asset a = new BasePageManager.Asset();
            a.path = "";
            a.folder = BasePageManager.AssetPath.StreamingAssets;
            a.type = BasePageManager.AssetType.Sprite;
            return a;
        }

        internal static List<string> Voices()
        {
            // Returns a new list on each call, so each page manager gets its own copy.
            return new List<string> { "General/good", "General/great", "General/wow" };
        }

        // The face: model with the face, eyes, the six hair styles and makeup (each part: MainPainter and TempPainter,
        // and a box the size of its painters for the host's drags).
        static void BuildFace(MakeupViewController view)
        {
            // The model sits at (-0.4, 0.8), with the face scaled 3.6 and the eyes scaled 2.4 by
            // 0.5 at y 1.05 inside it.
            view.model = Kit.Go("model", view.transform, -0.4f, 0.8f).transform;
            Kit.Sprite("face", view.model).transform.localScale = Vector3.one * 3.6f;
            view.eyes = Kit.Sprite("eyes", view.model, 0, 1.05f);
            view.eyes.transform.localScale = new Vector3(2.4f, 0.5f, 1);

            view.hairStyleContainer = Kit.Go("hairStyleContainer", view.model, 0, 1.4f).transform;
            // The same six styles as on the hair page, 3 and 5 with h and q sprites, but without
            // the pos points.
            for (int n = 1; n <= 6; n++)
            {
                GameObject style = Kit.Go("hair" + n, view.hairStyleContainer);
                if (n == 3 || n == 5)
                {
                    Kit.Sprite("h", style.transform);
                    Kit.Sprite("q", style.transform);
                }
                else
                    style.AddComponent<SpriteRenderer>().sprite = Kit.Blank();
                style.SetActive(false);
            }

            view.makeup = Kit.Go("makeup", view.model).transform;
            // order counts up across all parts: Eyebrow's painters get 1 and 2, Eyeliner's 3 and
            // 4, and so on to Lipstick's 11 and 12, so each TempPainter is one above its
            // MainPainter.
            int order = 0;
            foreach ((string name, float y, float w, float h) in Parts)
            {
                GameObject part = Kit.Go(name, view.makeup, 0, y);
                // The part's box has the same width and height as its two painters.
                Kit.Box(part, w, h);
                foreach (string p in new[] { "MainPainter", "TempPainter" })
                {
                    RenderTexturePainter painter = Kit.Go(p, part.transform).AddComponent<RenderTexturePainter>();
                    painter.size = new Vector2(w, h);
                    painter.sortingOrder = ++order;
                }
            }
        }

        // Map (asks), prev/next (the PageView), OK (goes at once), firstBar with the PageView over m_pageContent's
        // eight pages, and the second bar on the right.
        static PageView BuildMenu(MakeupViewController view, MakeupUIController ui)
        {
            Transform root = ui.transform;
            // firstBar is anchored at the bottom centre, at y 95, half its 190 height.
            ui.firstBar = Kit.Rect("firstBar", root, 0, 95, 768, 190);
            ui.firstBar.anchorMin = ui.firstBar.anchorMax = new Vector2(0.5f, 0);
            ui.firstBar.anchoredPosition = new Vector2(0, 95);
            PageView pages = ui.firstBar.gameObject.AddComponent<PageView>();
            // The content is eight pages wide, 768 * 8 = 6144, with its pivot on its left edge and
            // x at -384, half a page to the left. Page p's centre is at 384 + 768p inside it: 384
            // for Page1, 1152 for Page2, 5760 for Page8.
            ui.m_pageContent = Kit.Rect("m_pageContent", ui.firstBar, -384, 0, 768 * 8, 190);
            ui.m_pageContent.pivot = new Vector2(0, 0.5f);
            pages.content = ui.m_pageContent;
            for (int p = 0; p < 8; p++)
            {
                RectTransform page = Kit.Rect("Page" + (p + 1), ui.m_pageContent, 0, 0, 768, 190);
                page.anchorMin = page.anchorMax = new Vector2(0, 0.5f);
                page.anchoredPosition = new Vector2(384 + 768 * p, 0);
            }
            // Every page change reaches the UI controller's OnPageChange.
            Kit.Wire(pages.onPageChange, ui, "OnPageChange");

            // Map and OK both call the view's ChangeToMapScene, map with false and OK with true;
            // prev and next call the PageView directly.
            ui.mapBtn = Top(Touch("mapBtn", root, view, "ChangeToMapScene", false), 0, 60, 60);
            ui.prevBtn = Top(Touch("prevBtn", root, pages, "PrevPage"), 1, -180, -55);
            ui.nextBtn = Top(Touch("nextBtn", root, pages, "NextPage"), 1, -60, 60);
            ui.okBtn = Top(Touch("okBtn", root, view, "ChangeToMapScene", true), 1, -60, -55);
            // The OK button starts inactive.
            ui.okBtn.gameObject.SetActive(false);

            RectTransform right = Kit.Rect("rightBar", root, 384, 0, 0, 1024);
            ui.secondBar = Kit.Rect("secondBar", right, 10, 0, 150, 860);
            ui.m_SecondContent = Kit.Rect("m_SecondContent", ui.secondBar, 0, 0, 150, 860);
            return pages;
        }

        // A button with UITouchScale wired to target.method (with arg).
        internal static RectTransform Touch(string name, Transform parent, Object target, string method, object arg = null)
        {
            // Every Touch button is 100 by 90 at (0, 0), and callers then place it with Top.
            return Common.TouchButton(name, parent, 0, 0, 100, 90, target, method, arg).image.rectTransform;
        }

        // Anchored at the top left (side 0) or top right (side 1).
        internal static RectTransform Top(RectTransform rt, float side, float x, float y)
        {
            // The side only sets the x of both anchors, and y is always the top: mapBtn at side 0
            // sits at (60, 60), okBtn at side 1 sits at (-60, -55).
            rt.anchorMin = rt.anchorMax = new Vector2(side, 1);
            rt.anchoredPosition = new Vector2(x, y);
            return rt;
        }

        // Page1: the eyes (a button that brings the eyes bar); Page2..Page8: a brush (Replace, a tap brings its bar) and
        // its cleanser (Erase), the brush's end wired to its voice as the code names it.
        static void BuildPages(MakeupViewController view, MakeupUIController ui, PageView pages)
        {
            Transform content = ui.m_pageContent;
            RectTransform eyesBar = Bar("eyesIcons", ui.transform, "eyes_", view, "ChangeEyes", 6, 0);
            Button eyes = Kit.Button("eyesTool", content.Find("Page1"), 0, 0, 130, 130, view, "OnClickEyesTool");
            // The eyes button both calls OnClickEyesTool on the view and shows the eyes bar, whose
            // item 6 has a video lock.
            Kit.Wire(eyes.onClick, ui, "ShowSecondBar", eyesBar);

            // bars starts with the eyes bar and Pair appends each brush's bar, so barIcons ends in
            // page order: eyes, eyebrow, eyeliner, eyeshadow, eyelash, blush, matte lipstick,
            // pearly lipstick.
            List<RectTransform> bars = new List<RectTransform> { eyesBar };
            view.eyebrowTool = Pair(ui, content, 2, "eyebrow", "Eyebrow", view, "ChangeEyebrow", bars, out view.eyebrowCleanser);
            view.eyelinerTool = Pair(ui, content, 3, "eyeliner", "Eyeliner", view, "ChangeEyeliner", bars, out view.eyelinerCleanser);
            view.eyeshadowTool = Pair(ui, content, 4, "eyeshadow", "Eyeshadow", view, "ChangeEyeshadow", bars, out view.eyeshadowCleanser);
            view.eyelashTool = Pair(ui, content, 5, "eyelash", "Eyelash", view, "ChangeEyelash", bars, out view.eyelashCleanser);
            view.blushTool = Pair(ui, content, 6, "blush", "Blush", view, "ChangeBlush", bars, out view.blushCleanser);
            // Both lipsticks paint on the Lipstick part; their prefixes matte_lip_ and pearly_lip_
            // give the bars the names matte_lipIcons and pearly_lipIcons.
            view.singleLipstickTool = Pair(ui, content, 7, "singleLipstick", "Lipstick", view, "ChangeSingleLipstick", bars,
                out view.singleLipstickCleanser, "matte_lip_");
            view.multiLipstickTool = Pair(ui, content, 8, "multiLipstick", "Lipstick", view, "ChangeMutiLipstick", bars,
                out view.multiLipstickCleanser, "pearly_lip_");
            // Only the two lipstick brushes set _useLastTexture.
            view.singleLipstickTool._useLastTexture = view.multiLipstickTool._useLastTexture = true;
            ui.barIcons = bars.ToArray();

            Kit.Wire(view.eyelashTool.onToolEnd, view, "OnEyelashToollEnd");
            Kit.Wire(view.multiLipstickTool.onToolEnd, view, "OnMutiLipstickToollEnd");
            // Index + 1 is the voice: eyebrow 1, eyeliner 2, eyeshadow 3, blush 5 and matte
            // lipstick 6. The null at index 3 skips the eyelash, whose end goes to
            // OnEyelashToollEnd instead, and the pearly lipstick isn't in the array.
            ScribbleTool[] voiced = { view.eyebrowTool, view.eyelinerTool, view.eyeshadowTool, null, view.blushTool, view.singleLipstickTool };
            for (int i = 0; i < voiced.Length; i++)
                if (voiced[i] != null)
                    Kit.Wire(voiced[i].onToolEnd, ui, "PlayToolVoice", i + 1);
        }

        // The brush and cleanser of PageN and the brush's item bar (items prefix1..6; the matte lipstick's sixth is Iap).
        // Both paint on the part's painters (set here as the scene holds them; Init sets them again).
        static ScribbleTool Pair(MakeupUIController ui, Transform content, int page, string name, string part, MakeupViewController view,
            string method, List<RectTransform> bars, out ScribbleTool cleanser, string prefix = null)
        {
            Transform p = content.Find("Page" + page);
            Transform painters = view.makeup.Find(part);
            // The brush at x -150 replaces and the cleanser at 150 erases, both on the same Main
            // and Temp painters of the part.
            ScribbleTool brush = Tool(name + "Tool", p, -150, ScribbleTool.ScribbleType.Replace, painters);
            cleanser = Tool(name + "Cleanser", p, 150, ScribbleTool.ScribbleType.Erase, painters);
            // Without a prefix, the name plus _ is used: eyebrow gives eyebrow_ and the bar
            // eyebrowIcons.
            prefix = prefix ?? name + "_";
            // Only the matte lipstick bar passes 6 as iap; the other brushes pass 0, which matches
            // no item, so their bars have no locks.
            RectTransform bar = Bar(prefix.TrimEnd('_') + "Icons", ui.transform, prefix, view, method, 0, prefix == "matte_lip_" ? 6 : 0);
            // The brush's OnShowSidebarEvent, not a button click, shows its bar in the second bar.
            Kit.Wire(brush.OnShowSidebarEvent, ui, "ShowSecondBar", bar);
            bars.Add(bar);
            return brush;
        }

        static ScribbleTool Tool(string name, Transform page, float x, ScribbleTool.ScribbleType type, Transform painters)
        {
            Image img = Kit.Image(name, page, x, 0, 130, 130);
            img.gameObject.AddComponent<UGUIDrag>();
            ScribbleTool tool = img.gameObject.AddComponent<ScribbleTool>();
            tool._scribbleMode = ScribbleTool.ScribbleMode.DragTool;
            tool._scribbleType = type;
            tool._penScale = type == ScribbleTool.ScribbleType.Erase ? 2 : 1;   // the cleansers rub wider
            // The array holds Main then Temp, found by the names BuildFace gave them.
            tool._arrayPainter = new[] { painters.Find("MainPainter").GetComponent<RenderTexturePainter>(),
                painters.Find("TempPainter").GetComponent<RenderTexturePainter>() };
            return tool;
        }

        // A bar of item buttons prefix1..count (ToolIconButton + UITouchScale, each wired with itself) in a ScrollRect
        // with SidebarKit and up/down arrows, parked off screen; item `video` has a video lock, item `iap` a purchase lock.
        internal static RectTransform Bar(string name, Transform parent, string prefix, Object target, string method, int video, int iap)
        {
            // Parked at (2000, 2000) and inactive, the bar is 860 high and holds a 780-high
            // content that scrolls only vertically.
            RectTransform bar = Kit.Rect(name, parent, 2000, 2000, 150, 860);
            ScrollRect scroll = bar.gameObject.AddComponent<ScrollRect>();
            scroll.horizontal = false;
            scroll.content = Kit.Rect("content", bar, 0, 0, 150, 780);
            bar.gameObject.AddComponent<SidebarKit>();
            // The arrows sit at y 405 and -405, inside the bar's 430 half-height, and both scroll
            // this ScrollRect.
            Arrow("upBtn", bar, 405, scroll, ScrollButtonController.Direction.TopBtn);
            Arrow("downBtn", bar, -405, scroll, ScrollButtonController.Direction.DownBtn);
            for (int i = 1; i <= 6; i++)
            {
                // Items step 130 down from 325: i = 1..6 gives 325, 195, 65, -65, -195 and -325.
                ToolIconButton item = Common.Item(prefix + i, scroll.content, 325 - 130 * (i - 1), target, method);
                item.iapUnlockSprite = Kit.Blank(60, 60);
                item.iapUnlockSprite.name = "lock_iap";
                item.adUnlockSprite = Kit.Blank(60, 60);
                item.adUnlockSprite.name = "lock_video";
                // If video and iap name the same item, the video lock wins; only a locked item
                // gets an id, prefix + i, such as jacket_6.
                if (i == video || i == iap)
                {
                    item.id = prefix + i;
                    item.lockType = i == video ? ToolIconButton.LockType.Video : ToolIconButton.LockType.Iap;
                }
            }
            bar.gameObject.SetActive(false);
            return bar;
        }

        static void Arrow(string name, RectTransform bar, float y, ScrollRect scroll, ScrollButtonController.Direction dir)
        {
            ScrollButtonController arrow = Kit.Button(name, bar, 0, y, 80, 40, null, null).gameObject.AddComponent<ScrollButtonController>();
            arrow.scrollRect = scroll;
            arrow.direction = dir;
        }
    }
}
