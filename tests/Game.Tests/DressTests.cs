// Level4, dress-up: a run behind the level lock, and the rule for its OK button.
using System;
using System.Linq;
using DragonBones;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DressTests
{
    const string UI = "Canvas/uiController/";
    static readonly string[] Kinds = { "jacket", "pant", "shoes", "socks", "headdress" };

    /// <summary>
    /// Gives the texture name on the DragonBones Slot of that child of the model's armature, which
    /// the asserts below compare with asset paths or with transparentSprite.
    /// </summary>
    static string Slot(string name)
    {
        return Kit.Find("viewController/container/modelController/unityArmature/" + name).GetComponent<Slot>().texture.name;
    }

    [Fact]
    public void FiveItemsShowTheOkButtonWhichLoadsTheMap()
    {
        Play.Begin("Level4", 3);
        DressUIController ui = UnityEngine.Object.FindObjectOfType<DressUIController>();
        // The lock controller is present in the scene, yet the bars below still answer taps.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ScenLockedController>());
        Assert.Equal("dressup/bottoms/bottoms9.png", Slot("bottoms"));
        string bar = UI + "rightBar/secondBar/m_SecondContent/";
        Play.Tap(bar + "jacketIcons/content/jacket_6", 0.5f);   // video lock: not rewarded, stays locked
        Assert.Contains(Engine.Lines, l => l.EndsWith(" ad video"));
        Assert.Equal("transparentSprite", Slot("socks_l"));
        // For each of the five kinds, the test opens its first-bar tab and then taps item number 2
        // of that kind, so every slot checked below should show a number-2 texture.
        foreach (string kind in Kinds)
        {
            Play.Tap(UI + "firstBar/" + kind + "Btn", 0.5f);
            Play.Tap(bar + kind + "Icons/content/" + kind + "_2", 0.5f);
        }
        Play.Tap(UI + "firstBar/jacketBtn", 0.5f);
        Engine.Run(1);
        // Dress-up voices 1 to 4 must each play exactly once over the whole run, so the repeated
        // tab taps must not replay them.
        Assert.All(Enumerable.Range(1, 4), v => Assert.Equal(1, Play.Heard("sound dressup/" + v)));
        Assert.Equal("dressup/jacket0/jacket0_2.png", Slot("jacket0"));
        Assert.Equal("dressup/bottoms/bottoms2.png", Slot("bottoms"));
        // Choosing pant 2 leaves the dress slot showing transparentSprite, while the bottoms slot
        // takes bottoms2.
        Assert.Equal("transparentSprite", Slot("bottoms_dress"));
        Assert.Equal("dressup/shoe_l/shoe_l2.png", Slot("shoe_l"));
        Assert.Equal("dressup/socks_r/2.png", Slot("socks_r"));
        Assert.Equal("dressup/headdress/2.png", Slot("headdress"));
        // The jacket_6 tapped earlier without a reward still carries its lockImg child.
        Assert.NotNull(ui.iconBars[0].Find("content/jacket_6/lockImg"));
        // All five bench marks at full scale together with a shown OK button mean the five steps
        // are done, and OK then loads MapPage.
        Assert.All(ui.benchOkArray, b => Assert.Equal(1, b.localScale.x, 2));
        Assert.Equal(1, ui.okBtn.localScale.x, 2);
        Play.Tap(UI + "okBtn", 2.5f);
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CheckCompleteAllShowsOkOnlyAfterFiveStepsAndOnce()
    {
        Play.Begin("Level4", 3);
        DressUIController ui = UnityEngine.Object.FindObjectOfType<DressUIController>();
        DressPageManager page = DressPageManager.Instance;
        // Steps 1 to 4 are set directly rather than through the UI, so CheckCompleteAll is checked
        // on its own.
        page.STEP_1 = page.STEP_2 = page.STEP_3 = page.STEP_4 = true;
        page.CheckCompleteAll();
        Engine.Run(0.5f);
        Assert.Equal(0, ui.okBtn.localScale.x);
        // Four of five bench marks are scaled up, while the fifth mark and OK stay at zero.
        Assert.Equal(new[] { 1f, 1, 1, 1, 0 }, ui.benchOkArray.Select(b => (float)Math.Round(b.localScale.x, 2)));

        page.STEP_5 = true;
        page.CheckCompleteAll();
        Engine.Run(0.5f);
        Assert.Equal(1, ui.okBtn.localScale.x, 2);
        Assert.Equal(1, ui.benchOkArray[4].localScale.x, 2);

        // OK is hidden by hand, and another call with every step still set must leave it hidden,
        // so OK is shown only once.
        ui.okBtn.localScale = Vector3.zero;
        page.CheckCompleteAll();
        Engine.Run(0.5f);
        Assert.Equal(0, ui.okBtn.localScale.x);
    }
}
