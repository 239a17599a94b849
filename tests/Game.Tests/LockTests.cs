// Level locks, item locks and the store stay in force (ads not rewarded, purchases unpaid), and UnlockManager's rules (issue 5).
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LockTests
{
    const string Mini = "Canvas/MiniIapPopup(Clone)/container/";
    const string Lock = "Canvas/ScenLocked(Clone)/";
    const string Page6 = "Canvas/uiController/firstBar/Page6";

    static void Setup()
    {
        HostApp.Setup(Path.Combine(Path.GetTempPath(), "locks-" + Guid.NewGuid().ToString("N")));
    }

    // A fresh start of the scene; `open`: the level was unlocked by a video just now.
    static void Begin(string scene, bool open = false)
    {
        Setup();
        if (open)
            UnlockManager.instance.SaveMapSceneUnlocked(scene);
        Engine.Start(scene);
        Engine.Run(4);
    }

    static void Tap(GameObject go, float wait = 2)
    {
        Assert.NotNull(go);
        Engine.PointerDown(go, Kit.ScreenPoint(go));
        Engine.Step();
        Engine.PointerUp();
        Engine.Run(wait);
    }

    static void Tap(string path, float wait = 2)
    {
        Tap(Kit.Find(path), wait);
    }

    static int Heard(string text)
    {
        return Engine.Lines.Count(l => l.EndsWith(" " + text));
    }

    static int Count<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>().Length;
    }

    static bool Locked(Component c)
    {
        return c.transform.Find("lockImg") != null;
    }

    [Fact]
    public void LockedLevelOffersTheVideoStaysLockedAndGoesToTheMap()
    {
        Begin("Level2");
        ScenLockedController locked = Object.FindObjectOfType<ScenLockedController>();
        Assert.Equal("Level2", locked.unlockId);
        Assert.Equal(0.7f, locked.mask.color.a, 2);
        Assert.Equal(IapPopUp.IapShopType.Full_Level, Kit.Find("Canvas/MiniIapPopup(Clone)").GetComponent<IapPopUp>().shopType);

        Tap(Mini + "btnVideo");
        Assert.Equal(1, Heard("ad video"));
        Assert.True(locked);
        Assert.Equal(1, Count<IapPopUp>());
        Assert.False(PlayerPrefs.HasKey("Level2"));
        Assert.Equal(0, Heard("sound hair/0"));

        Tap(Mini + "btnClose");
        Assert.Equal(0, Count<IapPopUp>());
        Tap(Lock + "lockBtn");
        Assert.Equal(1, Count<IapPopUp>());
        Tap(Lock + "mapBtn", 4);
        Assert.Equal(1, Heard("scene MapPage"));
    }

    [Fact]
    public void RewardedVideoOpensTheLevelFor24Hours()
    {
        Begin("Level2");
        PluginManager.Instance.answerRewarded = true;
        Tap(Mini + "btnVideo");
        Assert.Equal(0, Count<ScenLockedController>());
        Assert.Equal(0, Count<IapPopUp>());
        long ticks = long.Parse(PlayerPrefs.GetString("Level2"));
        Assert.InRange(DateTime.Now.Ticks - ticks, 0, TimeSpan.TicksPerMinute);
        Assert.Equal(1, Heard("sound hair/0"));       // the page's removed action: voice and UI
        Assert.Equal(1, Heard("sound UI/RopeSwing"));
        Assert.Equal(-55, HairPageManager.Instance.uiController.mapBtn.anchoredPosition.y, 1);

        Engine.Start("Level2");
        Engine.Run(4);
        Assert.Equal(0, Count<ScenLockedController>());
        Assert.Equal(2, Heard("sound hair/0"));
    }

    [Fact]
    public void BuyingAllLevelsRemovesTheLockAndUnlocksTheLevelTools()
    {
        Begin("Level2");
        Kit.Find(Page6).SetActive(true);
        Engine.Step();
        BaseTool perfume = Kit.Find(Page6 + "/perfume3").GetComponent<BaseTool>();
        Assert.True(Locked(perfume));

        PluginManager.Instance.answerPaid = true;
        Tap(Mini + "btnBuy");
        Assert.Equal(1, Heard("purchase Full_Level"));
        Assert.Equal(1, PlayerPrefs.GetInt("all_level"));
        Assert.Equal(0, Count<ScenLockedController>());
        Assert.Equal(1, Heard("sound hair/0"));
        Assert.False(Locked(perfume));                         // HairPageManager.OnUnlockLevels
        Assert.True(perfume.drager.canDrag);
    }

    [Fact]
    public void LockedHairToolCannotBeDraggedAndOffersTheVideo()
    {
        Begin("Level2", true);
        Kit.Find(Page6).SetActive(true);
        Engine.Step();
        GameObject perfume = Kit.Find(Page6 + "/perfume3"), hair = Kit.Find("viewController/hair");
        Vector3 home = perfume.transform.position;
        Vector2 a = Kit.ScreenPoint(perfume), b = Kit.ScreenPoint(hair);
        Engine.PointerDown(perfume, a);
        Engine.Step();
        for (int i = 1; i <= 10; i++)
        {
            Engine.PointerMove(Vector2.Lerp(a, b, i / 10f));
            Engine.Step();
        }
        Assert.Equal(home, perfume.transform.position);
        Engine.PointerUp();
        Engine.Run(1);
        Assert.Equal(0, Heard("sound hair/11"));

        Tap(perfume);
        Tap(Mini + "btnVideo");
        Assert.Equal(1, Heard("ad video"));
        Assert.True(Locked(perfume.transform));
        Assert.False(perfume.GetComponent<UGUIDrag>().canDrag);
    }

    // The dress-up page's locked items: tapped while locked they do nothing of their own.
    [Fact]
    public void LockedItemsVideoAsksAnAdIapOpensTheStore()
    {
        Begin("Level4", true);
        DressUIController ui = DressPageManager.Instance.uiController;
        ToolIconButton[] items = ui.GetComponentsInChildren<ToolIconButton>(true);
        ToolIconButton video = items.First(i => i.lockType == ToolIconButton.LockType.Video && i.gameObject.activeInHierarchy);
        ToolIconButton iap = items.First(i => i.lockType == ToolIconButton.LockType.Iap);
        int clicks = 0;
        foreach (ToolIconButton i in items)
            i.onClickEvent.AddListener(() => clicks++);

        Tap(video.gameObject);
        Assert.Equal(1, Heard("ad video"));
        Assert.True(Locked(video));
        PluginManager.Instance.answerRewarded = true;
        Tap(video.gameObject);
        Assert.False(Locked(video));
        Assert.True(PlayerPrefs.HasKey(video.id));
        Assert.Equal(0, clicks);
        Tap(video.gameObject);
        Assert.Equal(1, clicks);                               // unlocked: it does its job

        ui.ShowSecondBar(ui.iconBars.First(b => b.GetComponentsInChildren<ToolIconButton>(true).Contains(iap)));
        Engine.Run(1);
        Assert.True(Locked(iap));
        Tap(iap.gameObject);
        Assert.Equal(1, Count<IapPopUp>());
        Tap("Canvas/IapPopUp(Clone)/container/btnBuy");
        Assert.True(Locked(iap));
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void BuyingAllContentUnlocksThePageIcons()
    {
        Begin("Level4", true);
        ToolIconButton[] locked = Object.FindObjectsOfType<ToolIconButton>().Where(Locked).ToArray();
        Assert.NotEmpty(locked);
        BasePopUp.Show<IapPopUp>("IapPopUp").shopType = IapPopUp.IapShopType.Full_Decora;
        Engine.Run(2);
        PluginManager.Instance.answerPaid = true;
        Tap("Canvas/IapPopUp(Clone)/container/btnBuy");
        Assert.Equal(1, Heard("purchase Full_Decora"));
        Assert.Equal(1, PlayerPrefs.GetInt("all_content"));
        Assert.DoesNotContain(locked, Locked);                 // DressPageManager.OnUnlockContents
        Assert.Equal(0, Count<IapPopUp>());
    }

    [Fact]
    public void StoreUnpaidChangesNothingAndCloses()
    {
        Begin("HomePage");
        Tap("Canvas/storeBtn");
        IapPopUp store = Object.FindObjectOfType<IapPopUp>();
        Tap("Canvas/IapPopUp(Clone)/container/btnBuy");
        Assert.Equal(1, Heard("purchase " + store.shopType));
        Assert.True(store);
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());
        Assert.False(PlayerPrefs.HasKey("full_version"));
        Tap("Canvas/IapPopUp(Clone)/container/btnClose");
        Assert.Equal(0, Count<IapPopUp>());
    }

    // UnlockManager's rules: the level, a Video and an Iap side icon (content), a Video tool (levels), an Iap tool (content).
    [Fact]
    public void UnlockRulesForFullLevelsContentAndVideoTime()
    {
        long now = DateTime.Now.Ticks, old = DateTime.Now.AddHours(-25).Ticks;
        string[] ids = { "Level3", "icon_v", "icon_i", "tool_v", "tool_i" };
        foreach ((string key, long ticks, string expect) in new[] { ("", 0L, "FFFFF"), ("full_version", 0L, "TTTTT"),
            ("all_level", 0L, "TFFTF"), ("all_content", 0L, "FTTFT"), ("", now, "TTFTF"), ("", old, "FFFFF") })
        {
            Setup();
            if (key != "")
                PlayerPrefs.SetInt(key, 1);
            if (ticks != 0)
                foreach (string id in ids)
                    PlayerPrefs.SetString(id, ticks.ToString());
            ToolIconButton iconV = Icon("icon_v", ToolIconButton.LockType.Video), iconI = Icon("icon_i", ToolIconButton.LockType.Iap);
            BaseTool toolV = Tool("tool_v", BaseTool.LockType.Video, IapPopUp.IapShopType.Full_Level);
            BaseTool toolI = Tool("tool_i", BaseTool.LockType.Iap, IapPopUp.IapShopType.Full_Decora);
            UnlockManager u = UnlockManager.instance;
            string got = string.Concat(new[] { u.GetMapSceneUnlockStatus("Level3"), u.GetSideIconUnlockStatus(iconV),
                u.GetSideIconUnlockStatus(iconI), u.GetToolUnlockStatus(toolV), u.GetToolUnlockStatus(toolI) }.Select(b => b ? "T" : "F"));
            Assert.Equal(key + ticks + expect, key + ticks + got);
        }
    }

    static ToolIconButton Icon(string id, ToolIconButton.LockType type)
    {
        ToolIconButton icon = new GameObject(id).AddComponent<ToolIconButton>();
        icon.id = id;
        icon.lockType = type;
        return icon;
    }

    static BaseTool Tool(string id, BaseTool.LockType type, IapPopUp.IapShopType shop)
    {
        BaseTool tool = new GameObject(id).AddComponent<BaseTool>();
        tool.id = id;
        tool.lockType = type;
        tool.iapShopType = shop;
        return tool;
    }
}
