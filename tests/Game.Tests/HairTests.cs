// Level2, the hair salon: the six pages run behind the level lock, and the rules they rest on.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class HairTests
{
    /// <summary>
    /// Path prefix of the first bar, whose children Page1 to Page6 hold the tools of each salon
    /// step.
    /// </summary>
    const string Bar = "Canvas/uiController/firstBar/";

    /// <summary>
    /// Looked up on every use, so it gives the controller in the scene that is loaded at that
    /// moment.
    /// </summary>
    static HairViewController View { get { return UnityEngine.Object.FindObjectOfType<HairViewController>(); } }

    // The page's work is done: the next button shows and slides the next page in.
    static void Next(int page)
    {
        // For example, Next(3) needs nextBtn active, taps it and runs 1.5 s, then expects Page3
        // shown and Page2 hidden.
        Assert.True(Play.Active("Canvas/uiController/nextBtn"));
        Play.Tap("Canvas/uiController/nextBtn", 1.5f);
        Assert.True(Play.Active(Bar + "Page" + page));
        Assert.False(Play.Active(Bar + "Page" + (page - 1)));
    }

    [Fact]
    public void SalonRunsThroughTheSixPagesBehindTheLock()
    {
        Play.Begin("Level2", 3);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ScenLockedController>());
        HairViewController view = View;

        // For page 1, the bottle tap brings out the bubble hand, which foams the hair, and the
        // shower then removes every bubble.
        Play.Tap(Bar + "Page1/bubbleBottleTool", 1.5f);
        Play.Drag(Bar + "Page1/bubbleHandTool", "viewController/hair", 3);
        Assert.True(view.bubbleContainer.childCount > 0);
        Assert.Contains(Engine.Lines, l => l.EndsWith("AddFoamOver"));
        Play.Drag(Bar + "Page1/showerTool", "viewController/hair", 6);
        Assert.Equal(0, view.bubbleContainer.childCount);
        Assert.Contains(Engine.Lines, l => l.EndsWith("DirtyCleanOver"));
        Next(2);

        // For page 2, conditioner goes on its box and the shower goes on the rinse box, after
        // which the hair sprite must be the wet one.
        Play.Tap(Bar + "Page2/coditionerTool", 1.5f);
        Play.Drag(Bar + "Page2/coditionerHandTool", "viewController/coditionerBox", 8);
        Play.Drag(Bar + "Page2/coditionerShower", "viewController/rinseBox", 8);
        Assert.Equal("HairPage/1wet_hair.png", view.hair.sprite.name);
        Next(3);

        Play.Drag(Bar + "Page3/drierTool", "viewController/drierBox", 5);
        Play.Drag(Bar + "Page3/combTool", Bar + "Page3/drierTool", 1);   // a comb off the hair changes nothing
        Assert.True(view.messyHairs.All(m => m != null && m.GetComponent<Collider2D>().enabled));
        // Once the hair is dried, combing over it destroys every messy-hair object (a Unity null
        // check), and voice 6 plays once.
        Play.Drag(Bar + "Page3/combTool", "viewController/hair", 4);
        Engine.Run(3);
        Assert.True(view.messyHairs.All(m => m == null));
        Assert.Equal(1, Play.Heard("sound hair/6"));
        Next(4);

        Play.Tap(Bar + "Page4/combHairStyleTool", 1.5f);
        // Style icon hair_2 must switch on the container child hair2.
        Play.Tap("Canvas/uiController/rightBar/secondBar/m_SecondContent/hairStyleIcons/hair_2", 3);
        Assert.True(Play.Active("viewController/hairStyleContainer/hair2"));
        Assert.Equal(1, Play.Heard("sound hair/8"));
        Next(5);

        Play.Tap(Bar + "Page5/hairColorBottle", 1.5f);
        Play.Tap("Canvas/uiController/rightBar/secondBar/m_SecondContent/hairColorIcons/color_5", 3);
        // The sprite name pattern is style and colour: style 2 in colour 5 gives hair2_5.
        Assert.Equal("HairPage/hair2/hair2_5.png", Kit.Find("viewController/hairStyleContainer/hair2").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1, Play.Heard("sound hair/10"));
        Next(6);

        // On page 6 a perfume on the hair starts the particle system and shows the OK button.
        Play.Drag(Bar + "Page6/perfume1", "viewController/hair", 1);
        Assert.True(view.hairParticle.isPlaying);
        Assert.True(Play.Active("Canvas/uiController/okBtn"));
        // Page voices 1 to 5 and 11 are each heard exactly once over the run.
        foreach (int voice in new[] { 1, 2, 3, 4, 5, 11 })
            Assert.Equal(1, Play.Heard("sound hair/" + voice));

        Play.Tap("Canvas/uiController/mapBtn", 1.5f);
        // Answering NO to the map pop-up keeps the player on page 6 with its tools intact.
        Play.Tap("Canvas/ConfirmPopUp(Clone)/container/NO", 1.5f);
        Assert.True(Play.Active(Bar + "Page6/perfume1"));
        Play.Tap("Canvas/uiController/okBtn", 3);
        Assert.Contains(Engine.Lines, l => l.EndsWith("scene MapPage"));
    }

    [Fact]
    public void ConditionerDrierCombAndRecordsFollowTheirCounts()
    {
        Play.Begin("Level2", 3);
        HairViewController view = View;
        for (int p = 2; p <= 6; p++)
            Kit.Find(Bar + "Page" + p).SetActive(true);     // their tools awake

        // conditioner: over after more than 200 hovered frames; its box then goes off
        CollisionTriggerTool hand = view.coditionerHandTool.GetComponent<CollisionTriggerTool>();
        // The handlers are called straight, one call per hovered frame, with currentCollider set
        // by hand as the collider the tool is over.
        hand.currentCollider = Kit.Find("viewController/coditionerBox").GetComponent<Collider2D>();
        for (int i = 0; i < 200; i++)
            view.OnHoverhairCoditioner(hand);
        // After 200 calls the box is still enabled, and the 201st call turns it off, so the
        // conditioner finishes only at a count above 200.
        Assert.True(hand.currentCollider.enabled);
        view.OnHoverhairCoditioner(hand);
        Assert.False(hand.currentCollider.enabled);
        Assert.Equal(1f, view.conditioner.color.a);

        // comb before drying: ignored
        CollisionTriggerTool comb = view.combTool.GetComponent<CollisionTriggerTool>();
        comb.currentCollider = view.messyHairs[0].GetComponent<Collider2D>();
        // Combing before drying leaves the messy hair's collider enabled, so that hair is not
        // counted.
        view.OnHoverMessyHair(comb);
        Assert.True(comb.currentCollider.enabled);

        // drier: steps at 40, 80 and over 120
        CollisionTriggerTool drier = Kit.Find(Bar + "Page3/drierTool").GetComponent<CollisionTriggerTool>();
        drier.currentCollider = Kit.Find("viewController/drierBox").GetComponent<Collider2D>();
        // count carries over between rows, so each row adds only the calls up to its n; for
        // example, row 80 adds 40 calls after row 40.
        int count = 0;
        // After 39 calls nothing shows; at 40 messyHairs[7] scales to 0.3; at 80 it scales to 0.7
        // and the hair turns half dry; at 120 nothing changes; at 121 it reaches full scale, the
        // hair is dry and the drier box goes off.
        foreach ((int n, float scale, string hair) in new[] { (39, 0f, "blank"), (40, 0.3f, "blank"),
            (80, 0.7f, "HairPage/2half_hair.png"), (120, 0.7f, "HairPage/2half_hair.png"), (121, 1f, "HairPage/3moren_hair.png") })
        {
            for (; count < n; count++)
                view.OnHoverHairWaterDrier(drier);
            Engine.Run(0.5f);
            Assert.Equal(scale, view.messyHairs[7].localScale.x, 2);
            Assert.Equal(hair, view.hair.sprite.name);
            Assert.Equal(n <= 120, drier.currentCollider.enabled);
        }

        // comb: each messy hair once; the 8th ends it
        for (int i = 0; i < 8; i++)
        {
            // Voice 6 stays silent until the eighth messy hair is combed, and each hover turns off
            // that hair's collider so it counts only once.
            Assert.Equal(0, Play.Heard("sound hair/6"));
            comb.currentCollider = view.messyHairs[i].GetComponent<Collider2D>();
            view.OnHoverMessyHair(comb);
            Assert.False(comb.currentCollider.enabled);
        }
        Assert.Equal(1, Play.Heard("sound hair/6"));
        // After the eighth hair the comb's CollisionTriggerTool component is disabled.
        Assert.False(comb.enabled);

        // style and colour records
        view.OnSelectHairStyle(Kit.Find("Canvas/uiController/hairStyleIcons/hair_5"));
        // The record is written at once, while the shown style changes only after the 3 s run,
        // which also turns defaultStyle off.
        Assert.Equal(5, ModelController.recordId["hairstyle"]);
        Engine.Run(3);
        Assert.True(Play.Active("viewController/hairStyleContainer/hair5"));
        Assert.False(Play.Active("viewController/defaultStyle"));
        view.OnSelectHairColor(Kit.Find("Canvas/uiController/hairColorIcons/color_3"));
        Assert.Equal(3, ModelController.recordId["haircolor"]);
        Engine.Run(3);
        // Style 5 in colour 3 paints its q part with hair5_q3.
        Assert.Equal("HairPage/hair5_q/hair5_q3.png", Kit.Find("viewController/hairStyleContainer/hair5/q").GetComponent<SpriteRenderer>().sprite.name);

        // a new style starts in colour 1; the same colour chosen again colours it
        view.OnSelectHairStyle(Kit.Find("Canvas/uiController/hairStyleIcons/hair_2"));
        Engine.Run(3);
        // Switching to style 2 shows colour 1 even though the haircolor record is still 3, and
        // picking that same colour 3 again repaints it as hair2_3.
        Assert.Equal("HairPage/hair2/hair2_1.png", Kit.Find("viewController/hairStyleContainer/hair2").GetComponent<SpriteRenderer>().sprite.name);
        view.OnSelectHairColor(Kit.Find("Canvas/uiController/hairColorIcons/color_3"));
        Engine.Run(3);
        Assert.Equal("HairPage/hair2/hair2_3.png", Kit.Find("viewController/hairStyleContainer/hair2").GetComponent<SpriteRenderer>().sprite.name);
    }
}
