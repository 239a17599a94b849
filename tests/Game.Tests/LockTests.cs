// Level locks, item locks and the store stay in force (ads not rewarded, purchases unpaid), and UnlockManager's rules.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LockTests
{
    /// <summary>
    /// Paths of the cloned mini store pop-up and the level lock overlay.
    /// </summary>
    const string Mini = "Canvas/MiniIapPopup(Clone)/container/";
    const string Lock = "Canvas/ScenLocked(Clone)/";
    const string Page6 = "Canvas/uiController/firstBar/Page6";

    static int Count<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>().Length;
    }

    /// <summary>
    /// An item counts as locked exactly while it has a lockImg child, so unlocking must remove that
    /// child.
    /// </summary>
    static bool Locked(Component c)
    {
        return c.transform.Find("lockImg") != null;
    }

    [Fact]
    public void LockedLevelOffersTheVideoStaysLockedAndGoesToTheMap()
    {
        Play.Begin("Level2", 4);
        ScenLockedController locked = Object.FindObjectOfType<ScenLockedController>();
        // A fresh Level2 shows the lock for that id at mask alpha 0.7 and opens the mini store for
        // Full_Level.
        Assert.Equal("Level2", locked.unlockId);
        Assert.Equal(0.7f, locked.mask.color.a, 2);
        Assert.Equal(IapPopUp.IapShopType.Full_Level, Kit.Find("Canvas/MiniIapPopup(Clone)").GetComponent<IapPopUp>().shopType);

        // An unrewarded video asks for the ad once, while the lock and the store stay, no Level2
        // key is saved and the page's opening voice never plays.
        Play.Tap(Mini + "btnVideo", 2);
        Assert.Equal(1, Play.Heard("ad video"));
        // A Unity object converts to true while it still exists.
        Assert.True(locked);
        Assert.Equal(1, Count<IapPopUp>());
        Assert.False(PlayerPrefs.HasKey("Level2"));
        Assert.Equal(0, Play.Heard("sound hair/0"));

        // Closing the store leaves the lock, lockBtn opens the store again, and mapBtn leaves for
        // MapPage.
        Play.Tap(Mini + "btnClose", 2);
        Assert.Equal(0, Count<IapPopUp>());
        Play.Tap(Lock + "lockBtn", 2);
        Assert.Equal(1, Count<IapPopUp>());
        Play.Tap(Lock + "mapBtn", 4);
        Assert.Equal(1, Play.Heard("scene MapPage"));
    }

    [Fact]
    public void RewardedVideoOpensTheLevelFor24Hours()
    {
        Play.Begin("Level2", 4);
        PluginManager.Instance.answerRewarded = true;
        Play.Tap(Mini + "btnVideo", 2);
        Assert.Equal(0, Count<ScenLockedController>());
        Assert.Equal(0, Count<IapPopUp>());
        // The Level2 key holds DateTime.Now.Ticks as a string taken at the unlock, which must fall
        // within the last minute.
        long ticks = long.Parse(PlayerPrefs.GetString("Level2"));
        Assert.InRange(DateTime.Now.Ticks - ticks, 0, TimeSpan.TicksPerMinute);
        Assert.Equal(1, Play.Heard("sound hair/0"));       // the page's removed action: voice and UI
        Assert.Equal(1, Play.Heard("sound UI/RopeSwing"));
        // Once unlocked the page's UI enters, with the map button moving to y -55.
        Assert.Equal(-55, HairPageManager.Instance.uiController.mapBtn.anchoredPosition.y, 1);

        // The Level2 scene is started again while the saved time is still fresh, so no lock
        // appears and the opening voice plays a second time.
        Engine.Start("Level2");
        Engine.Run(4);
        Assert.Equal(0, Count<ScenLockedController>());
        Assert.Equal(2, Play.Heard("sound hair/0"));
    }

    [Fact]
    public void BuyingAllLevelsRemovesTheLockAndUnlocksTheLevelTools()
    {
        Play.Begin("Level2", 4);
        // Page6 is switched on and one frame is stepped so that perfume3 shows its lock before the
        // purchase.
        Kit.Find(Page6).SetActive(true);
        Engine.Step();
        BaseTool perfume = Kit.Find(Page6 + "/perfume3").GetComponent<BaseTool>();
        Assert.True(Locked(perfume));

        // A paid Full_Level purchase stores all_level = 1, removes the level lock and frees the
        // level's tools (lockImg gone, dragging allowed).
        PluginManager.Instance.answerPaid = true;
        Play.Tap(Mini + "btnBuy", 2);
        Assert.Equal(1, Play.Heard("purchase Full_Level"));
        Assert.Equal(1, PlayerPrefs.GetInt("all_level"));
        Assert.Equal(0, Count<ScenLockedController>());
        Assert.Equal(1, Play.Heard("sound hair/0"));
        Assert.False(Locked(perfume));                         // HairPageManager.OnUnlockLevels
        Assert.True(perfume.drager.canDrag);
    }

    [Fact]
    public void LockedHairToolCannotBeDraggedAndOffersTheVideo()
    {
        // The level is unlocked in the setup callback, so only the tool's own lock stands in the
        // way.
        Play.Begin("Level2", 4, () => UnlockManager.instance.SaveMapSceneUnlocked("Level2"));
        Kit.Find(Page6).SetActive(true);
        Engine.Step();
        GameObject perfume = Kit.Find(Page6 + "/perfume3"), hair = Kit.Find("viewController/hair");
        Vector3 home = perfume.transform.position;
        Vector2 a = Kit.ScreenPoint(perfume), b = Kit.ScreenPoint(hair);
        // A manual press, one frame, then a move to the hair: the locked perfume must not move,
        // and its voice 11 never plays.
        Engine.PointerDown(perfume, a);
        Engine.Step();
        Play.Move(a, b, 10);
        Assert.Equal(home, perfume.transform.position);
        Engine.PointerUp();
        Engine.Run(1);
        Assert.Equal(0, Play.Heard("sound hair/11"));

        // Tapping the locked tool opens the store, and an unrewarded video there keeps lockImg and
        // canDrag false.
        Play.Tap(perfume, 2);
        Play.Tap(Mini + "btnVideo", 2);
        Assert.Equal(1, Play.Heard("ad video"));
        Assert.True(Locked(perfume.transform));
        Assert.False(perfume.GetComponent<UGUIDrag>().canDrag);
    }

    // The dress-up page's locked items: tapped while locked they do nothing of their own.
    [Fact]
    public void LockedItemsVideoAsksAnAdIapOpensTheStore()
    {
        Play.Begin("Level4", 4, () => UnlockManager.instance.SaveMapSceneUnlocked("Level4"));
        DressUIController ui = DressPageManager.Instance.uiController;
        // Passing true includes icons on inactive bars.
        ToolIconButton[] items = ui.GetComponentsInChildren<ToolIconButton>(true);
        // The video item is taken from an active bar so a tap reaches it, while the Iap item may
        // sit on a hidden bar that is shown further down.
        ToolIconButton video = items.First(i => i.lockType == ToolIconButton.LockType.Video && i.gameObject.activeInHierarchy);
        ToolIconButton iap = items.First(i => i.lockType == ToolIconButton.LockType.Iap);
        // clicks counts onClickEvent across all items, and taps on locked items must not raise it.
        int clicks = 0;
        foreach (ToolIconButton i in items)
            i.onClickEvent.AddListener(() => clicks++);

        Play.Tap(video.gameObject, 2);
        Assert.Equal(1, Play.Heard("ad video"));
        Assert.True(Locked(video));
        PluginManager.Instance.answerRewarded = true;
        // The rewarded video removes lockImg and saves a key under the item's id, still without a
        // click; only the next tap raises the click.
        Play.Tap(video.gameObject, 2);
        Assert.False(Locked(video));
        Assert.True(PlayerPrefs.HasKey(video.id));
        Assert.Equal(0, clicks);
        Play.Tap(video.gameObject, 2);
        Assert.Equal(1, clicks);                               // unlocked: it does its job

        // The bar holding the Iap item is shown so that the item can be tapped.
        ui.ShowSecondBar(ui.iconBars.First(b => b.GetComponentsInChildren<ToolIconButton>(true).Contains(iap)));
        Engine.Run(1);
        Assert.True(Locked(iap));
        Play.Tap(iap.gameObject, 2);
        Assert.Equal(1, Count<IapPopUp>());
        // An unpaid purchase leaves the Iap item locked and raises no click.
        Play.Tap("Canvas/IapPopUp(Clone)/container/btnBuy", 2);
        Assert.True(Locked(iap));
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void BuyingAllContentUnlocksThePageIcons()
    {
        Play.Begin("Level4", 4, () => UnlockManager.instance.SaveMapSceneUnlocked("Level4"));
        // The locked icons are gathered before the purchase and checked again after it.
        ToolIconButton[] locked = Object.FindObjectsOfType<ToolIconButton>().Where(Locked).ToArray();
        Assert.NotEmpty(locked);
        // The shop type is set after Show returns and before the 2 s run in which the pop-up
        // opens.
        BasePopUp.Show<IapPopUp>("IapPopUp").shopType = IapPopUp.IapShopType.Full_Decora;
        Engine.Run(2);
        PluginManager.Instance.answerPaid = true;
        Play.Tap("Canvas/IapPopUp(Clone)/container/btnBuy", 2);
        Assert.Equal(1, Play.Heard("purchase Full_Decora"));
        Assert.Equal(1, PlayerPrefs.GetInt("all_content"));
        Assert.DoesNotContain(locked, Locked);                 // DressPageManager.OnUnlockContents
        Assert.Equal(0, Count<IapPopUp>());
    }

    [Fact]
    public void StoreUnpaidChangesNothingAndCloses()
    {
        // Buying unpaid from the home store logs the purchase for the store's type, leaves the
        // store open and does not store full_version.
        Play.Begin("HomePage", 4);
        Play.Tap("Canvas/storeBtn", 2);
        IapPopUp store = Object.FindObjectOfType<IapPopUp>();
        Play.Tap("Canvas/IapPopUp(Clone)/container/btnBuy", 2);
        Assert.Equal(1, Play.Heard("purchase " + store.shopType));
        Assert.True(store);
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());
        Assert.False(PlayerPrefs.HasKey("full_version"));
        Play.Tap("Canvas/IapPopUp(Clone)/container/btnClose", 2);
        Assert.Equal(0, Count<IapPopUp>());
    }

    // UnlockManager's rules: the level, a Video and an Iap side icon (content), a Video tool (levels), an Iap tool (content).
    [Fact]
    public void UnlockRulesForFullLevelsContentAndVideoTime()
    {
        // old is 25 hours back, past the 24-hour window of a video unlock, while now lies inside
        // it.
        long now = DateTime.Now.Ticks, old = DateTime.Now.AddHours(-25).Ticks;
        string[] ids = { "Level3", "icon_v", "icon_i", "tool_v", "tool_i" };
        // Each row sets one flag to 1 or saves one time under every id; the letters are Level3,
        // icon_v, icon_i, tool_v and tool_i. all_level frees the level and the Video tool,
        // all_content frees both icons and the Iap tool, and a fresh time frees every video-type
        // one but no Iap.
        foreach ((string key, long ticks, string expect) in new[] { ("", 0L, "FFFFF"), ("full_version", 0L, "TTTTT"),
            ("all_level", 0L, "TFFTF"), ("all_content", 0L, "FTTFT"), ("", now, "TTFTF"), ("", old, "FFFFF") })
        {
            // Each row calls Play.Setup before writing its own keys.
            Play.Setup();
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
            // key and ticks are prefixed to both sides so that a failing row names itself in the
            // assert message.
            Assert.Equal(key + ticks + expect, key + ticks + got);
        }
    }

    static ToolIconButton Icon(string id, ToolIconButton.LockType type)
    {
        // A bare object carries only the component, its id and its lock type, with none of the
        // page around it.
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
        // The Video tool gets Full_Level and the Iap tool gets Full_Decora, in line with all_level
        // and all_content each freeing one of them in the table.
        tool.iapShopType = shop;
        return tool;
    }
}
