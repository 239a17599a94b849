// Level3, make-up: a run behind the level lock, and the rules it rests on (issue 8).
using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MakeupTests
{
    const string Pages = "Canvas/uiController/firstBar/m_pageContent/";
    const string Lip = "viewController/model/makeup/Lipstick";

    static string Begin()
    {
        string dir = Path.Combine(Path.GetTempPath(), "makeup-" + Guid.NewGuid().ToString("N"));
        HostApp.Setup(dir);
        Engine.Start("Level3");
        Engine.Run(3);
        return dir;
    }

    static void Tap(string path)
    {
        GameObject go = Kit.Find(path);
        Assert.NotNull(go);
        Engine.PointerDown(go, Kit.ScreenPoint(go));
        Engine.Step();
        Engine.PointerUp();
        Engine.Run(0.5f);
    }

    // Drags the tool onto `to`, sweeps its box row by row for 1 s, releases.
    static void Drag(string tool, string to)
    {
        GameObject go = Kit.Find(tool), target = Kit.Find(to);
        Vector2 from = Kit.ScreenPoint(go), c = Kit.ScreenPoint(target), h = Kit.ScreenHalfSize(target);
        Engine.PointerDown(go, from);
        Engine.Step();
        for (int i = 1; i <= 60; i++)
        {
            Vector2 p = i <= 30 ? Vector2.Lerp(from, c, i / 30f)
                : c + new Vector2(h.x * ((i % 10) / 4.5f - 1), h.y * (1 - (i - 30) / 15f));
            Engine.PointerMove(p);
            Engine.Step();
        }
        Engine.PointerUp();
        Engine.Run(1);
    }

    static int Strokes(Transform makeup)
    {
        return makeup.Find("Lipstick/MainPainter").GetComponent<RenderTexturePainter>().strokes;
    }

    [Fact]
    public void MakeupRunSavesTheFacePictureAndKeepsTheFace()
    {
        string dir = Begin();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ScenLockedController>());
        MakeupViewController view = UnityEngine.Object.FindObjectOfType<MakeupViewController>();
        for (int i = 0; i < 6; i++)
            Tap("Canvas/uiController/nextBtn");
        Tap(Pages + "Page7/singleLipstickTool");
        Tap("Canvas/uiController/rightBar/secondBar/m_SecondContent/matte_lipIcons/content/matte_lip_2");
        Assert.Equal("makeup/lip/matte_lip/2.png", view.singleLipstickTool._lastTexture.name);

        Drag(Pages + "Page7/singleLipstickTool", Lip);
        int painted = Strokes(view.makeup);
        Assert.True(painted > 0);
        Drag(Pages + "Page7/singleLipstickCleanser", Lip);
        Assert.True(Strokes(view.makeup) < painted);
        Drag(Pages + "Page7/singleLipstickTool", Lip);

        Tap("Canvas/uiController/nextBtn");
        Tap("Canvas/uiController/okBtn");
        Engine.Run(3);
        Assert.True(File.Exists(Path.Combine(dir, "MAKEUP_FACE.png")));
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Transform kept = MakeupViewController.notdestroyMakeup;
        Assert.True(kept != null && Strokes(kept) > 0);
    }

    [Fact]
    public void PageChangeRuleAndPerformKitPng()
    {
        string dir = Begin();
        MakeupUIController ui = UnityEngine.Object.FindObjectOfType<MakeupUIController>();
        PageView pages = ui.firstBar.GetComponent<PageView>();
        // page: prev, next, OK shown
        foreach ((int page, bool prev, bool next, bool ok) in new[] { (0, false, true, false), (3, true, true, false), (7, true, false, true) })
        {
            pages.currentPage = page;
            ui.OnPageChange(pages);
            Assert.Equal(prev, ui.prevBtn.gameObject.activeSelf);
            Assert.Equal(next, ui.nextBtn.gameObject.activeSelf);
            Assert.Equal(ok, ui.okBtn.gameObject.activeSelf);
        }

        // a 200x200 region saved under the data folder, loaded back; a missing file gives null
        RenderTexture rt = RenderTexture.GetTemporary(768, 1024, 16, RenderTextureFormat.ARGB32);
        Assert.True(PerformKit.SaveRenderTextureToPNG(rt, "face", new Vector2(314, 562), new Vector2(200, 200)));
        string path = Path.Combine(dir, "face.png");
        Assert.True(File.Exists(path));
        Texture2D loaded = null;
        bool missing = false;
        ui.StartCoroutine(PerformKit.LoadLocalImage(path, t => loaded = t));
        ui.StartCoroutine(PerformKit.LoadLocalImage(path + ".no", t => missing = t == null));
        Engine.Run(0.2f);
        Assert.Equal(200, loaded.width);
        Assert.Equal(path, loaded.name);
        Assert.True(missing);
    }
}
