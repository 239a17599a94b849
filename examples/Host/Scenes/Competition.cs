// Host: Level5, the roller-skating competition (CompetitionPageManager, behind its level lock), and its pop-ups
// StartCompetiotionPopUp and RankingPopUp.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Wires the competition scene and its two pop-ups into Engine by name: the scene gets Build,
    /// and each pop-up gets a factory that returns its GameObject.
    /// </summary>
    public static class Competition
    {
        public static void Register()
        {
            Engine.RegisterScene("Level5", Build);
            // The start pop-up needs no parts beyond the bare popup, so its factory returns that
            // GameObject directly; the ranking pop-up has its own builder.
            Engine.RegisterPrefab("StartCompetiotionPopUp", () => Skating.Popup<BasePopUp>("StartCompetiotionPopUp", true).gameObject);
            Engine.RegisterPrefab("RankingPopUp", BuildRanking);
        }

        /// <summary>
        /// Builds in a fixed order: camera and canvas, the page manager, the background, the button
        /// container and UI controller, then the view controller with its model and templates. The
        /// view and UI controllers are handed to the page manager last, so every field they hold is
        /// already filled in.
        /// </summary>
        static void Build()
        {
            Kit.MainCamera();
            Canvas canvas = Kit.Canvas();
            CompetitionPageManager page = new GameObject("CompetitionPageManager").AddComponent<CompetitionPageManager>();

            RawImage bg = Kit.Rect("bgImag", canvas.transform, 0, 0, 768, 1024).gameObject.AddComponent<RawImage>();
            RectTransform container = Kit.Rect("m_animationButtonsContainer", canvas.transform, 0, 100, 500, 500);
            RectTransform ui = Kit.Rect("uiController", canvas.transform, 0, 0, 768, 1024);
            CompetitionUIcontroller uiCtrl = ui.gameObject.AddComponent<CompetitionUIcontroller>();
            // The map button calls the UI controller's ChangeToMapScene; Skating.Top is given 0
            // for the button and 0.5 for the progress bar.
            uiCtrl.mapBtn = Common.TouchButton("mapBtn", ui, 60, 60, 90, 90, uiCtrl, "ChangeToMapScene").GetComponent<RectTransform>();
            uiCtrl.progressbar = Kit.Rect("progressbar", ui, 0, 60, 500, 40);
            Skating.Top(uiCtrl.mapBtn, 0);
            Skating.Top(uiCtrl.progressbar, 0.5f);
            Image bar = Kit.Image("progressBar", uiCtrl.progressbar, 0, 0, 480, 30);
            // A Filled image with fillAmount 0 starts the bar empty; the view controller receives
            // this same Image as progressBar below.
            bar.type = Image.Type.Filled;
            bar.fillAmount = 0;

            GameObject viewGo = Kit.Go("viewController", null);
            CompetitionViewController view = viewGo.AddComponent<CompetitionViewController>();
            view.m_gametime = 90;
            view.progressBar = bar;
            view.bgImag = bg;
            view.m_animationButtonsContainer = container;
            // The model is built with the view's transform and then placed at local (-6, -2.5, 0).
            view.modelController = ModelKit.Build(viewGo.transform);
            view.modelController.transform.localPosition = new Vector3(-6, -2.5f, 0);
            // Five placeholder sprites; i + 1 turns the indices 0..4 into the names ball1..ball5.
            view.animationBtnSprites = new Sprite[5];
            for (int i = 0; i < 5; i++)
            {
                view.animationBtnSprites[i] = Kit.Blank(60, 60);
                view.animationBtnSprites[i].name = "ball" + (i + 1);
            }

            // the cell templates, inactive
            Cell cell = MakeCell<Cell>("cellTemplate", canvas.transform);
            // A tap on the plain cell's Button calls OnClickButton on the cell itself.
            Kit.Wire(cell.gameObject.AddComponent<Button>().onClick, cell, "OnClickButton");
            view.cellTemplate = cell;
            // MakeCell already created anim.circle, so the circle's Animator can be added to it
            // here.
            AnimationCell anim = MakeCell<AnimationCell>("animationCellTemplate", canvas.transform);
            anim.lines = Kit.Rect("lines", anim.transform, 0, 0, 250, 250);
            // The circle's Animator is added disabled and is separate from the cell's own Animator
            // below.
            anim.circleAnimator = anim.circle.gameObject.AddComponent<Animator>();
            anim.circleAnimator.enabled = false;
            // the lines' events come from the cell's own Animator, which stays on when the cell fails,
            // so that an ignored or released cell still ends
            Animator lineAnim = anim.gameObject.AddComponent<Animator>();
            // The three events are at increasing times, 1.3, 2.2 and 4.2, so the open end comes
            // first, then the last click time, then the close end.
            lineAnim.AddEvent(1.3f, "OnLineOpenEnd");
            lineAnim.AddEvent(2.2f, "OnLineLastClickTime");
            lineAnim.AddEvent(4.2f, "OnLineCloseEnd");
            // PointerDown and PointerUp go to OnTouchDown and OnTouchUp, so the cell gets both the
            // press and the release.
            EventTrigger trigger = anim.gameObject.AddComponent<EventTrigger>();
            trigger.triggers.Add(Entry(EventTriggerType.PointerDown, anim, "OnTouchDown"));
            trigger.triggers.Add(Entry(EventTriggerType.PointerUp, anim, "OnTouchUp"));
            view.animationCellTemplate = anim;
            // The templates are switched off only after all their parts and wiring are in place,
            // and they stay inactive while the view controller holds them.
            cell.gameObject.SetActive(false);
            anim.gameObject.SetActive(false);

            page.viewController = view;
            page.uiController = uiCtrl;
        }

        /// <summary>
        /// Makes one EventTrigger entry for the given pointer event, with Kit.Wire pointing its
        /// callback at method on target.
        /// </summary>
        static EventTrigger.Entry Entry(EventTriggerType type, Object target, string method)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = type;
            Kit.Wire(entry.callback, target, method);
            return entry;
        }

        // a cell: its states, the closing circle, the ball that flies in, and its words
        static T MakeCell<T>(string name, Transform parent) where T : Cell
        {
            // The root is 120 by 120, and only normalState is left visible; lightState,
            // blinkState, the 200-wide circle, the half-scale ball and every word start hidden.
            Image root = Kit.Image(name, parent, 0, 0, 120, 120);
            T cell = root.gameObject.AddComponent<T>();
            cell.normalState = Kit.Image("normalState", root.transform, 0, 0, 120, 120).rectTransform;
            cell.lightState = Hidden(Kit.Image("lightState", root.transform, 0, 0, 120, 120).rectTransform);
            cell.blinkState = Hidden(Kit.Image("blinkState", root.transform, 0, 0, 120, 120).rectTransform);
            cell.circle = Hidden(Kit.Image("circle", root.transform, 0, 0, 200, 200).rectTransform);
            cell.ball = Kit.Image("ball", root.transform, 0, 0, 60, 60);
            cell.ball.transform.localScale = Vector3.one * 0.5f;
            Hidden(cell.ball.rectTransform);
            RectTransform text = Kit.Rect("text", root.transform, 0, 0, 120, 120);
            // The four words share the text container, and each starts both inactive and at zero
            // scale, so showing one takes SetActive(true) and a non-zero scale.
            foreach (string word in new[] { "miss", "perfect", "good", "cool" })
            {
                RectTransform w = Hidden(Kit.Image(word, text, 0, 0, 120, 50).rectTransform);
                w.localScale = Vector3.zero;
            }
            return cell;
        }

        /// <summary>
        /// Deactivates the object and returns the same RectTransform, so it can wrap a creation
        /// call inline.
        /// </summary>
        static RectTransform Hidden(RectTransform rt)
        {
            rt.gameObject.SetActive(false);
            return rt;
        }

        /// <summary>
        /// Builds the ranking pop-up: five rows with one score image each, the three score sprites,
        /// and five particle systems in a full-screen fire container.
        /// </summary>
        static GameObject BuildRanking()
        {
            RankingPopUp popup = Skating.Popup<RankingPopUp>("RankingPopUp", true);
            RectTransform[] lines = new RectTransform[5];
            for (int i = 0; i < 5; i++)
            {
                // Rows are 100 apart, counting down from y = 200: i = 0..4 gives 200, 100, 0, -100
                // and -200, and each score image sits 150 to the right within its row.
                lines[i] = Kit.Rect("line" + (i + 1), popup.container, 0, 200 - i * 100, 500, 90);
                Kit.Image("score", lines[i], 150, 0, 80, 80);
            }
            popup.line1 = lines[0];
            popup.line2 = lines[1];
            popup.line3 = lines[2];
            popup.line4 = lines[3];
            popup.line5 = lines[4];
            // The sprites run last, third, first, so index 0 is score_last and index 2 is
            // score_first.
            popup.scoreArray = new Sprite[3];
            string[] scores = { "score_last", "score_third", "score_first" };
            for (int i = 0; i < 3; i++)
            {
                popup.scoreArray[i] = Kit.Blank(80, 80);
                popup.scoreArray[i].name = scores[i];
            }
            popup.fireContainer = Kit.Rect("fireContainer", popup.transform, 0, 0, 768, 1024);
            for (int i = 0; i < 5; i++)
                Kit.Go("fire" + (i + 1), popup.fireContainer, -300 + i * 150, 300).AddComponent<Particle2DSystem>();
            return popup.gameObject;
        }
    }
}
