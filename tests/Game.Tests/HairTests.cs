// Level2, the hair salon: the six pages run behind the level lock, and the rules they rest on (issue 7).
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class HairTests
{
    const string Bar = "Canvas/uiController/firstBar/";

    static HairViewController View { get { return UnityEngine.Object.FindObjectOfType<HairViewController>(); } }

    static void Begin()
    {
        HostApp.Setup(Path.Combine(Path.GetTempPath(), "hair-" + Guid.NewGuid().ToString("N")));
        Engine.Start("Level2");
        Engine.Run(3);
    }

    static int Heard(string sound)
    {
        return Engine.Lines.Count(l => l.EndsWith(" sound " + sound));
    }

    static bool Active(string path)
    {
        GameObject go = Kit.Find(path);
        return go != null && go.activeInHierarchy;
    }

    static void Tap(string path, float wait = 1.5f)
    {
        GameObject go = Kit.Find(path);
        Assert.NotNull(go);
        Engine.PointerDown(go, Kit.ScreenPoint(go));
        Engine.Step();
        Engine.PointerUp();
        Engine.Run(wait);
    }

    // The page's work is done: the next button shows and slides the next page in.
    static void Next(int page)
    {
        Assert.True(Active("Canvas/uiController/nextBtn"));
        Tap("Canvas/uiController/nextBtn");
        Assert.True(Active(Bar + "Page" + page));
        Assert.False(Active(Bar + "Page" + (page - 1)));
    }

    // Drags the tool onto `to` over 1 s, zigzags down to's box for `seconds`, releases.
    static void Drag(string tool, string to, float seconds)
    {
        GameObject go = Kit.Find(tool), target = Kit.Find(to);
        Vector2 from = Kit.ScreenPoint(go), c = Kit.ScreenPoint(target), h = Kit.ScreenHalfSize(target);
        Engine.PointerDown(go, from);
        Engine.Step();
        for (int i = 1; i <= 30; i++)
        {
            Engine.PointerMove(Vector2.Lerp(from, c, i / 30f));
            Engine.Step();
        }
        int frames = Mathf.RoundToInt(seconds * 30);
        for (int f = 0; f < frames; f++)
        {
            Engine.PointerMove(new Vector2(c.x + h.x * Wave(f / 24f), c.y + h.y * (1 - 2f * f / frames)));
            Engine.Step();
        }
        Engine.PointerUp();
        Engine.Run(1.5f);
    }

    // triangle wave in [-1, 1], starting at 0 (across the box and back in 24 frames)
    static float Wave(float t)
    {
        float p = (t + 0.25f) % 1;
        return p < 0.5f ? 4 * p - 1 : 3 - 4 * p;
    }

    [Fact]
    public void SalonRunsThroughTheSixPagesBehindTheLock()
    {
        Begin();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ScenLockedController>());
        HairViewController view = View;

        Tap(Bar + "Page1/bubbleBottleTool");
        Drag(Bar + "Page1/bubbleHandTool", "viewController/hair", 3);
        Assert.True(view.bubbleContainer.childCount > 0);
        Assert.Contains(Engine.Lines, l => l.EndsWith("AddFoamOver"));
        Drag(Bar + "Page1/showerTool", "viewController/hair", 6);
        Assert.Equal(0, view.bubbleContainer.childCount);
        Assert.True(Engine.Lines.Any(l => l.EndsWith("DirtyCleanOver")));
        Next(2);

        Tap(Bar + "Page2/coditionerTool");
        Drag(Bar + "Page2/coditionerHandTool", "viewController/coditionerBox", 8);
        Drag(Bar + "Page2/coditionerShower", "viewController/rinseBox", 8);
        Assert.Equal("HairPage/1wet_hair.png", view.hair.sprite.name);
        Next(3);

        Drag(Bar + "Page3/drierTool", "viewController/drierBox", 5);
        Drag(Bar + "Page3/combTool", Bar + "Page3/drierTool", 1);   // a comb off the hair changes nothing
        Assert.True(view.messyHairs.All(m => m != null && m.GetComponent<Collider2D>().enabled));
        Drag(Bar + "Page3/combTool", "viewController/hair", 4);
        Engine.Run(3);
        Assert.True(view.messyHairs.All(m => m == null));
        Assert.Equal(1, Heard("hair/6"));
        Next(4);

        Tap(Bar + "Page4/combHairStyleTool");
        Tap("Canvas/uiController/rightBar/secondBar/m_SecondContent/hairStyleIcons/hair_2", 3);
        Assert.True(Active("viewController/hairStyleContainer/hair2"));
        Assert.Equal(1, Heard("hair/8"));
        Next(5);

        Tap(Bar + "Page5/hairColorBottle");
        Tap("Canvas/uiController/rightBar/secondBar/m_SecondContent/hairColorIcons/color_5", 3);
        Assert.Equal("HairPage/hair2/hair2_5.png", Kit.Find("viewController/hairStyleContainer/hair2").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1, Heard("hair/10"));
        Next(6);

        Drag(Bar + "Page6/perfume3", "viewController/hair", 1);     // locked: no start
        Assert.Equal(0, Heard("hair/11"));
        Drag(Bar + "Page6/perfume1", "viewController/hair", 1);
        Assert.True(view.hairParticle.isPlaying);
        Assert.True(Active("Canvas/uiController/okBtn"));
        foreach (int voice in new[] { 1, 2, 3, 4, 5, 11 })
            Assert.Equal(1, Heard("hair/" + voice));

        Tap("Canvas/uiController/mapBtn");
        Tap("Canvas/ConfirmPopUp(Clone)/container/NO");
        Assert.True(Active(Bar + "Page6/perfume1"));
        Tap("Canvas/uiController/okBtn", 3);
        Assert.Contains(Engine.Lines, l => l.EndsWith("scene MapPage"));
    }

    [Fact]
    public void ConditionerDrierCombAndRecordsFollowTheirCounts()
    {
        Begin();
        HairViewController view = View;
        for (int p = 2; p <= 6; p++)
            Kit.Find(Bar + "Page" + p).SetActive(true);     // their tools awake

        // conditioner: over after more than 200 hovered frames; its box then goes off
        CollisionTriggerTool hand = view.coditionerHandTool.GetComponent<CollisionTriggerTool>();
        hand.currentCollider = Kit.Find("viewController/coditionerBox").GetComponent<Collider2D>();
        for (int i = 0; i < 200; i++)
            view.OnHoverhairCoditioner(hand);
        Assert.True(hand.currentCollider.enabled);
        view.OnHoverhairCoditioner(hand);
        Assert.False(hand.currentCollider.enabled);
        Assert.Equal(1f, view.conditioner.color.a);

        // comb before drying: ignored
        CollisionTriggerTool comb = view.combTool.GetComponent<CollisionTriggerTool>();
        comb.currentCollider = view.messyHairs[0].GetComponent<Collider2D>();
        view.OnHoverMessyHair(comb);
        Assert.True(comb.currentCollider.enabled);

        // drier: steps at 40, 80 and over 120
        CollisionTriggerTool drier = Kit.Find(Bar + "Page3/drierTool").GetComponent<CollisionTriggerTool>();
        drier.currentCollider = Kit.Find("viewController/drierBox").GetComponent<Collider2D>();
        int count = 0;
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
            Assert.Equal(0, Heard("hair/6"));
            comb.currentCollider = view.messyHairs[i].GetComponent<Collider2D>();
            view.OnHoverMessyHair(comb);
            Assert.False(comb.currentCollider.enabled);
        }
        Assert.Equal(1, Heard("hair/6"));
        Assert.False(comb.enabled);

        // style and colour records
        view.OnSelectHairStyle(Kit.Find("Canvas/uiController/hairStyleIcons/hair_5"));
        Assert.Equal(5, ModelController.recordId["hairstyle"]);
        Engine.Run(3);
        Assert.True(Active("viewController/hairStyleContainer/hair5"));
        Assert.False(Active("viewController/defaultStyle"));
        view.OnSelectHairColor(Kit.Find("Canvas/uiController/hairColorIcons/color_3"));
        Assert.Equal(3, ModelController.recordId["haircolor"]);
        Engine.Run(3);
        Assert.Equal("HairPage/hair5_q/hair5_q3.png", Kit.Find("viewController/hairStyleContainer/hair5/q").GetComponent<SpriteRenderer>().sprite.name);
    }
}
