/*
 * Sets itself as the static Instance on Awake and initialises its view and UI controllers in Init.
 * When loading is removed it enters a module and shows a scene lock; that lock's callback starts
 * the UI coroutine and plays a sound. Unlock hooks forward to the UI controller, and
 * CheckLevelComplete returns false for every input.
 */
using UnityEngine;
/// <summary>
/// Hair page manager.
/// </summary>
public class HairPageManager : GamePageManager {
    public static HairPageManager Instance;
    public HairViewController viewController;
    public HairUIController uiController;
    [HideInInspector]
    public int m_pageId = 1;

    void Awake() {
        Instance = this;
    }
    protected override void Init() {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved() {
        Alrolia.ModuleManager.Instance.EnterModule("tabtale_core_hairsalon");
        ShowSceneLock("Level2", () => {
            uiController.StartCoroutine(uiController.ShowUI());
            AudioManager.Instance.PlaySoundEffect("hair/0");
        });
    }

    protected override void OnUnlockContents() {
        uiController.UnlockToolsAndDecoras();
    }

    protected override void OnUnlockLevels() {
        uiController.UnlockLevels();
    }
    protected override void OnUnlockFull() {
    }

    protected override void OnUnlockNoAds() {
    }

    public bool CheckLevelComplete(bool showChangeAnim = true) {
        return false;
    }
}
