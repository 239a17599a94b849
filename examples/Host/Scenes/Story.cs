// Host: the story scene (three narrated pages, skip; the talk box and progress bar that no page calls) and the
// StoryBoardPopup, PresentPopup and CheckListPopup prefabs.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the story scene and three pop-ups that Engine creates by name.
    /// </summary>
    public static class Story
    {
        public static void Register()
        {
            Engine.RegisterScene("StoryPage", StoryPage);
            Engine.RegisterPrefab("StoryBoardPopup", StoryBoardPopup);
            Engine.RegisterPrefab("PresentPopup", PresentPopup);
            Engine.RegisterPrefab("CheckListPopup", CheckListPopup);
        }

        // Scene ---------------------------------------------------------------------------------------------------

        static void StoryPage()
        {
            Kit.MainCamera();
            Transform canvas = Kit.Canvas().transform;
            StoryPageManager page = Kit.Go("StoryPageManager", null).AddComponent<StoryPageManager>();
            // Three backgrounds (bg1..bg3) and three texts (text1..text3, at y -350, 700x200) are
            // made; every one starts inactive.
            page.bgArray = new GameObject[3];
            page.textArray = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                page.bgArray[i] = Kit.Image("bg" + (i + 1), canvas, 0, 0, 768, 1024).gameObject;
                page.bgArray[i].SetActive(false);
            }
            // The texts are created after the backgrounds, so they come later among the canvas
            // children and are drawn over them.
            for (int i = 0; i < 3; i++)
            {
                page.textArray[i] = Kit.Image("text" + (i + 1), canvas, 0, -350, 700, 200).gameObject;
                page.textArray[i].SetActive(false);
            }
            // The talk UI and progress bar come before the skip button and black layer, so those
            // two are drawn over them.
            TalkUI(canvas);
            Progress(canvas);

            // The page keeps the button's Image, not the Button; a click calls the page's OnSkip,
            // and the button starts hidden.
            page.btnSkip = Kit.Button("btnSkip", canvas, 300, -440, 140, 100, page, "OnSkip").GetComponent<Image>();
            page.btnSkip.gameObject.SetActive(false);
            page.blackLayer = Kit.Image("blackLayer", canvas, 0, 0, 768, 1024);
            // Unlike Level1's layer, this one is opaque and active, so the screen starts covered.
            page.blackLayer.color = Color.black;
            page.skipParticle = Kit.Go("skipParticle", canvas).AddComponent<Particle2DSystem>();
        }

        // SimpleTalkUIController: two speech bubbles with their texts, and the next button (its Awake hides them).
        static void TalkUI(Transform canvas)
        {
            RectTransform root = Kit.Rect("SimpleTalkUIController", canvas, 0, 0, 768, 1024);
            SimpleTalkUIController talk = root.gameObject.AddComponent<SimpleTalkUIController>();
            // The bubbles sit at (-150, 300) and (150, 300), 400x200 each.
            talk.leftBg = Kit.Image("leftBg", root, -150, 300, 400, 200).rectTransform;
            talk.rightBg = Kit.Image("rightBg", root, 150, 300, 400, 200).rectTransform;
            // Kit.Text takes no position, so each text is moved afterwards onto its bubble's
            // centre.
            talk.leftTxt = Kit.Text("leftTxt", root);
            talk.leftTxt.rectTransform.anchoredPosition = new Vector2(-150, 300);
            talk.rightTxt = Kit.Text("rightTxt", root);
            talk.rightTxt.rectTransform.anchoredPosition = new Vector2(150, 300);
            // A click calls the talk controller's OnClickNext.
            talk.btnNext = (RectTransform)Kit.Button("btnNext", root, 250, -250, 120, 120, talk, "OnClickNext").transform;
        }

        // ProgressBar: the fill (probar, 0..280 wide), its moving end (bar) and a light sweeping across.
        static void Progress(Transform canvas)
        {
            // A 600x60 bar at y 430.
            RectTransform root = Kit.Rect("ProgressBar", canvas, 0, 430, 600, 60);
            ProgressBar bar = root.gameObject.AddComponent<ProgressBar>();
            // The fill starts 0 wide and 40 high; lights starts at x 270 and the end piece is
            // 40x60.
            bar.probar = Kit.Image("probar", root, 0, 0, 0, 40).rectTransform;
            bar.lights = Kit.Image("lights", root, 270, 0, 40, 40).rectTransform;
            bar.bar = Kit.Image("bar", root, 0, 0, 40, 60).rectTransform;
        }

        // Prefabs -------------------------------------------------------------------------------------------------

        // A pop-up root with its dark mask and a centred container.
        static RectTransform PopRoot(string name, out Image mask, out RectTransform container)
        {
            // A parentless root with a half-transparent black mask and a 600x800 container.
            // Callers set mask and container on their own component, since PopRoot doesn't know
            // its type.
            RectTransform root = Kit.Rect(name, null, 0, 0, 768, 1024);
            mask = Kit.Image("mask", root, 0, 0, 768, 1024);
            mask.color = new Color(0, 0, 0, 0.5f);
            container = Kit.Rect("container", root, 0, 0, 600, 800);
            return root;
        }

        static RawImage Raw(string name, Transform parent, float x, float y, float w, float h)
        {
            return Kit.Rect(name, parent, x, y, w, h).gameObject.AddComponent<RawImage>();
        }

        // Story board: its picture and card (loaded by its Start), the clip and the close button.
        static GameObject StoryBoardPopup()
        {
            RectTransform root = PopRoot("StoryBoardPopup", out Image mask, out RectTransform container);
            StoryBoardPopup p = root.gameObject.AddComponent<StoryBoardPopup>();
            p.mask = mask;
            p.container = container;
            // The picture fills the container; cardInfo is 400x300 at y -430.
            p.bg = Raw("bg", container, 0, 0, 600, 800);
            p.cardInfo = Raw("cardInfo", container, 0, -430, 400, 300);
            p.clip = Kit.Image("clip", container, 0, -257, 80, 80).rectTransform;
            // The close button calls the pop-up's Close.
            p.closeBtn = (RectTransform)Kit.Button("closeBtn", container, 250, -208, 100, 100, p, "Close").transform;
            return root.gameObject;
        }

        // Present: three boxes that open on a tap once the Animator's clip has ended, a reward and its particle.
        static GameObject PresentPopup()
        {
            RectTransform root = PopRoot("PresentPopup", out Image mask, out RectTransform container);
            PresentPopupController p = root.gameObject.AddComponent<PresentPopupController>();
            p.mask = mask;
            p.container = container;
            p.bg = Kit.Image("bg", container, 0, 0, 600, 800);
            p.title = Kit.Image("title", container, 0, 300, 400, 120);
            Image[] boxes = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                // With x = -200 + 200*i the boxes sit at -200, 0 and 200 on y -100. Each starts
                // non-interactable, and its click calls OnClickBox with that box's own Image.
                boxes[i] = Kit.Image("box" + (i + 1), container, -200 + 200 * i, -100, 160, 160);
                Button b = boxes[i].gameObject.AddComponent<Button>();
                b.targetGraphic = boxes[i];
                b.interactable = false;
                Kit.Wire(b.onClick, p, "OnClickBox", boxes[i]);
            }
            p.box1 = boxes[0];
            p.box2 = boxes[1];
            p.box3 = boxes[2];
            p.reward = Kit.Image("reward", container, 0, 0, 200, 200);
            // White with alpha 0, so the reward starts invisible.
            p.reward.color = new Color(1, 1, 1, 0);
            // A ParticleSystem here, not the Particle2DSystem the other pop-ups use.
            p.paticle = Kit.Go("paticle", container).AddComponent<ParticleSystem>();

            // Seven paths of the form "comm/box/<name>.png", such as "comm/box/box2_1.png", each
            // preloaded as a Sprite.
            string[] pictures = { "bg", "box1_1", "box1_2", "box2_1", "box2_2", "box3_1", "box3_2" };
            p.preLoadTextures = new BasePageManager.Asset[pictures.Length];
            for (int i = 0; i < pictures.Length; i++)
            {
                p.preLoadTextures[i] = new BasePageManager.Asset();
                p.preLoadTextures[i].path = "comm/box/" + pictures[i] + ".png";
                p.preLoadTextures[i].type = BasePageManager.AssetType.Sprite;
            }

            // One event at 1.5 calls OnAnimComplete; the Animator starts disabled.
            Animator anim = root.gameObject.AddComponent<Animator>();
            anim.AddEvent(1.5f, "OnAnimComplete");
            anim.enabled = false;
            return root.gameObject;
        }

        // Check list: the eight step marks (its Start shows those done) and the particle of the newest.
        static GameObject CheckListPopup()
        {
            RectTransform root = PopRoot("CheckListPopup", out Image mask, out RectTransform container);
            CheckListPopup p = root.gameObject.AddComponent<CheckListPopup>();
            p.mask = mask;
            p.container = container;
            p.bg = Kit.Image("bg", container, 0, 0, 600, 800);
            // Eight marks in a column at x 200, at y = 320 - 90*i: 320, 230, down to -310.
            p.steps = new Image[8];
            for (int i = 0; i < 8; i++)
                p.steps[i] = Kit.Image("step" + (i + 1), container, 200, 320 - 90 * i, 60, 60);
            p.particle = Kit.Go("particle", container).AddComponent<Particle2DSystem>();
            return root.gameObject;
        }
    }
}
