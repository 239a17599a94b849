// Story intro, level map and the map's pop-ups, run through the host's scenes.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the story intro, the level map and the map's pop-ups from fresh starts, and checks them
/// through the log, the scene hierarchy and saved prefs. Times come from the log through At, or
/// from fixed Engine.Run spans. MapRules sets prefs in Begin's before step, between the reset and
/// the start, so the map reads them as it starts.
/// </summary>
public class StoryMapTests
{
    const string Levels = "viewController/container/btnContainer/Level";

    // Time of the first log line ending with text (-1 when none).
    static float At(string text)
    {
        string line = Engine.Lines.FirstOrDefault(l => l.EndsWith(" " + text));
        // The time is the line's first space-separated field, parsed with the invariant culture so
        // that a dot decimal reads the same in any locale.
        return line == null ? -1 : float.Parse(line.Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
    }

    [Fact]
    public void StoryPagesThenMapAndSkip()
    {
        Play.Begin("StoryPage", 31);
        // Precision 1 compares after rounding to one decimal place: 11.04 passes as 11.0, while
        // 11.06 fails as 11.1.
        Assert.Equal(1, At("sound story/1"), 1);
        Assert.Equal(11, At("sound story/2"), 1);
        Assert.Equal(21, At("sound story/3"), 1);
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);

        Play.Begin("StoryPage", 2);
        // A skip stops the current voice once and plays the particle; three seconds later bg2
        // shows and bg1 is gone.
        Play.Tap("Canvas/btnSkip");
        Assert.Equal(1, Play.Heard("stop story/1"));
        Assert.True(Kit.Find("Canvas/skipParticle").GetComponent<Particle2DSystem>().isPlaying);
        Engine.Run(3);
        Assert.True(Kit.Find("Canvas/bg2").activeSelf);
        Assert.Null(Kit.Find("Canvas/bg1"));
        Play.Tap("Canvas/btnSkip");
        Engine.Run(3);
        Assert.Equal(1, Play.Heard("stop story/2"));
        Assert.True(Kit.Find("Canvas/bg3").activeSelf);
        // A skip on the third page loads MapPage within a second.
        Play.Tap("Canvas/btnSkip");
        Engine.Run(1);
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MapLevelTapLoadsLevel()
    {
        Play.Begin("MapPage", 2);
        Play.Tap(Levels + "1");
        Assert.Equal(1, Play.Heard("sound UI/button_press"));
        Assert.Equal(1, Play.Heard("sound Map/1"));
        Engine.Run(1);
        Transform container = Kit.Find("viewController/container").transform;
        // One second after the tap, the container is scaled 1.5 and shifted to x 1.92, before
        // Level1 loads.
        Assert.Equal(1.5f, container.localScale.x, 2);
        Assert.Equal(1.92f, container.localPosition.x, 2);
        Assert.Equal(0f, container.localPosition.y, 2);
        Engine.Run(3);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        // Entering Level1 from level 1 saves unlock level 2 and a complete count of 1.
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));

        // the reset saves level 1 as the current level too
        UnlockManager.currentLv = 3;
        UnlockManager.instance.ResetMapLevel();
        // currentLv was 3 beforehand, so reading 1 back can only come from the reset.
        UnlockManager.instance.Init();
        Assert.Equal(1, UnlockManager.currentLv);
        Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
    }

    [Fact]
    public void StoryBoardShowsAndCloses()
    {
        Play.Begin("MapPage", 1);
        StoryBoardPopup.ShowStoyBoard();
        // After 3.5 s the card, background, clip and close button are up, with three rope swings
        // heard; after ten seconds in all, the pop-up has closed itself.
        Engine.Run(3.5f);
        const string c = "Canvas/StoryBoardPopup(Clone)/container/";
        Assert.Equal("card1", Kit.Find(c + "cardInfo").GetComponent<RawImage>().texture.name);
        Assert.Equal("story_1", Kit.Find(c + "bg").GetComponent<RawImage>().texture.name);
        Assert.True(Kit.Find(c + "clip").activeSelf && Kit.Find(c + "closeBtn").activeSelf);
        Assert.Equal(3, Play.Heard("sound UI/RopeSwing"));
        Engine.Run(6.5f);
        Assert.Null(Kit.Find("Canvas/StoryBoardPopup(Clone)"));

        StoryBoardPopup.ShowStoyBoard();
        Engine.Run(3.5f);
        // A second showing, closed by its button this time, is gone within two seconds.
        Play.Tap(c + "closeBtn");
        Engine.Run(2);
        Assert.Null(Kit.Find("Canvas/StoryBoardPopup(Clone)"));
    }

    [Fact]
    public void PresentBoxGivesRewardThenMap()
    {
        Play.Begin("MapPage", 1);
        BasePopUp.Show<PresentPopupController>("PresentPopup");
        const string c = "Canvas/PresentPopup(Clone)/container/";
        Engine.Run(2);
        // box2 is not interactable at two seconds but is at four; tapping it swaps its sprite,
        // locks box1 and shows one of eight reward sprites.
        Assert.False(Kit.Find(c + "box2").GetComponent<Button>().interactable);
        Engine.Run(2);
        Assert.True(Kit.Find(c + "box2").GetComponent<Button>().interactable);
        Assert.Equal("box2_2", Kit.Find(c + "box2").GetComponent<Image>().sprite.name);
        Play.Tap(c + "box2");
        Engine.Run(0.5f);
        Assert.Equal("box2_1", Kit.Find(c + "box2").GetComponent<Image>().sprite.name);
        Assert.False(Kit.Find(c + "box1").GetComponent<Button>().interactable);
        Assert.Contains(Kit.Find(c + "reward").GetComponent<Image>().sprite.name, new[] { "1", "2", "3", "4", "5", "6", "7", "8" });
        Engine.Run(3);
        Assert.True(Kit.Find(c + "paticle").GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(3);
        // Within six and a half seconds of the tap, the map loads again, so the log holds a second
        // scene MapPage line.
        Assert.Equal(2, Play.Heard("scene MapPage"));
    }

    [Fact]
    public void TalkAndProgress()
    {
        Play.Begin("StoryPage", 1);
        SimpleTalkUIController talk = UnityEngine.Object.FindObjectOfType<SimpleTalkUIController>();
        // ShowLeft sets the text, shows the left bubble and plays the voice once; ShowRight then
        // hides the left bubble.
        talk.ShowLeft("Hello there", "story/2");
        Engine.Run(1);
        Assert.Equal("Hello there", talk.leftTxt.text);
        Assert.True(talk.leftBg.gameObject.activeSelf);
        Assert.Equal(1, Play.Heard("sound story/2"));
        talk.ShowRight("Hi");
        Engine.Run(1);
        Assert.False(talk.leftBg.gameObject.activeSelf);
        Assert.Equal("Hi", talk.rightTxt.text);
        bool next = false;
        talk.onNext = () => next = true;
        talk.ShowNextBtn();
        Engine.Run(1);
        Play.Tap("Canvas/SimpleTalkUIController/btnNext");
        Assert.True(next);
        Assert.False(talk.btnNext.gameObject.activeSelf);

        ProgressBar bar = UnityEngine.Object.FindObjectOfType<ProgressBar>();
        bar.progress = 0.5f;
        Engine.Run(1);
        // A progress of 0.5 gives 140, so full width is 280; a progress of 2 also gives 280, not
        // 560, so values above 1 are capped.
        Assert.Equal(140, bar.probar.sizeDelta.x, 1);
        Assert.Equal(140, bar.bar.anchoredPosition.x, 1);
        bar.progress = 2;
        Engine.Run(1);
        Assert.Equal(280, bar.probar.sizeDelta.x, 1);
    }

    // Which levels show for an unlock level (the hand on the newest); rate-us at counts 3, 4 and 8, rated or not;
    // Map/0 once when entered from the home page.
    [Fact]
    public void MapRules()
    {
        // For unlock 3, Level1 to Level3 show, Level4 and Level5 hide, the dark layer shows and
        // the hand sits on Level3; at unlock 6 every level shows and the dark layer hides.
        foreach (int unlock in new[] { 1, 3, 5, 6 })
        {
            Play.Begin("MapPage", 1, () => PlayerPrefs.SetInt("UnlockMapLevel", unlock));
            for (int i = 1; i <= 5; i++)
                Assert.Equal(i <= unlock, Kit.Find(Levels + i).activeSelf);
            Assert.Equal(unlock < 6, Kit.Find("viewController/container/darkLayer").activeSelf);
            if (unlock <= 5)
                Assert.Equal(Kit.Find(Levels + unlock).transform.position, Kit.Find("viewController/handLayer/handTap").transform.position);
        }

        // A count of 3 never shows the pop-up; counts of 4 and 8 show it unless SaveRateused ran
        // first.
        foreach ((int count, bool rated, bool shown) in new[] { (3, false, false), (4, false, true), (8, false, true), (4, true, false), (8, true, false) })
        {
            Play.Begin("MapPage", 1, () =>
            {
                PlayerPrefs.SetInt("lv_complete_count", count);
                if (rated)
                    UnlockManager.instance.SaveRateused();
            });
            Assert.Equal(shown, Kit.Find("Canvas/RateUsPopUp(Clone)") != null);
        }

        Play.Begin("MapPage", 1, () => HomePageManager.m_isEnteredHome = true);
        Assert.Equal(1, Play.Heard("sound Map/0"));
        // The map clears the flag after playing Map/0 once.
        Assert.False(HomePageManager.m_isEnteredHome);
    }
}
