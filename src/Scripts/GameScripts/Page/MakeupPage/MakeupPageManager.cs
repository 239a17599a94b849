/*
 * Entry point of the makeup page. In Awake it sets the static Instance and starts preloading hair,
 * and Init prepares the UI controller before the view. Once loading is removed, it enters its
 * module and shows the level lock; the UI is shown and the intro sound played only in the lock's
 * callback. The content and level unlock hooks forward to the UI controller.
 */
using DG.Tweening;
using Alrolia;
using UnityEngine;

/// <summary>
/// Makeup - SPA page
/// </summary>
public class MakeupPageManager : GamePageManager
{
    public static MakeupPageManager Instance;

    public MakeupViewController viewController;

    public MakeupUIController uiController;

    void Awake()
    {
        Instance = this;

        viewController.PreloadHair();
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("tabtale_core_makeup", false);

        ShowSceneLock("Level3", () =>
        {
            uiController.StartCoroutine(uiController.ShowUI());

            AudioManager.Instance.PlaySoundEffect("makeup/0");
        });
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolsAndDecoras();
    }
    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }
    protected override void OnUnlockFull()
    {

    }
    protected override void OnUnlockNoAds()
    {

    }
}
