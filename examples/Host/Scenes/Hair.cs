// Host: Level2, the hair salon (HairPageManager: HairViewController over the hair, HairUIController with the six pages
// of tools in firstBar and the style/colour items in secondBar).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Hair
    {
        const float HairY = 1.2f;   // the hair's centre (world)
        /// <summary>
        /// HairSize is the one side length used for the hair's scale, the stain painter, the
        /// checker and each target box, so all of them cover the same square centred at (0, HairY).
        /// </summary>
        const float HairSize = 3.2f;

        public static void Register()
        {
            Engine.RegisterScene("Level2", Build);
        }

        static void Build()
        {
            Kit.MainCamera();
            Canvas canvas = Kit.Canvas();
            HairPageManager page = new GameObject("HairPageManager").AddComponent<HairPageManager>();
            // Only the stain texture is preloaded, as a Texture2D from StreamingAssets.
            page.preLoadTextures = new BasePageManager.Asset[] { Stain() };
            page.successSmallParticle = Kit.Go("successSmallParticle", page.transform).AddComponent<Particle2DSystem>();

            GameObject viewGo = Kit.Go("viewController", null);
            HairViewController view = viewGo.AddComponent<HairViewController>();
            RectTransform ui = Kit.Rect("uiController", canvas.transform, 0, 0, 768, 1024);
            HairUIController uiCtrl = ui.gameObject.AddComponent<HairUIController>();
            CommUIButtonController comm = ui.gameObject.AddComponent<CommUIButtonController>();
            page.viewController = view;
            page.uiController = uiCtrl;

            // The order matters. BuildPages uses the hair's collider, bubbleContainer, messyHairs
            // and the boxes from BuildWorld, and Page1..Page6 from BuildMenu. BuildItems then adds
            // Buttons to combHairStyleTool and hairColorBottle, which only BuildPages sets.
            BuildWorld(view);
            BuildMenu(uiCtrl, comm);
            BuildPages(view, uiCtrl);
            BuildItems(view, uiCtrl);
        }

        static BasePageManager.Asset Stain()
        {
            BasePageManager.Asset a = new BasePageManager.Asset();
            a.path = "HairPage/stain.png";
            a.folder = BasePageManager.AssetPath.StreamingAssets;
            a.type = BasePageManager.AssetType.Texture2D;
            return a;
        }

        // The head's world objects: hair, stain, foam, conditioner, messy hairs, styles, particles and target boxes.
        static void BuildWorld(HairViewController view)
        {
            Transform root = view.transform;
            // A 1 by 1 box under a scale of HairSize covers the same square as the painter;
            // BuildPages gives this collider to the foam tool as its area.
            view.hair = Kit.Sprite("hair", root, 0, HairY);
            view.hair.transform.localScale = Vector3.one * HairSize;
            Kit.Box(view.hair.gameObject, 1, 1);

            view.dirtyPainter = Kit.Go("dirtyPainter", root, 0, HairY).AddComponent<RenderTexturePainter>();
            view.dirtyPainter.size = new Vector2(HairSize, HairSize);
            view.dirtyPainter.isAutoInit = true;
            // BuildPages finds this checker by the name check for the shower's ScribbleCleanTool,
            // so the name must stay.
            PaintCompleteChecker check = Kit.Go("check", root, 0, HairY).AddComponent<PaintCompleteChecker>();
            check.size = new Vector2(HairSize, HairSize);

            view.bubbleContainer = Kit.Go("bubbleContainer", root, 0, HairY).transform;
            view.bubbleParticle = Kit.Go("bubbleParticle", root, 0, HairY).AddComponent<Particle2DSystem>();
            view.hairParticle = Kit.Go("hairParticle", root, 0, HairY).AddComponent<Particle2DSystem>();

            view.conditioner = Kit.Sprite("conditioner", root, 0, HairY);
            view.conditioner.transform.localScale = Vector3.one * HairSize;
            // The conditioner starts fully transparent and inactive, its liquid one unit above the
            // hair is at zero scale, and the bottle at (0.8, HairY + 2) is inactive.
            view.conditioner.color = new Color(1, 1, 1, 0);
            view.conditioner.gameObject.SetActive(false);
            view.conditionerLiquid = Kit.Sprite("conditionerLiquid", root, 0, HairY + 1);
            view.conditionerLiquid.transform.localScale = Vector3.zero;
            view.conditionerBottle = Kit.Sprite("conditionerBottle", root, 0.8f, HairY + 2).transform;
            view.conditionerBottle.gameObject.SetActive(false);

            // each hover tool has its own box: the code switches off the box a tool has finished with
            Target("coditionerBox", root);
            Target("rinseBox", root);
            Target("drierBox", root);

            // Eight messy hairs sit in two rows of four. i % 4 gives x -1.05, -0.35, 0.35 and
            // 1.05, and i < 4 puts the first row at HairY + 0.8 = 2.0 and the second at 0.4. Each
            // starts at zero scale with a 0.6 box that the comb hovers over.
            view.messyHairs = new Transform[8];
            for (int i = 0; i < 8; i++)
            {
                SpriteRenderer messy = Kit.Sprite("messyHair" + (i + 1), root, -1.05f + 0.7f * (i % 4), HairY + (i < 4 ? 0.8f : -0.8f));
                Kit.Box(messy.gameObject, 0.6f, 0.6f);
                messy.transform.localScale = Vector3.zero;
                view.messyHairs[i] = messy.transform;
            }

            view.defaultStyle = Kit.Sprite("defaultStyle", root, 0, HairY).transform;
            view.hairStyleContainer = Kit.Go("hairStyleContainer", root, 0, HairY).transform;
            // Styles 3 and 5 get two child sprites, h and q, while the others get one blank sprite
            // on the style object itself; every style gets three points under pos and starts
            // inactive.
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
                Transform pos = Kit.Go("pos", style.transform).transform;
                // pos1 and pos2 move with n: for n = 1 they are at x -0.8 and 0.8, for n = 6 at
                // 0.2 and -0.2; pos3 is (0, -1.2) for every style.
                Kit.Go("pos1", pos, -1f + 0.2f * n, 1.2f);
                Kit.Go("pos2", pos, 1f - 0.2f * n, 0.2f);
                Kit.Go("pos3", pos, 0, -1.2f);
                style.SetActive(false);
            }
        }

        /// <summary>
        /// Each box is a HairSize square at the hair's centre, so the three hover tools react over
        /// the same area; BuildPages looks them up by these names.
        /// </summary>
        static BoxCollider2D Target(string name, Transform parent)
        {
            return Kit.Box(Kit.Go(name, parent, 0, HairY), HairSize, HairSize);
        }

        // Map, next and OK buttons, the tool bar (pages filled later), the second bar and the hand tip.
        static void BuildMenu(HairUIController ui, CommUIButtonController comm)
        {
            Transform root = ui.transform;
            Button map = Kit.Button("mapBtn", root, 60, 60, 90, 90, comm, "OnClickMapButton");
            // The map button is re-anchored to the top left corner and set at (60, 60) from it.
            map.image.rectTransform.anchorMin = map.image.rectTransform.anchorMax = new Vector2(0, 1);
            map.image.rectTransform.anchoredPosition = new Vector2(60, 60);
            ui.mapBtn = map.image.rectTransform;
            // Next and OK share the spot (300, -260) and both start inactive; next calls the UI
            // controller's ChangeNextPage, while OK calls the shared button controller.
            ui.nextBtn = Kit.Button("nextBtn", root, 300, -260, 120, 90, ui, "ChangeNextPage").image.rectTransform;
            ui.nextBtn.gameObject.SetActive(false);
            ui.okBtn = Kit.Button("okBtn", root, 300, -260, 120, 90, comm, "OnClickOKButton").image.rectTransform;
            ui.okBtn.gameObject.SetActive(false);

            ui.firstBar = Kit.Rect("firstBar", root, 0, 95, 768, 190);
            ui.firstBar.anchorMin = ui.firstBar.anchorMax = new Vector2(0.5f, 0);
            ui.firstBar.anchoredPosition = new Vector2(0, 95);
            // Page1..Page6 overlap at the same place in the bar, and only Page1 starts active.
            for (int p = 1; p <= 6; p++)
                Kit.Rect("Page" + p, ui.firstBar, 0, 0, 768, 190).gameObject.SetActive(p == 1);

            // The right bar is a zero-width rect at x 384, and the second bar and its content hang
            // from it at offset 10.
            RectTransform right = Kit.Rect("rightBar", root, 384, 0, 0, 1024);
            ui.secondBar = Kit.Rect("secondBar", right, 10, 0, 150, 800);
            ui.m_SecondContent = Kit.Rect("m_SecondContent", ui.secondBar, 0, 0, 150, 800);

            Image hand = Kit.Image("handTip", root, 0, 0, 80, 80);
            hand.gameObject.SetActive(false);
            ui.handTip = hand.rectTransform;
        }

        // The tools of Page1..Page6: each drag tool's start also says its voice (hair/N) once.
        static void BuildPages(HairViewController view, HairUIController ui)
        {
            // The pages are found by the names BuildMenu gave them, so a renamed page makes Find
            // return null here.
            Transform p1 = ui.firstBar.Find("Page1"), p2 = ui.firstBar.Find("Page2"), p3 = ui.firstBar.Find("Page3");
            Transform p4 = ui.firstBar.Find("Page4"), p5 = ui.firstBar.Find("Page5"), p6 = ui.firstBar.Find("Page6");
            Transform world = view.transform;

            // Page1, shampoo: bottle, bubble hand (foam), shower (foam and stain cleaner)
            Button bottle = Kit.Button("bubbleBottleTool", p1, -300, 0, 130, 130, null, null);
            view.bubbleBottleTool = bottle.image.rectTransform;
            Kit.Wire(bottle.onClick, view, "OpenBubbleBottle", view.bubbleBottleTool);
            view.bubbleHandTool = Tool("bubbleHandTool", p1, 200);
            // The foam goes into the same bubbleContainer that the shower's FoamCleanTool is
            // given, and the hair's collider is the foam tool's area.
            FoamTool foam = view.bubbleHandTool.gameObject.AddComponent<FoamTool>();
            foam.foamContainer = view.bubbleContainer;
            foam.area = view.hair.GetComponent<Collider2D>();
            Voice(foam, ui, 1);
            Kit.Wire(foam.onToolStart, view, "OnStartBubbleHand");
            Kit.Wire(foam.onToolEnd, view, "OnEndBubbleHand");
            Kit.Wire(foam.onComplete, view, "AddFoamOver");

            view.showerTool = Tool("showerTool", p1, 300);
            FoamCleanTool foamClean = view.showerTool.gameObject.AddComponent<FoamCleanTool>();
            foamClean.foamContainer = view.bubbleContainer;
            Kit.Wire(foamClean.onComplete, view, "FoamCleanOver");
            // The shower object carries two tools, FoamCleanTool for the bubbles and
            // ScribbleCleanTool for the stain painter. Each ends in its own view call, and
            // DirtyCleanOver receives the cleaner itself.
            ScribbleCleanTool clean = view.showerTool.gameObject.AddComponent<ScribbleCleanTool>();
            clean.painterCanvas = new RenderTexturePainter[] { view.dirtyPainter };
            clean.check = world.Find("check").GetComponent<PaintCompleteChecker>();
            Kit.Wire(clean.OnCheckComplete, view, "DirtyCleanOver", clean);
            Voice(clean, ui, 2);

            // Page2, conditioner: bottle, hand (spreads), shower (rinses)
            view.coditionerTool = Kit.Button("coditionerTool", p2, -300, 0, 130, 130, view, "OpenCoditionerBottle").image.rectTransform;
            view.coditionerHandTool = Tool("coditionerHandTool", p2, 200);
            // The conditioner hand and its shower hover over separate boxes, and the shower reuses
            // voice 2, the same as the Page1 shower.
            Hover(view.coditionerHandTool, view, "OnHoverhairCoditioner", ui, 3, world.Find("coditionerBox"));
            view.coditionerShower = Tool("coditionerShower", p2, 330);
            Hover(view.coditionerShower, view, "OnHoverCoditionerShower", ui, 2, world.Find("rinseBox"));

            // Page3, drier and comb (the comb's boxes: the 8 messy hairs)
            Hover(Tool("drierTool", p3, -150), view, "OnHoverHairWaterDrier", ui, 4, world.Find("drierBox"));
            view.combTool = Tool("combTool", p3, 150);
            // Passing the array fills cols with all eight messy-hair colliders.
            Hover(view.combTool, view, "OnHoverMessyHair", ui, 5, view.messyHairs);

            // Page4, the style comb (a tap opens the styles; the code moves it along the style's points)
            RectTransform styleComb = Tool("combHairStyleTool", p4, 0);
            // With no boxes, Hover leaves cols empty and wires no hover call, so the style comb
            // gets only its voice here and its Button in BuildItems.
            view.combHairStyleTool = Hover(styleComb, view, null, ui, 7);

            // Page5, the colour bottle (a tap opens the colours) and brush
            view.hairColorBottle = Kit.Button("hairColorBottle", p5, -250, 0, 130, 130, null, null).image.rectTransform;
            view.hairColorTool = Hover(Tool("hairColorTool", p5, 0), view, null, ui, 9);

            // Page6, three perfumes; the third is locked (rewarded video)
            for (int n = 1; n <= 3; n++)
            {
                CollisionTriggerTool perfume = Hover(Tool("perfume" + n, p6, -250 + 250 * (n - 1)), view, null, ui, 11);
                Kit.Wire(perfume.onToolStart, view, "OnPerfumeStart", n);
                Kit.Wire(perfume.onToolEnd, view, "OnPerfumeOver");
                // Only the third perfume gets an id, the video lock and the full-level shop type.
                if (n == 3)
                {
                    perfume.id = "hair_perfume_3";
                    perfume.lockType = BaseTool.LockType.Video;
                    perfume.iapShopType = IapPopUp.IapShopType.Full_Level;
                }
            }
        }

        // A UI drag tool at home in its page: Image + UGUIDrag (the BaseTool is added by the caller).
        static RectTransform Tool(string name, Transform page, float x)
        {
            Image img = Kit.Image(name, page, x, 0, 130, 130);
            img.gameObject.AddComponent<UGUIDrag>();
            return img.rectTransform;
        }

        /// <summary>
        /// Each call adds one more listener to onToolStart, so a tool wired twice would play its
        /// voice twice.
        /// </summary>
        static void Voice(BaseTool tool, HairUIController ui, int voice)
        {
            Kit.Wire(tool.onToolStart, ui, "PlayToolVoice", voice);
        }

        // A CollisionTriggerTool over the given boxes, its hover wired to the view.
        static CollisionTriggerTool Hover(RectTransform rt, HairViewController view, string hover, HairUIController ui, int voice,
            params Transform[] boxes)
        {
            // cols gets one entry per box, each box's Collider2D; onHover is wired only when there
            // is at least one box, which is also the only case where callers pass a hover name.
            CollisionTriggerTool tool = rt.gameObject.AddComponent<CollisionTriggerTool>();
            tool.cols = new Collider2D[boxes.Length];
            for (int i = 0; i < boxes.Length; i++)
                tool.cols[i] = boxes[i].GetComponent<Collider2D>();
            if (boxes.Length > 0)
                Kit.Wire(tool.onHover, view, hover);
            Voice(tool, ui, voice);
            return tool;
        }

        // hair_1..hair_6 and color_1..color_6, each wired with itself; a tap on the style comb or the colour bottle
        // brings its bar into the second bar.
        static void BuildItems(HairViewController view, HairUIController ui)
        {
            // barIcons holds the styles bar first and the colours bar second.
            RectTransform styles = Items("hairStyleIcons", "hair_", ui, view, "OnSelectHairStyle");
            RectTransform colors = Items("hairColorIcons", "color_", ui, view, "OnSelectHairColor");
            ui.barIcons = new RectTransform[] { styles, colors };
            // The style comb gets its Button here, so a tap shows the styles bar while the drag
            // stays with its UGUIDrag.
            Button styleBtn = view.combHairStyleTool.gameObject.AddComponent<Button>();
            Kit.Wire(styleBtn.onClick, ui, "ShowSecondBar", styles);
            Kit.Wire(view.hairColorBottle.GetComponent<Button>().onClick, ui, "ShowSecondBar", colors);
        }

        static RectTransform Items(string name, string prefix, HairUIController ui, HairViewController view, string method)
        {
            // Each bar starts at (2000, 2000) and inactive; its items are 130 apart from y 325,
            // giving 325, 195, 65, -65, -195 and -325.
            RectTransform bar = Kit.Rect(name, ui.transform, 2000, 2000, 150, 780);
            for (int i = 1; i <= 6; i++)
                Common.Item(prefix + i, bar, 325 - 130 * (i - 1), view, method);
            bar.gameObject.SetActive(false);
            return bar;
        }
    }
}
