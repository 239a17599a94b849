// Jobs of the launch, home and map pages and the common pop-ups, run through the host's scenes.
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HostTests
{
    static void Begin(string scene)
    {
        string dir = Path.Combine(Path.GetTempPath(), "host-tests-" + System.Guid.NewGuid().ToString("N"));
        HostApp.Setup(dir);
        Engine.Start(scene);
        Engine.Run(2);
    }

    static void Tap(string path)
    {
        GameObject go = Kit.Find(path);
        Assert.NotNull(go);
        Engine.PointerDown(go, Kit.ScreenPoint(go));
        Engine.Step();
        Engine.PointerUp();
        Engine.Step();
    }

    static int Count(string text)
    {
        return Engine.Lines.Count(l => l.EndsWith(" " + text));
    }

    static bool Active(string path)
    {
        GameObject go = Kit.Find(path);
        return go != null && go.activeInHierarchy;
    }

    [Fact]
    public void LaunchShowsLoadingThenHome()
    {
        Begin("Launch");
        Engine.Run(15);
        int loading = Engine.Lines.FindIndex(l => l.EndsWith(" scene LoadingPage"));
        int home = Engine.Lines.FindIndex(l => l.EndsWith(" scene HomePage"));
        Assert.True(loading >= 0 && home > loading);
        Assert.Equal("HomePage", SceneManager.GetActiveScene().name);
        Assert.Null(Kit.Find("LoadingStudio"));
        Assert.Null(LoadingStudio.current);
        Assert.True(HomePageManager.m_isEnteredHome);
    }

    [Fact]
    public void HomeLogoAndMoreGames()
    {
        Begin("HomePage");
        Tap("Canvas/logo");
        Engine.Run(0.1f);
        Assert.NotEqual(1f, Kit.Find("Canvas/logo").transform.localScale.x);
        Assert.Equal(1, Count("sound Home/femalelogo0011"));
        Assert.Equal(1, Count("sound Home/logohit"));
        Tap("Canvas/logo");
        Assert.Equal(1, Count("sound Home/logohit"));
        Engine.Run(1);
        Tap("Canvas/logo");
        Assert.Equal(2, Count("sound Home/logohit"));

        int before = Count("sound UI/button_common");
        Tap("moreGame");
        Engine.Run(0.1f);
        Assert.Equal(before + 1, Count("sound UI/button_common"));
        Assert.True(Kit.Find("moreGame").transform.localScale.x > 1f);
    }

    [Fact]
    public void CommonButtons()
    {
        Begin("HomePage");
        Tap("Canvas/privacyBtn");
        Assert.Equal(1, Count("url http://www.studio.example/privacy/"));
        Assert.True(Count("sound UI/button_common") > 0);
        Tap("Canvas/storeBtn");
        Engine.Run(3);
        Assert.True(Active("Canvas/IapPopUp(Clone)"));
        Tap("Canvas/IapPopUp(Clone)/container/btnClose");
        Engine.Run(3);
        Assert.Null(Kit.Find("Canvas/IapPopUp(Clone)"));

        Tap("Canvas/playBtn");
        Engine.Run(10);
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Assert.Null(LoadingStudio.current);
        Tap("Canvas/cameraBtn");
        Engine.Run(3);
        Assert.True(Active("Canvas/PhotoPopUp(Clone)"));
        Tap("Canvas/PhotoPopUp(Clone)/container/close");
        Engine.Run(3);
        Assert.Null(Kit.Find("Canvas/PhotoPopUp(Clone)"));
        Tap("Canvas/homeBtn");
        Engine.Run(10);
        Assert.Equal("HomePage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RateUs()
    {
        Begin("HomePage");
        const string pop = "Canvas/RateUsPopUp(Clone)";
        Tap("Canvas/rateBtn");
        Engine.Run(3);
        Assert.Equal(1, Count("sound UI/pop_up_open"));
        Assert.Equal(0.5f, Kit.Find(pop + "/mask").GetComponent<Image>().color.a, 2);
        Assert.True(Active(pop + "/container/text1") && Active(pop + "/container/btnWhy"));
        Assert.False(Active(pop + "/container/text2") || Active(pop + "/container/btnNotNow"));
        Tap(pop + "/container/btnWhy");
        Assert.True(Active(pop + "/container/text2") && Active(pop + "/container/btnNotNow"));
        Assert.False(Active(pop + "/container/text1"));
        Tap(pop + "/container/btnNotNow");
        Engine.Run(3);
        Assert.Equal(1, Count("sound UI/pop_up_close"));
        Assert.Null(Kit.Find(pop));
        Assert.Null(Kit.Find("BlockLayer2(Clone)"));
        Assert.False(UnlockManager.instance.GetRateused());

        Tap("Canvas/rateBtn");
        Engine.Run(3);
        Tap(pop + "/container/btnRateus");
        Engine.Run(3);
        Assert.Null(Kit.Find(pop));
        Assert.True(UnlockManager.instance.GetRateused());
        Assert.Equal(1, Count("rate us"));
    }

    [Fact]
    public void ConfirmAndTip()
    {
        Begin("HomePage");
        bool? answer = null;
        ConfirmPopUpController.CreateAlert().Show("", b => answer = b);
        Engine.Run(2);
        Assert.Equal("Return to map?\nYour progress will be lost.", Kit.Find("Canvas/ConfirmPopUp(Clone)/container/txtInfo").GetComponent<Text>().text);
        Tap("Canvas/ConfirmPopUp(Clone)/container/NO");
        Engine.Run(2);
        Assert.False(answer);
        Assert.Null(Kit.Find("Canvas/ConfirmPopUp(Clone)"));
        ConfirmPopUpController.CreateAlert().Show("Sure?", b => answer = b);
        Engine.Run(2);
        Tap("Canvas/ConfirmPopUp(Clone)/container/YES");
        Engine.Run(2);
        Assert.True(answer);

        bool closed = false;
        GameTipPopUpController.CreateAlert().Show("a tip", () => closed = true);
        Engine.Run(1);
        Assert.Equal("a tip", Kit.Find("Canvas/GameTipAlertPop(Clone)/container/word").GetComponent<Text>().text);
        Tap("Canvas/GameTipAlertPop(Clone)/container/close");
        Engine.Run(1);
        Assert.True(closed);
        Assert.Null(Kit.Find("Canvas/GameTipAlertPop(Clone)"));
    }
}
