/*
 * Coordinates the map page. Awake publishes the instance as a static, Init initialises the view
 * and UI controllers, and when loading ends it enters the map module, may prompt for a rating, and
 * starts the UI coroutine.
 */
using Alrolia;
using UnityEngine;

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;

    [Space]
    public MapPageViewController viewController;
    public MapUIController uiController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        // The flag is false only when the static home flag is set. Resetting that flag here means
        // the next entry passes true unless the flag is set again.
        bool isNewwaveAb = true;
        if(HomePageManager.m_isEnteredHome)
        {
            HomePageManager.m_isEnteredHome = false;
            isNewwaveAb = false;
            AudioManager.Instance.PlaySoundEffect("Map/0");
        }
        ModuleManager.Instance.EnterModule("tabtale_map", isNewwaveAb);

        int comCnt = UnlockManager.instance.GetLvCompleteCount();
        // Prompts on completion counts 4, 8, 12 and so on, but never at 0 and never once the
        // rating has been recorded as used.
        if (comCnt > 0 && comCnt % 4 == 0 && !UnlockManager.instance.GetRateused())
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }

        StartGameView();
    }

    public void StartGameView()
    {
        // The coroutine runs on uiController, so it is tied to that component.
        uiController.StartCoroutine(uiController.ShowUI());
    }

    protected override void OnUnlockFull()
    {

    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }
}
