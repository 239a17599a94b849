// Level5, the roller-skating competition: a run behind the level lock, its pause, the ranking rule and the grid rule.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class CompetitionTests
{
    static Transform Grid
    {
        // Cells are children of this container; the tests assert it never holds more than three.
        get { return Kit.Find("Canvas/m_animationButtonsContainer").transform; }
    }

    // Fresh player: the lock offers the video; this test's own rewarded answer unlocks it; the start pop-up is closed.
    static void Begin()
    {
        // The setup records hairstyle 2 and colour 3, and CompetitionRunEndsWithTheRanking expects
        // the model to wear them as hair2_3.
        Play.Begin("Level5", 5, () =>
        {
            ModelController.recordId["hairstyle"] = 2;
            ModelController.recordId["haircolor"] = 3;
        });
        GameObject video = UnityEngine.Object.FindObjectOfType<IapPopUp>().transform.Find("container/btnVideo").gameObject;
        // Before the rewarded answer is set, a tap on the video must not unlock the level, so no
        // competition sound is heard after 2 s.
        Play.Tap(video);
        Engine.Run(2);
        Assert.Equal(0, Play.Heard("sound competition/0"));
        PluginManager.Instance.answerRewarded = true;
        Play.Tap(video);
        Engine.Run(3);
        Assert.True(Play.Heard("sound competition/0") > 0);
        Play.Tap(UnityEngine.Object.FindObjectOfType<BasePopUp>().transform.Find("container/closeBtn").gameObject);
        Engine.Run(3);
    }

    // Runs out the round, tapping each cell in its light and holding each animation cell until it ends.
    static RankingPopUp RunOutRound()
    {
        GameObject held = null;
        // The round runs 95 s of frames at Time.deltaTime each, then 5 s more for the ranking
        // pop-up to open.
        for (float t = 0; t < 95; t += Time.deltaTime)
        {
            Assert.True(Grid.childCount <= 3);
            // While a cell is held, no other cell is picked. An animation cell is picked whether
            // it is lit or not.
            Cell cell = held == null ? Grid.GetComponentsInChildren<Cell>().FirstOrDefault(c => c is AnimationCell || c.lightState.gameObject.activeSelf) : null;
            if (cell is AnimationCell)
            {
                held = cell.gameObject;
                Engine.PointerDown(held, Kit.ScreenPoint(held));
            }
            else if (cell != null)
            {
                Play.Tap(cell.gameObject);
            }
            else if (held != null && !held)
            {
                Engine.PointerUp();
                held = null;
            }
            Engine.Step();
        }
        Engine.Run(5);
        return UnityEngine.Object.FindObjectOfType<RankingPopUp>();
    }

    static int Fireworks(RankingPopUp rank)
    {
        // Only systems playing now are counted, so this must be read after the fireworks start.
        return rank.fireContainer.GetComponentsInChildren<Particle2DSystem>().Count(p => p.isPlaying);
    }

    [Fact]
    public void CompetitionRunEndsWithTheRanking()
    {
        Begin();
        ModelController model = Kit.Find("viewController/modelController").GetComponent<ModelController>();
        Assert.Equal("HairPage/hair2/hair2_3.png", model.unityArmature.armature.GetSlot("hair2").texture.name);
        Assert.Equal(0, model.transform.localPosition.x, 2);
        Assert.NotEqual(0, Kit.Find("Canvas/bgImag").GetComponent<UnityEngine.UI.RawImage>().uvRect.x);
        RankingPopUp rank = RunOutRound();
        Assert.True(Play.Heard("sound competition/audience_cheer") > 0);
        Engine.Run(5);
        // Five fireworks and the line at 200 mean first place, which RankingRule gives for ratios
        // above 0.9.
        Assert.Equal(5, Fireworks(rank));
        Assert.Equal(200, rank.line5.localPosition.y, 1);
        Play.Tap(rank.transform.Find("container/closeBtn").gameObject);
        Engine.Run(5);
        Assert.Contains(Engine.Lines, l => l.EndsWith("scene MapPage"));
    }

    // Paused on the map button while a skating animation plays and past its end: NO sets the model skating again.
    [Fact]
    public void MapButtonPausesAndNoResumesTheSkating()
    {
        Begin();
        ModelController model = Kit.Find("viewController/modelController").GetComponent<ModelController>();
        Assert.NotEqual("0_hu_xi", model.unityArmature.animation.lastAnimationName);
        Play.Tap("Canvas/uiController/mapBtn", 4);
        // The pause sets the animation 0_hu_xi, so any other name after NO means the skating
        // resumed.
        Assert.Equal("0_hu_xi", model.unityArmature.animation.lastAnimationName);
        Play.Tap("Canvas/ConfirmPopUp(Clone)/container/NO");
        bool skating = false;
        for (float t = 0; t < 5; t += Time.deltaTime)
        {
            Engine.Step();
            // Any frame with another animation counts, so a later return to 0_hu_xi does not fail
            // the test.
            skating |= model.unityArmature.animation.lastAnimationName != "0_hu_xi";
        }
        Assert.True(skating);
    }

    // The score ratio sets the player's line: up to 0.6 last, up to 0.9 third (3 fireworks), above first (5).
    [Fact]
    public void RankingRule()
    {
        // 0.6 and 0.9 are the edges. Each belongs to the lower rank, while 0.61 and 0.91 belong to
        // the next.
        foreach ((float ratio, float y, int fires) in new[] { (0.6f, -200f, 0), (0.61f, 0f, 3), (0.9f, 0f, 3), (0.91f, 200f, 5) })
        {
            // Each case reloads Level1 and opens the pop-up directly, so no two cases share a
            // pop-up.
            Play.Begin("Level1", 0);
            RankingPopUp rank = BasePopUp.Show<RankingPopUp>("RankingPopUp");
            rank.scoreRatio = ratio;
            Engine.Run(8);
            Assert.Equal(y, rank.line5.localPosition.y, 1);
            Assert.Equal(fires, Fireworks(rank));
            // The failure sound plays only for last place, the one case with no fireworks.
            Assert.Equal(fires == 0, Play.Heard("sound competition/contest_failure") > 0);
        }
    }

    // The grid fills to three cells and holds no more, however often a new one is asked for.
    [Fact]
    public void GridHoldsAtMostThreeCells()
    {
        Begin();
        Engine.Run(4);
        // Six requests, well over three, then six more once the grid is full.
        for (int i = 0; i < 6; i++)
            Kit.Find("viewController").SendMessage("NewAnimationButton");
        Assert.Equal(3, Grid.childCount);
        for (int i = 0; i < 6; i++)
            Kit.Find("viewController").SendMessage("NewAnimationButton");
        Assert.Equal(3, Grid.childCount);
        Engine.Run(20);
        Assert.True(Grid.childCount <= 3);
    }
}
