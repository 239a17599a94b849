// Jobs of the launch, home and map pages and the common pop-ups, run through the host's scenes.
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HostTests
{
    // After `wait` s the shown pop-up's text field says the text; its button, tapped, takes it away in `wait` s.
    static void SaysAndGoes(string popUp, string field, string text, string button, float wait)
    {
        // The pop-up gets `wait` seconds to open before its text is read, and `wait` seconds again
        // after the tap before it must be gone.
        Engine.Run(wait);
        Assert.Equal(text, Kit.Find(popUp + "/container/" + field).GetComponent<Text>().text);
        Play.Tap(popUp + "/container/" + button);
        Engine.Run(wait);
        Assert.Null(Kit.Find(popUp));
    }

    [Fact]
    public void LaunchShowsLoadingThenHome()
    {
        Play.Begin("Launch", 17);
        // FindIndex gives -1 when no line matches, hence the loading >= 0 check; home > loading
        // requires LoadingPage to be logged before HomePage.
        int loading = Engine.Lines.FindIndex(l => l.EndsWith(" scene LoadingPage"));
        int home = Engine.Lines.FindIndex(l => l.EndsWith(" scene HomePage"));
        Assert.True(loading >= 0 && home > loading);
        Assert.Equal("HomePage", SceneManager.GetActiveScene().name);
        // Once home is reached, the loading object is gone and its static current is cleared.
        Assert.Null(Kit.Find("LoadingStudio"));
        Assert.Null(LoadingStudio.current);
        Assert.True(HomePageManager.m_isEnteredHome);
    }

    [Fact]
    public void HomeLogoAndMoreGames()
    {
        Play.Begin("HomePage", 2);
        Play.Tap("Canvas/logo");
        Engine.Run(0.1f);
        // A logo tap changes the logo's scale and plays its voice and the hit sound once each.
        Assert.NotEqual(1f, Kit.Find("Canvas/logo").transform.localScale.x);
        Assert.Equal(1, Play.Heard("sound Home/femalelogo0011"));
        Assert.Equal(1, Play.Heard("sound Home/logohit"));
        // An immediate second tap does not replay logohit, but a tap one second later does, so
        // taps at 0 and 0.1 s give one hit and a tap at 1.1 s gives two.
        Play.Tap("Canvas/logo");
        Assert.Equal(1, Play.Heard("sound Home/logohit"));
        Engine.Run(1);
        Play.Tap("Canvas/logo");
        Assert.Equal(2, Play.Heard("sound Home/logohit"));

        // Earlier taps may already have played button_common, so the count taken first is the base
        // for the check.
        int before = Play.Heard("sound UI/button_common");
        Play.Tap("moreGame");
        Engine.Run(0.1f);
        Assert.Equal(before + 1, Play.Heard("sound UI/button_common"));
        Assert.True(Kit.Find("moreGame").transform.localScale.x > 1f);
    }

    [Fact]
    public void CommonButtons()
    {
        Play.Begin("HomePage", 2);
        Play.Tap("Canvas/privacyBtn");
        // The privacy button opens the URL once and plays the common click.
        Assert.Equal(1, Play.Heard("url http://www.studio.example/privacy/"));
        Assert.True(Play.Heard("sound UI/button_common") > 0);

        // The play button loads MapPage within 10 s and clears the loading object; the camera
        // button opens the photo pop-up, its close removes it, and the home button returns to
        // HomePage.
        Play.Tap("Canvas/playBtn");
        Engine.Run(10);
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Assert.Null(LoadingStudio.current);
        Play.Tap("Canvas/cameraBtn");
        Engine.Run(3);
        Assert.True(Play.Active("Canvas/PhotoPopUp(Clone)"));
        Play.Tap("Canvas/PhotoPopUp(Clone)/container/close");
        Engine.Run(3);
        Assert.Null(Kit.Find("Canvas/PhotoPopUp(Clone)"));
        Play.Tap("Canvas/homeBtn");
        Engine.Run(10);
        Assert.Equal("HomePage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RateUs()
    {
        Play.Begin("HomePage", 2);
        const string pop = "Canvas/RateUsPopUp(Clone)";
        Play.Tap("Canvas/rateBtn");
        Engine.Run(3);
        Assert.Equal(1, Play.Heard("sound UI/pop_up_open"));
        // The rate pop-up opens with a half-transparent mask and shows text1 and Why, with text2
        // and Not Now hidden until Why swaps them.
        Assert.Equal(0.5f, Kit.Find(pop + "/mask").GetComponent<Image>().color.a, 2);
        Assert.True(Play.Active(pop + "/container/text1") && Play.Active(pop + "/container/btnWhy"));
        Assert.False(Play.Active(pop + "/container/text2") || Play.Active(pop + "/container/btnNotNow"));
        int clicks = Play.Heard("sound UI/button_common");
        Play.Tap(pop + "/container/btnWhy");
        Assert.Equal(clicks + 1, Play.Heard("sound UI/button_common"));
        Assert.True(Play.Active(pop + "/container/text2") && Play.Active(pop + "/container/btnNotNow"));
        Assert.False(Play.Active(pop + "/container/text1"));
        Play.Tap(pop + "/container/btnNotNow");
        Engine.Run(3);
        Assert.Equal(1, Play.Heard("sound UI/pop_up_close"));
        Assert.Null(Kit.Find(pop));
        // Not Now closes the pop-up with its sound, removes the block layer, and leaves the rated
        // flag unset.
        Assert.Null(Kit.Find("BlockLayer2(Clone)"));
        Assert.False(UnlockManager.instance.GetRateused());

        Play.Tap("Canvas/rateBtn");
        Engine.Run(3);
        // Rate Us closes the pop-up, sets the rated flag, and asks once for the store rating.
        Play.Tap(pop + "/container/btnRateus");
        Engine.Run(3);
        Assert.Null(Kit.Find(pop));
        Assert.True(UnlockManager.instance.GetRateused());
        Assert.Equal(1, Play.Heard("rate us"));
    }

    [Fact]
    public void ConfirmAndTip()
    {
        Play.Begin("HomePage", 2);
        bool? answer = null;
        ConfirmPopUpController.CreateAlert().Show("", b => answer = b);
        // An empty text is shown as the default return-to-map text, and NO calls back false, while
        // YES below calls back true.
        SaysAndGoes("Canvas/ConfirmPopUp(Clone)", "txtInfo", "Return to map?\nYour progress will be lost.", "NO", 2);
        Assert.False(answer);
        ConfirmPopUpController.CreateAlert().Show("Sure?", b => answer = b);
        Engine.Run(2);
        Play.Tap("Canvas/ConfirmPopUp(Clone)/container/YES");
        Engine.Run(2);
        Assert.True(answer);

        bool closed = false;
        GameTipPopUpController.CreateAlert().Show("a tip", () => closed = true);
        // The tip pop-up shows the text it was given, and its close button runs the callback.
        SaysAndGoes("Canvas/GameTipAlertPop(Clone)", "word", "a tip", "close", 1);
        Assert.True(closed);
    }
}
