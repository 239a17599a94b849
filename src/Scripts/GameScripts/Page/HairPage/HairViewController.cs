/*
 * Runs the hair page as a chain of stages: foam and shower cleaning, conditioner applied and
 * rinsed, drying and combing out stray strands, then picking a style, a dye color and a perfume.
 * Tools report progress through hover and completion callbacks, and counters and bool flags on
 * this controller gate each stage. SetToolEnable unlocks the next tool once a stage ends. Most
 * stages wait for the dragged tool's OnTweenOverAction, fired when its return tween ends, before
 * showing the next button. Sprites are swapped by path through LoadSpriteAndReplace coroutines,
 * and the chosen style and color are written into ModelController.recordId.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HairViewController : BaseView
{
    #region 洗发水
    [Header("洗发水")]
    public SpriteRenderer hair;

    public RenderTexturePainter dirtyPainter;

    public RectTransform bubbleHandTool;
    public RectTransform showerTool;
    public RectTransform bubbleBottleTool;

    public Particle2DSystem bubbleParticle;

    /// <summary>
    /// Set by AddFoamOver; FoamCleanOver and OnBubbleHandBack both require it.
    /// </summary>
    private bool m_isAddFoamOver;
    private bool m_isFoamCleanOver;
    /// <summary>
    /// OnShowerBack shows the next button only once this container has no bubble children left.
    /// </summary>
    public Transform bubbleContainer;

    private bool m_isDirtyCleanOver;
    #endregion

    #region 护发素
    [Header("护发素")]
    public SpriteRenderer conditioner;
    public SpriteRenderer conditionerLiquid;
    public Transform conditionerBottle;
    public RectTransform coditionerHandTool;

    public RectTransform coditionerTool;
    public RectTransform coditionerShower;

    private bool m_coditionerOver;
    /// <summary>
    /// Shared by both conditioner stages: it counts up past 200 while the conditioner is applied,
    /// then counts down below zero while it is rinsed. Conditioner alpha is count / 200.
    /// </summary>
    private int m_coditionrHoverCount;

    private bool m_clearCoditionerOver;
    #endregion

    #region 吹风机
    [Header("吹风机")]
    private int m_drierHoverCount;
    private bool m_drierOver;
    public Transform[] messyHairs;

    public RectTransform combTool;

    /// <summary>
    /// Strands combed away so far; the comb stage ends when this reaches exactly 8.
    /// </summary>
    private int m_cleanMessyHairCount;
    private bool m_messyHairOver;
    #endregion

    #region 发型梳子
    [Header("发型梳子")]
    public Transform defaultStyle;
    public Transform hairStyleContainer;
    /// <summary>
    /// Child of hairStyleContainer for the selected style; style N is child N - 1.
    /// </summary>
    private Transform hairStyle;
    /// <summary>
    /// The "pos" child of the current style; its children are the waypoints the comb and dye tools
    /// follow.
    /// </summary>
    private Transform posContainer;
    /// <summary>
    /// Style shown last, hidden when a different one is shown.
    /// </summary>
    private Transform preHairStyle;

    /// <summary>
    /// 1-based style index parsed from the selected button's name; it builds the dye sprite paths.
    /// </summary>
    private int newHairStyle = 1;

    private bool m_bDesignHairOver;
    public CollisionTriggerTool combHairStyleTool;

    public Particle2DSystem hairParticle;
    #endregion

    #region 染发
    [Header("染发")]
    public RectTransform hairColorBottle;
    public CollisionTriggerTool hairColorTool;

    private int hairColorIdx = 1;
    /// <summary>
    /// Color most recently applied; ChangeHairColor does nothing when asked for this same index
    /// again.
    /// </summary>
    private int preHairColor = 1;
    private bool m_bColorOver;
    private bool m_bPerfumeOver;
    #endregion
    public void Init()
    {

        // Reads the stain texture from the preloaded texture dictionary, so that key must already
        // be loaded when Init runs.
        dirtyPainter.sourceTexture = BasePageManager.loadedTexture2D["HairPage/stain.png"];

        // The dye tools stay greyed out until OnHairToolOver unlocks them after the first style is
        // applied.
        SetToolEnable(hairColorTool.transform as RectTransform, false);
        SetToolEnable(hairColorBottle, false);

        // These are unlocked later, in stage order, by AddFoamOver, OnCoditionerHandBack and
        // OnHoverHairWaterDrier.
        SetToolEnable(showerTool, false);
        SetToolEnable(coditionerShower, false);
        SetToolEnable(combTool, false);

    }

    /// <summary>
    /// Plays the check mark, sound and particle only while the tool's "OK" child is still shrunk (x
    /// scale below 0.5). Once it has grown to 1, later calls do nothing. A tool with no "OK" child
    /// is ignored.
    /// </summary>
    void SetToolUseComplete(RectTransform tool)
    {
        RectTransform ok = tool.Find("OK") as RectTransform;
        if (ok)
        {
            if (ok.localScale.x < 0.5f)
            {
                ok.DOScale(1f, 0.2f);
                AudioManager.Instance.PlaySoundEffect("Effect/checkmark");
                GamePageManager.gamePageInstance.PlaySuccessSmallParticle(tool.position);
            }
        }

    }
    /// <summary>
    /// Switches whether the tool's root Image takes raycasts, and tints every child Image, inactive
    /// ones included, white when enabled or grey when disabled.
    /// </summary>
    void SetToolEnable(RectTransform tool, bool enable)
    {
        tool.GetComponent<Image>().raycastTarget = enable;
        Image[] imgs = tool.GetComponentsInChildren<Image>(true);
        Color color = enable ? Color.white : Color.grey;
        foreach (Image img in imgs)
        {
            if (img)
            {
                // Images with zero alpha are left alone, so hidden graphics do not become visible
                // when tinted.
                if (img.color.a != 0)
                {
                    img.color = color;
                }
            }
        }
    }

    public void OpenBubbleBottle(RectTransform tool)
    {
        SetToolEnable(tool, false);

        // Stops earlier tweens on the hand so the slide and the pulse do not stack when this runs
        // again.
        bubbleHandTool.DOKill();

        // After 0.5 s the hand slides to local x -200. From 1 s it pulses between scale 1 and 1.1
        // forever (-1 loops, yoyo).
        bubbleHandTool.DOLocalMoveX(-200, 0.5f).SetDelay(0.5f);
        bubbleHandTool.DOScale(1.1f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetDelay(1f);

    }

    public void AddFoamOver(FoamTool tool)
    {
        print("AddFoamOver");

        SetToolEnable(showerTool, true);

        if (tool.draggingTip)
        {
            tool.draggingTip.gameObject.SetActive(false);
        }

        m_isAddFoamOver = true;

        // Removing before adding keeps one subscription even if this is called more than once.
        tool.drager.OnTweenOverAction -= OnBubbleHandBack;
        tool.drager.OnTweenOverAction += OnBubbleHandBack;
    }
    public void OnStartBubbleHand()
    {
        bubbleParticle.Play();
    }
    public void OnEndBubbleHand()
    {
        bubbleParticle.Stop();
    }
    public void FoamCleanOver(FoamCleanTool tool)
    {
        print("FoamCleanOver");

        m_isFoamCleanOver = true;

        // The shower's return hook is added here only when foam was added and the dirt is also
        // cleaned. Otherwise the next button depends on the hook that DirtyCleanOver adds.
        if (m_isFoamCleanOver && m_isDirtyCleanOver && m_isAddFoamOver)
        {
            tool.drager.OnTweenOverAction -= OnShowerBack;
            tool.drager.OnTweenOverAction += OnShowerBack;

            if (tool.draggingTip)
            {
                tool.draggingTip.gameObject.SetActive(false);
            }
        }
    }

    void OnBubbleHandBack(UGUIDrag drag)
    {
        // Unsubscribes first, so each subscription runs once. The hand then slides to +200, the
        // mirror of the -200 entry.
        drag.OnTweenOverAction -= OnBubbleHandBack;

        if (m_isAddFoamOver)
        {
            drag.transform.DOLocalMoveX(200, 0.5f);
        }
    }

    /// <summary>
    /// This stays subscribed, so the check repeats each time the tool returns. The button appears
    /// only when the dirt is cleaned and every bubble is gone.
    /// </summary>
    void OnShowerBack(UGUIDrag drag)
    {
        if (m_isDirtyCleanOver && bubbleContainer.childCount == 0)
        {
            HairPageManager.Instance.uiController.ShowNextBtn();
        }
    }

    /// <summary>
    /// Marks the stain as cleaned and hooks OnShowerBack on the scribble tool's return tween.
    /// </summary>
    public void DirtyCleanOver(ScribbleCleanTool tool)
    {
        print("DirtyCleanOver");

        m_isDirtyCleanOver = true;

        if (m_isDirtyCleanOver)
        {
            tool.drager.OnTweenOverAction -= OnShowerBack;
            tool.drager.OnTweenOverAction += OnShowerBack;

            if (tool.draggingTip)
            {
                tool.draggingTip.gameObject.SetActive(false);
            }
        }
    }


    public void OpenCoditionerBottle()
    {
        SetToolEnable(coditionerTool, false);

        AudioManager.Instance.PlaySoundEffect("Effect/shampooPour");

        // Shows the conditioner layer and the bottle. The liquid grows to scale 1 in 0.5 s, and
        // then the bottle is hidden.
        conditioner.gameObject.SetActive(true);

        conditionerBottle.gameObject.SetActive(true);
        conditionerLiquid.transform.DOScale(1f, 0.5f).OnComplete(delegate ()
        {
            conditionerBottle.gameObject.SetActive(false);
        });

        // Uses the same slide and endless pulse as the bubble hand.
        coditionerHandTool.DOLocalMoveX(-200, 0.5f).SetDelay(0.5f);
        coditionerHandTool.DOScale(1.1f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetDelay(1f);
    }

    /// <summary>
    /// Each hover call adds one to the shared counter. Up to 200, the conditioner fades in as the
    /// liquid fades out; for example, a count of 50 gives conditioner alpha 0.25 and liquid alpha
    /// 0.75.
    /// </summary>
    public void OnHoverhairCoditioner(CollisionTriggerTool tool)
    {
        m_coditionrHoverCount++;
        if (m_coditionrHoverCount > 200)
        {
            // On the 201st call the conditioner is made fully opaque. The tool's collider and
            // dragging are turned off and it is sent back, so no further counts arrive from it.
            m_coditionerOver = true;
            conditioner.color = new Color(1, 1, 1, 1f);

            tool.currentCollider.enabled = false;
            tool.SetDragEnable(false);
            tool.drager.BackPosition();
            tool.StopSounds();

            tool.drager.OnTweenOverAction -= OnCoditionerHandBack;
            tool.drager.OnTweenOverAction += OnCoditionerHandBack;

            if (tool.draggingTip)
            {
                tool.draggingTip.gameObject.SetActive(false);
            }
        }
        else
        {
            conditioner.color = new Color(1, 1, 1, m_coditionrHoverCount / 200f);
            conditionerLiquid.color = new Color(1, 1, 1, 1 - m_coditionrHoverCount / 200f);
        }
    }

    /// <summary>
    /// Runs once when the conditioner hand has returned: slides it off to +200 and unlocks the
    /// rinsing shower.
    /// </summary>
    void OnCoditionerHandBack(UGUIDrag drag)
    {
        drag.OnTweenOverAction -= OnCoditionerHandBack;
        drag.transform.DOLocalMoveX(200, 0.5f);

        SetToolEnable(coditionerShower, true);
    }

    public void OnHoverCoditionerShower(CollisionTriggerTool tool)
    {
        // Rinsing is ignored until the conditioner has been fully applied.
        if (!m_coditionerOver)
        {
            return;
        }
        // Counts down from where the application stage stopped (about 201), so the conditioner
        // fades from opaque toward zero as the shower hovers.
        m_coditionrHoverCount--;
        if (m_coditionrHoverCount < 0)
        {
            conditioner.color = new Color(1, 1, 1, 0);
            tool.currentCollider.enabled = false;

            // The flag makes the wet-hair sprite swap and the return hook happen only the first
            // time the count drops below zero.
            if (!m_clearCoditionerOver)
            {
                m_clearCoditionerOver = true;

                tool.drager.OnTweenOverAction -= OnShowerCleanCoditionerOverBack;
                tool.drager.OnTweenOverAction += OnShowerCleanCoditionerOverBack;

                if (tool.draggingTip)
                {
                    tool.draggingTip.gameObject.SetActive(false);
                }
               StartCoroutine( LoadSpriteAndReplace("HairPage/1wet_hair.png", hair));
            }
        }
        conditioner.color = new Color(1, 1, 1, m_coditionrHoverCount / 200f);
    }

    /// <summary>
    /// Fires once, after the shower returns from rinsing, to show the next button.
    /// </summary>
    public void OnShowerCleanCoditionerOverBack(UGUIDrag drag)
    {
        drag.OnTweenOverAction -= OnShowerCleanCoditionerOverBack;

        if (m_clearCoditionerOver)
        {
            HairPageManager.Instance.uiController.ShowNextBtn();
        }
    }

    public void OnHoverHairWaterDrier(CollisionTriggerTool tool)
    {
        m_drierHoverCount++;

        // The dryer stages are checked from the highest threshold down. The exact checks at 40 and
        // 80 fire once each because the counter only grows. Past 120 (the 121st call) the strands
        // reach full scale, the default dry sprite is loaded and the comb is unlocked.
        if (m_drierHoverCount > 120)
        {
            // Guards the final stage so it runs once, even though later hovers keep raising the
            // counter.
            if (!m_drierOver)
            {
                tool.currentCollider.enabled = false;

                foreach (var item in messyHairs)
                {
                    item.DOScale(1f, 0.3f);
                }
               StartCoroutine( LoadSpriteAndReplace("HairPage/3moren_hair.png", hair));

                SetToolEnable(combTool, true);

                m_drierOver = true;

                tool.drager.OnTweenOverAction -= OnDrierToolBack;
                tool.drager.OnTweenOverAction += OnDrierToolBack;
                if (tool.draggingTip)
                {
                    tool.draggingTip.gameObject.SetActive(false);
                }
            }

        }
        else if (m_drierHoverCount == 40)
        {
            // At 40 hovers the stray strands grow to scale 0.3; at 80 they reach 0.7 and the
            // half-dry sprite is loaded.
            foreach (var item in messyHairs)
            {
                item.DOScale(0.3f, 0.3f);
            }
        }
        else if (m_drierHoverCount == 80)
        {
           StartCoroutine( LoadSpriteAndReplace("HairPage/2half_hair.png", hair));
            foreach (var item in messyHairs)
            {
                item.DOScale(0.7f, 0.3f);
            }
        }
    }

    void OnDrierToolBack(UGUIDrag drag)
    {
        drag.OnTweenOverAction -= OnDrierToolBack;

        if (m_drierOver)
        {
            
        }
    }

    /// <summary>
    /// Ignored until drying is done. Each call counts one strand, drops it 6 local units over 3 s,
    /// and then destroys it.
    /// </summary>
    public void OnHoverMessyHair(CollisionTriggerTool tool)
    {
        if (!m_drierOver)
        {
            return;
        }

        m_cleanMessyHairCount++;

        var messyHair = tool.currentCollider.transform;

        messyHair.DOLocalMoveY(-6, 3f).OnComplete(delegate ()
        {
            Destroy(messyHair.gameObject);
        });

        // Turning off the hit strand's collider stops the same strand from being counted twice.
        tool.currentCollider.enabled = false;

        // On exactly the eighth strand the tool component is disabled and the comb's return hook
        // is added.
        if (m_cleanMessyHairCount == 8)
        {
            tool.enabled = false;

            m_messyHairOver = true;

            AudioManager.Instance.PlaySoundEffect("hair/6");

            tool.StopSounds();

            tool.drager.OnTweenOverAction -= OnCombToolBack;
            tool.drager.OnTweenOverAction += OnCombToolBack;
        }
    }

    /// <summary>
    /// Fires once after the comb returns; the next button needs both the dryer and the combing to
    /// be finished.
    /// </summary>
    void OnCombToolBack(UGUIDrag drag)
    {
        drag.OnTweenOverAction -= OnCombToolBack;

        if (m_messyHairOver && m_drierOver)
        {
            HairPageManager.Instance.uiController.ShowNextBtn();
        }
    }

    public void OnHoverHair(CollisionTriggerTool tool)
    {

    }

    public void OnSelectHairStyle(GameObject go)
    {
        // Takes the number after the last underscore of the button name; for example, "style_3"
        // gives 3. A suffix that is not a number makes int.Parse throw.
        int idx = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1));

        newHairStyle = idx;
        if (idx > 0)
        {
            // A new style restarts at color 1. Because preHairColor is also set to 1, choosing
            // color 1 next leaves the sprite as loaded here.
            hairColorIdx = 1;
            preHairColor = 1;
            hairStyle = hairStyleContainer.GetChild(idx - 1);
            posContainer = hairStyle.Find("pos");
            ModelController.recordId["hairstyle"] = idx;
            // Runs before the sprite loads below; it reads the posContainer that was set just
            // above.
            DesignHairStyle();

            if (hairStyle != null)
            {
                // Styles 1, 2, 4 and 6 use one sprite on the style root, for example
                // "HairPage/hair4/hair4_1.png". Styles 3 and 5 have separate "h" and "q" children,
                // whose paths have no underscore before the color number.
                if (idx == 1)
                {
                    SpriteRenderer sprite = hairStyle.GetComponent<SpriteRenderer>();
                    string url = string.Format("HairPage/hair1/hair1_{0}.png", hairColorIdx);
                    StartCoroutine(LoadSpriteAndReplace(url, sprite));
                }
                else if (idx == 2)
                {
                    SpriteRenderer sprite = hairStyle.GetComponent<SpriteRenderer>();
                    string url = string.Format("HairPage/hair2/hair2_{0}.png", hairColorIdx);
                    StartCoroutine(LoadSpriteAndReplace(url, sprite));
                }
                else if (idx == 4)
                {
                    SpriteRenderer sprite = hairStyle.GetComponent<SpriteRenderer>();
                    string url = string.Format("HairPage/hair4/hair4_{0}.png", hairColorIdx);
                    StartCoroutine(LoadSpriteAndReplace(url, sprite));
                }
                else if (idx == 6)
                {
                    SpriteRenderer sprite = hairStyle.GetComponent<SpriteRenderer>();
                    string url = string.Format("HairPage/hair6/hair6_{0}.png", hairColorIdx);
                    StartCoroutine(LoadSpriteAndReplace(url, sprite));
                }
                else if (idx == 3)
                {
                    SpriteRenderer sprite2 = hairStyle.Find("h").GetComponent<SpriteRenderer>();
                    string url2 = string.Format("HairPage/hair3_h/hair3_h{0}.png", hairColorIdx);
                    StartCoroutine(LoadSpriteAndReplace(url2, sprite2));

                    SpriteRenderer sprite = hairStyle.Find("q").GetComponent<SpriteRenderer>();
                    string url = string.Format("HairPage/hair3_q/hair3_q{0}.png", hairColorIdx);
                    StartCoroutine(LoadSpriteAndReplace(url, sprite));
                }
                else if (idx == 5)
                {
                    SpriteRenderer sprite2 = hairStyle.Find("h").GetComponent<SpriteRenderer>();
                    string url2 = string.Format("HairPage/hair5_h/hair5_h{0}.png", hairColorIdx);
                    StartCoroutine(LoadSpriteAndReplace(url2, sprite2));

                    SpriteRenderer sprite = hairStyle.Find("q").GetComponent<SpriteRenderer>();
                    string url = string.Format("HairPage/hair5_q/hair5_q{0}.png", hairColorIdx);
                    StartCoroutine(LoadSpriteAndReplace(url, sprite));

                }
            }
        }

    }

    /// <summary>
    /// Moves the comb through the style's waypoints in child order, rotating it to match each
    /// waypoint. Every leg lasts its distance / 10, measured from where the comb is when the
    /// sequence is built, so a waypoint 20 units away takes 2 s.
    /// </summary>
    void DesignHairStyle()
    {
        RectTransform combTool = combHairStyleTool.drager.dragTarget;

        combHairStyleTool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        for (int i = 0; i < posContainer.childCount; i++)
        {
            Transform trans = posContainer.GetChild(i);

            float duration = Vector3.Distance(trans.position, new Vector3(combTool.position.x, combTool.position.y)) / 10;
            seq.Append(combTool.DOMove(trans.position, duration).SetEase(Ease.InOutSine));
            seq.Join(combTool.DORotate(trans.rotation.eulerAngles, duration).SetEase(Ease.InOutSine));
        }
        // With a previous parent, the comb is sent back at the end, and OnHairToolOver runs when
        // that return tween finishes. Without one, the comb tweens to local zero and
        // OnHairToolOver is called directly. Both branches hide the previous and default styles,
        // show the new one and play the particle.
        if (combHairStyleTool.drager.prevParent != null)
        {
            seq.AppendCallback(delegate ()
            {
                combHairStyleTool.SetDragEnable(true);
                combHairStyleTool.drager.BackPosition();

                combHairStyleTool.drager.OnTweenOverAction -= OnHairToolOver;
                combHairStyleTool.drager.OnTweenOverAction += OnHairToolOver;

                if (preHairStyle != null && preHairStyle != hairStyle)
                {
                    preHairStyle.gameObject.SetActive(false);
                }
                defaultStyle.gameObject.SetActive(false);
                hairStyle.gameObject.SetActive(true);
                preHairStyle = hairStyle;

                if (hairParticle != null)
                {
                    hairParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("Effect/little_success");
                }
            });
        }
        else
        {
            seq.Append(combTool.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutSine));
            seq.AppendCallback(delegate ()
            {
                combHairStyleTool.SetDragEnable(true);
                if (preHairStyle != null && preHairStyle != hairStyle)
                {
                    preHairStyle.gameObject.SetActive(false);
                }
                defaultStyle.gameObject.SetActive(false);
                hairStyle.gameObject.SetActive(true);
                preHairStyle = hairStyle;

                if (hairParticle != null)
                {
                    hairParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("Effect/little_success");
                }
                OnHairToolOver(combHairStyleTool.drager);
            });
        }

    }

    /// <summary>
    /// Fires on each style, but only the first shows the next button and unlocks the dye bottle and
    /// tool.
    /// </summary>
    void OnHairToolOver(UGUIDrag drag)
    {
        drag.OnTweenOverAction -= OnHairToolOver;

        if (!m_bDesignHairOver)
        {
            HairPageManager.Instance.uiController.ShowNextBtn();
            m_bDesignHairOver = true;

            AudioManager.Instance.PlaySoundEffect("hair/8");

            SetToolEnable(hairColorTool.transform as RectTransform, true);
            SetToolEnable(hairColorBottle, true);
        }
    }

    public void OnSelectHairColor(GameObject go)
    {
        // Parses the color index the same way as the style buttons.
        int idx = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1));
        if (idx > 0)
        {
            // If no style has been chosen yet, the first style in the container is used.
            if (hairStyle == null)
            {
                hairStyle = hairStyleContainer.GetChild(0);
                ChangeHairColor(newHairStyle);
            }
            hairColorIdx = idx;

            posContainer = hairStyle.Find("pos");

            ColoringHair(idx);
            ModelController.recordId["haircolor"] = idx;
        }
    }

    /// <summary>
    /// Runs the same waypoint tour as DesignHairStyle, but with the dye tool.
    /// </summary>
    void ColoringHair(int idx)
    {
        RectTransform combTool = hairColorTool.drager.dragTarget;

        hairColorTool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        for (int i = 0; i < posContainer.childCount; i++)
        {
            Transform trans = posContainer.GetChild(i);

            float duration = Vector3.Distance(trans.position, new Vector3(combTool.position.x, combTool.position.y)) / 10;
            seq.Append(combTool.DOMove(trans.position, duration).SetEase(Ease.InOutSine));
            seq.Join(combTool.DORotate(trans.rotation.eulerAngles, duration).SetEase(Ease.InOutSine));
        }
        if (hairColorTool.drager.prevParent != null)
        {
            seq.AppendCallback(delegate ()
            {
                hairColorTool.SetDragEnable(true);
                hairColorTool.drager.BackPosition();
            });
        }
        else
        {
            seq.Append(combTool.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutSine));
        }
        // Appended in both branches, so the color is applied only after the tour ends. In the
        // branch with no previous parent, it also waits for the move back to local zero.
        seq.AppendCallback(delegate ()
        {
            hairColorTool.SetDragEnable(true);
            ChangeHairColor(idx);
        });
    }

    void ChangeHairColor(int idx)
    {
        if (idx != preHairColor)
        {
            preHairColor = idx;
            // Builds paths from the style and color. For example, style 5 with color 2 loads
            // "HairPage/hair5_h/hair5_h2.png" and "HairPage/hair5_q/hair5_q2.png". Style 4 with
            // color 2 loads "HairPage/hair4/hair4_2.png".
            if (newHairStyle == 3 || newHairStyle == 5)
            {

                string url2 = string.Format("HairPage/hair{0}_h/hair{1}_h{2}.png", newHairStyle, newHairStyle, idx);
                StartCoroutine(LoadSpriteAndReplace(url2, hairStyle.Find("h").GetComponent<SpriteRenderer>()));

                string url = string.Format("HairPage/hair{0}_q/hair{1}_q{2}.png", newHairStyle, newHairStyle, idx);
                StartCoroutine(LoadSpriteAndReplace(url, hairStyle.Find("q").GetComponent<SpriteRenderer>()));
            }
            else
            {

                string url = string.Format("HairPage/hair{0}/hair{1}_{2}.png", newHairStyle, newHairStyle, idx);
                StartCoroutine(LoadSpriteAndReplace(url, hairStyle.GetComponent<SpriteRenderer>(), delegate (Texture2D tx)
                {
                }));
            }
            // Only the first color change plays the voice line and shows the next button.
            if (!m_bColorOver)
            {
                m_bColorOver = true;
                AudioManager.Instance.PlaySoundEffect("hair/10");

                HairPageManager.Instance.uiController.ShowNextBtn();
            }
            // Sets a fixed particle tint for colors 1 to 6; any other index keeps the previous
            // tint.
            if (idx == 1)
            {
                hairParticle.configValues.startColor = new Color32(241, 169, 22, 255);
                hairParticle.configValues.endColor = new Color32(241, 169, 22, 255);
            }
            else if (idx == 2)
            {
                hairParticle.configValues.startColor = new Color32(245, 87, 16, 255);
                hairParticle.configValues.endColor = new Color32(245, 87, 16, 255);
            }
            else if (idx == 3)
            {
                hairParticle.configValues.startColor = new Color32(245, 74, 158, 255);
                hairParticle.configValues.endColor = new Color32(245, 74, 158, 255);
            }
            else if (idx == 4)
            {
                hairParticle.configValues.startColor = new Color32(96, 50, 41, 255);
                hairParticle.configValues.endColor = new Color32(96, 50, 41, 255);
            }
            else if (idx == 5)
            {
                hairParticle.configValues.startColor = new Color32(205, 208, 153, 255);
                hairParticle.configValues.endColor = new Color32(205, 208, 153, 255);
            }
            else if (idx == 6)
            {
                hairParticle.configValues.startColor = new Color32(105, 8, 74, 255);
                hairParticle.configValues.endColor = new Color32(105, 8, 74, 255);
            }
            hairParticle.Play();
            AudioManager.Instance.PlaySoundEffect("Effect/little_success");
        }
    }

    /// <summary>
    /// Sets a semi-transparent particle tint (alpha 150 of 255) for perfumes 1 to 3. Other values
    /// leave the tint as it was.
    /// </summary>
    public void OnPerfumeStart(int idx)
    {
        if (idx == 1)
        {
            hairParticle.configValues.startColor = new Color32(255, 17, 42, 150);
            hairParticle.configValues.endColor = new Color32(255, 17, 42, 150);
        }
        else if (idx == 2)
        {
            hairParticle.configValues.startColor = new Color32(17, 255, 251, 150);
            hairParticle.configValues.endColor = new Color32(17, 255, 251, 150);
        }
        else if (idx == 3)
        {
            hairParticle.configValues.startColor = new Color32(154, 253, 255, 150);
            hairParticle.configValues.endColor = new Color32(154, 253, 255, 150);
        }
    }

    /// <summary>
    /// The OK button is shown only the first time, but the particle plays on every call.
    /// </summary>
    public void OnPerfumeOver()
    {
        if (!m_bPerfumeOver)
        {
            m_bPerfumeOver = true;
            HairPageManager.Instance.uiController.ShowOkBtn();
        }
        StartCoroutine(PlayParticle());
    }

    /// <summary>
    /// Waits until the end of the current frame, then plays the particle and sound if the particle
    /// is still assigned.
    /// </summary>
    private IEnumerator PlayParticle()
    {
        yield return new WaitForEndOfFrame();
        if (hairParticle != null)
        {
            hairParticle.Play();
            AudioManager.Instance.PlaySoundEffect("Effect/little_success");
        }
    }
}
