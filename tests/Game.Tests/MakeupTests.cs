// Level3, make-up: a run behind the level lock, and the rules it rests on.
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the Level3 make-up scene through Play's helpers, and each test starts from a reset with
/// its own data folder, which is where the file checks look. One test pages to the lipstick tools,
/// paints, cleans, paints again and finishes. It then checks the saved face picture, the move to
/// MapPage and the face kept across that load. The other test checks the page-button rule and
/// PerformKit's PNG save and load.
/// </summary>
public class MakeupTests
{
    const string Pages = "Canvas/uiController/firstBar/m_pageContent/";
    const string Lip = "viewController/model/makeup/Lipstick";

    /// <summary>
    /// Reads the stroke count under Lipstick/MainPainter, so the same helper serves the live face
    /// and the kept copy.
    /// </summary>
    static int Strokes(Transform makeup)
    {
        return makeup.Find("Lipstick/MainPainter").GetComponent<RenderTexturePainter>().strokes;
    }

    [Fact]
    public void MakeupRunSavesTheFacePictureAndKeepsTheFace()
    {
        string dir = Play.Begin("Level3", 3);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ScenLockedController>());
        MakeupViewController view = UnityEngine.Object.FindObjectOfType<MakeupViewController>();
        // Six next taps bring Page7's tools up; the tap after painting makes seven, and the rule
        // checked below shows OK at that point.
        for (int i = 0; i < 6; i++)
            Play.Tap("Canvas/uiController/nextBtn", 0.5f);
        Play.Tap(Pages + "Page7/singleLipstickTool", 0.5f);
        Play.Tap("Canvas/uiController/rightBar/secondBar/m_SecondContent/matte_lipIcons/content/matte_lip_2", 0.5f);
        Assert.Equal("makeup/lip/matte_lip/2.png", view.singleLipstickTool._lastTexture.name);

        Play.Drag(Pages + "Page7/singleLipstickTool", Lip, 1, 1);
        int painted = Strokes(view.makeup);
        Assert.True(painted > 0);
        // Cleansing must lower the count, and the repaint that follows leaves strokes for the kept
        // face to show.
        Play.Drag(Pages + "Page7/singleLipstickCleanser", Lip, 1, 1);
        Assert.True(Strokes(view.makeup) < painted);
        Play.Drag(Pages + "Page7/singleLipstickTool", Lip, 1, 1);

        Play.Tap("Canvas/uiController/nextBtn", 0.5f);
        Play.Tap("Canvas/uiController/okBtn", 3.5f);
        Assert.True(File.Exists(Path.Combine(dir, "MAKEUP_FACE.png")));
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        // A static field, so it outlives the load of MapPage.
        Transform kept = MakeupViewController.notdestroyMakeup;
        Assert.True(kept != null && Strokes(kept) > 0);
    }

    [Fact]
    public void PageChangeRuleAndPerformKitPng()
    {
        string dir = Play.Begin("Level3", 3);
        MakeupUIController ui = UnityEngine.Object.FindObjectOfType<MakeupUIController>();
        PageView pages = ui.firstBar.GetComponent<PageView>();
        // page: prev, next, OK shown
        foreach ((int page, bool prev, bool next, bool ok) in new[] { (0, false, true, false), (3, true, true, false), (7, true, false, true) })
        {
            // Setting currentPage and calling OnPageChange directly checks the rule without paging
            // through the bar.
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
        // Both loads are coroutines that finish during the 0.2 s run; the loaded texture is named
        // by its full path, and a missing file calls back with null.
        ui.StartCoroutine(PerformKit.LoadLocalImage(path, t => loaded = t));
        ui.StartCoroutine(PerformKit.LoadLocalImage(path + ".no", t => missing = t == null));
        Engine.Run(0.2f);
        Assert.Equal(200, loaded.width);
        Assert.Equal(path, loaded.name);
        Assert.True(missing);
    }
}
