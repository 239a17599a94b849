// Level1, roller-skating practice: dressing, the practice round, the map button, and the result rule (issue 6).
using System;
using System.IO;
using System.Linq;
using DragonBones;
using Host;
using UnityEngine;
using Xunit;

public class SkatingTests
{
    static void Begin()
    {
        HostApp.Setup(Path.Combine(Path.GetTempPath(), "skate-" + Guid.NewGuid().ToString("N")));
        Engine.Start("Level1");
        Engine.Run(2);
    }

    internal static void Tap(GameObject go)
    {
        Engine.PointerDown(go, Kit.ScreenPoint(go));
        Engine.Step();
        Engine.PointerUp();
        Engine.Step();
    }

    static void Drag(string path, Vector2 to)
    {
        GameObject go = Kit.Find(path);
        Vector2 from = Kit.ScreenPoint(go);
        Engine.PointerDown(go, from);
        for (int i = 1; i <= 15; i++)
        {
            Engine.PointerMove(Vector2.Lerp(from, to, i / 15f));
            Engine.Step();
        }
        Engine.PointerUp();
        Engine.Run(1);
    }

    static string Slot(string name)
    {
        Slot slot = Kit.Find("viewController/modelController/unityArmature/" + name).GetComponent<Slot>();
        return slot != null && slot.texture != null ? slot.texture.name : "none";
    }

    static bool Heard(string sound)
    {
        return Engine.Lines.Any(l => l.EndsWith(" sound " + sound));
    }

    static void Dress()
    {
        foreach (string piece in new[] { "Cloth", "Shoe", "Comb" })
        {
            Drag("dressView/" + piece.ToLower(), Kit.ScreenPoint(Kit.Find("dressView/dest" + piece)));
            Engine.Run(3);
        }
    }

    // Dresses, taps OK, closes the start pop-up and waits for the countdown.
    static void StartRound()
    {
        Dress();
        Tap(Kit.Find("Canvas/uiController/okBtn"));
        Engine.Run(5);
        Tap(UnityEngine.Object.FindObjectOfType<BasePopUp>().transform.Find("container/closeBtn").gameObject);
        Engine.Run(6);
    }

    // Taps n falling buttons, then waits out the round.
    static void PlayRound(int n)
    {
        float start = Time.time;
        for (int tapped = 0; tapped < n && Time.time - start < 80; Engine.Step())
        {
            AnimationButton b = UnityEngine.Object.FindObjectsOfType<AnimationButton>().FirstOrDefault(x => x.transform.parent.name == "m_animationButtonsContainer");
            if (b != null && b.transform.localPosition.y < 300)
            {
                Tap(b.gameObject);
                tapped++;
            }
        }
        Engine.Run(95 - (Time.time - start));
    }

    static ResultPopUp Result()
    {
        return UnityEngine.Object.FindObjectOfType<ResultPopUp>();
    }

    [Fact]
    public void DressingPutsOnThePracticeClothes()
    {
        Begin();
        Assert.Equal("dressup/shoe_l/high_shoe_l.png", Slot("shoe_l"));
        Assert.True(Kit.Find("Canvas/uiController/handTip").activeSelf);
        Drag("dressView/shoe", new Vector2(100, 900));
        Engine.Run(1);
        Assert.Equal("dressup/shoe_l/high_shoe_l.png", Slot("shoe_l"));
        Assert.Equal(new Vector3(2.6f, 0, 0), Kit.Find("dressView/shoe").transform.localPosition);
        Dress();
        Assert.Equal("dressup/jacket0/jacket0_3.png", Slot("jacket0"));
        Assert.Equal("dressup/bottoms/bottoms9.png", Slot("bottoms"));
        Assert.Equal("dressup/shoe_l/shoe_l6.png", Slot("shoe_l"));
        Assert.Equal("HairPage/hair3_q/hair3_q1.png", Slot("hair3_q"));
        Engine.Run(3);
        Assert.True(Heard("practice/1") && Heard("practice/2") && Heard("practice/3") && Heard("practice/4"));
        Assert.True(Kit.Find("Canvas/uiController/okBtn").activeSelf);
    }

    [Fact]
    public void PracticeRoundEndsWithTheResult()
    {
        Begin();
        StartRound();
        Assert.True(Heard("practice/5"));
        PlayRound(8);
        Assert.True(Result().success.gameObject.activeSelf);
        Tap(Result().transform.Find("container/thanksBtn").gameObject);
        Engine.Run(4);
        Assert.Contains(Engine.Lines, l => l.EndsWith("scene MapPage"));
    }

    [Fact]
    public void MapButtonPausesAndAsks()
    {
        Begin();
        StartRound();
        Tap(Kit.Find("Canvas/uiController/mapBtn"));
        Engine.Run(2);
        UnityEngine.UI.Image bar = Kit.Find("Canvas/uiController/progressbar/progressBar").GetComponent<UnityEngine.UI.Image>();
        float paused = bar.fillAmount;
        Tap(ConfirmPopUpController.instance.transform.Find("container/NO").gameObject);
        Engine.Run(3);
        Assert.True(bar.fillAmount > paused);
        Tap(Kit.Find("Canvas/uiController/mapBtn"));
        Engine.Run(2);
        Tap(ConfirmPopUpController.instance.transform.Find("container/YES").gameObject);
        Engine.Run(5);
        Assert.Contains(Engine.Lines, l => l.EndsWith("scene MapPage"));
    }

    // Six taps fail, seven succeed (the retry starts the second round).
    [Fact]
    public void ResultRule()
    {
        Begin();
        StartRound();
        PlayRound(6);
        Assert.True(Result().failed.gameObject.activeSelf);
        Assert.True(Heard("practice/practice_failure") && Heard("practice/7"));
        Tap(Result().transform.Find("container/retryBtn").gameObject);
        Engine.Run(3);
        PlayRound(7);
        Assert.True(Result().success.gameObject.activeSelf);
        Assert.True(Heard("practice/practice_success") && Heard("practice/6"));
    }
}
