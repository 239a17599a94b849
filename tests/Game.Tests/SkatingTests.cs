// Level1, roller-skating practice: dressing, the practice round, the map button, and the result rule.
using System.Linq;
using DragonBones;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays Level1 from a reset. Dress drags the three pieces onto their targets, and StartRound adds
/// the OK tap, closes the start pop-up and waits out the countdown. PlayRound taps falling buttons
/// and then waits the round out. The tests check what dressing puts on, that the map button pauses
/// the round behind a confirm, and that six taps fail a round while seven pass it.
/// </summary>
public class SkatingTests
{
    /// <summary>
    /// Gives the texture name on the armature slot, or none when the Slot component or its texture
    /// is missing.
    /// </summary>
    static string Slot(string name)
    {
        Slot slot = Kit.Find("viewController/modelController/unityArmature/" + name).GetComponent<Slot>();
        return slot != null && slot.texture != null ? slot.texture.name : "none";
    }

    static void Dress()
    {
        foreach (string piece in new[] { "Cloth", "Shoe", "Comb" })
        {
            // Each piece goes from dressView/<lowercase name> to its dest object in 15 frames,
            // then 4 s pass.
            Play.Drag("dressView/" + piece.ToLower(), Kit.ScreenPoint(Kit.Find("dressView/dest" + piece)), 15, 4);
        }
    }

    // A fresh start: dresses, taps OK, closes the start pop-up and waits for the countdown.
    static void StartRound()
    {
        Play.Begin("Level1", 2);
        Dress();
        Play.Tap("Canvas/uiController/okBtn");
        Engine.Run(5);
        Play.Tap(UnityEngine.Object.FindObjectOfType<BasePopUp>().transform.Find("container/closeBtn").gameObject);
        Engine.Run(6);
    }

    // Taps n falling buttons, then waits out the round.
    static void PlayRound(int n)
    {
        float start = Time.time;
        // One frame passes on each loop; the loop stops at n taps or at 80 s of game time,
        // whichever comes first.
        for (int tapped = 0; tapped < n && Time.time - start < 80; Engine.Step())
        {
            AnimationButton b = UnityEngine.Object.FindObjectsOfType<AnimationButton>().FirstOrDefault(x => x.transform.parent.name == "m_animationButtonsContainer");
            // Buttons above local y 300 are left to fall further before they are tapped.
            if (b != null && b.transform.localPosition.y < 300)
            {
                Play.Tap(b.gameObject);
                tapped++;
            }
        }
        // Runs on to 95 s from the start, whatever the taps took: taps done by 40 s leave a 55 s
        // wait.
        Engine.Run(95 - (Time.time - start));
    }

    static ResultPopUp Result()
    {
        return UnityEngine.Object.FindObjectOfType<ResultPopUp>();
    }

    [Fact]
    public void DressingPutsOnThePracticeClothes()
    {
        Play.Begin("Level1", 2);
        Assert.Equal("dressup/shoe_l/high_shoe_l.png", Slot("shoe_l"));
        Assert.True(Kit.Find("Canvas/uiController/handTip").activeSelf);
        // Dropped away from its target, the shoe changes nothing and returns to its local start at
        // (2.6, 0, 0).
        Play.Drag("dressView/shoe", new Vector2(100, 900), 15, 2);
        Assert.Equal("dressup/shoe_l/high_shoe_l.png", Slot("shoe_l"));
        Assert.Equal(new Vector3(2.6f, 0, 0), Kit.Find("dressView/shoe").transform.localPosition);
        Dress();
        Assert.Equal("dressup/jacket0/jacket0_3.png", Slot("jacket0"));
        Assert.Equal("dressup/bottoms/bottoms9.png", Slot("bottoms"));
        Assert.Equal("dressup/shoe_l/shoe_l6.png", Slot("shoe_l"));
        Assert.Equal("HairPage/hair3_q/hair3_q1.png", Slot("hair3_q"));
        Engine.Run(3);
        foreach (int voice in new[] { 1, 2, 3, 4 })
            Assert.True(Play.Heard("sound practice/" + voice) > 0);
        Assert.True(Kit.Find("Canvas/uiController/okBtn").activeSelf);
    }

    [Fact]
    public void MapButtonPausesAndAsks()
    {
        StartRound();
        Play.Tap("Canvas/uiController/mapBtn");
        Engine.Run(2);
        UnityEngine.UI.Image bar = Kit.Find("Canvas/uiController/progressbar/progressBar").GetComponent<UnityEngine.UI.Image>();
        // Read while the confirm is up; a larger fill three seconds after NO shows that the round
        // resumed.
        float paused = bar.fillAmount;
        Play.Tap(ConfirmPopUpController.instance.transform.Find("container/NO").gameObject);
        Engine.Run(3);
        Assert.True(bar.fillAmount > paused);
        Play.Tap("Canvas/uiController/mapBtn");
        Engine.Run(2);
        Play.Tap(ConfirmPopUpController.instance.transform.Find("container/YES").gameObject);
        Engine.Run(5);
        Assert.Contains(Engine.Lines, l => l.EndsWith("scene MapPage"));
    }

    // The round's result: six taps fail, seven succeed (the retry starts the second round); thanks loads the map.
    [Fact]
    public void PracticeRoundEndsWithTheResult()
    {
        StartRound();
        Assert.True(Play.Heard("sound practice/5") > 0);
        PlayRound(6);
        Assert.True(Result().failed.gameObject.activeSelf);
        Assert.True(Play.Heard("sound practice/practice_failure") > 0 && Play.Heard("sound practice/7") > 0);
        Play.Tap(Result().transform.Find("container/retryBtn").gameObject);
        Engine.Run(3);
        // PlayRound times from its own start, so the retry also gets the full 95 s.
        PlayRound(7);
        Assert.True(Result().success.gameObject.activeSelf);
        Assert.True(Play.Heard("sound practice/practice_success") > 0 && Play.Heard("sound practice/6") > 0);
        Play.Tap(Result().transform.Find("container/thanksBtn").gameObject);
        Engine.Run(4);
        Assert.Contains(Engine.Lines, l => l.EndsWith("scene MapPage"));
    }
}
