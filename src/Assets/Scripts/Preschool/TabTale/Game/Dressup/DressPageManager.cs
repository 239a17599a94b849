/*
 * Runs the dress-up page: Init prepares the UI and the model, and once loading is removed it
 * enters the module and starts the UI intro and a voice line after the scene lock callback.
 * CheckCompleteAll turns the five step flags into bench check marks and shows the OK button.
 */
using UnityEngine;
using DG.Tweening;
using Alrolia;

public class DressPageManager : GamePageManager
{
    public static DressPageManager Instance;
    public ModelController modelController;
    public DressUIController uiController;

    bool isComplete = false;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        modelController.ShowDressup();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("tabtale_core_dressup");
        ShowSceneLock("Level4", ()=>
        {
            uiController.StartCoroutine(uiController.ShowUI());
            AudioManager.Instance.PlaySoundEffect("dressup/0");
        });
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolsAndDecoras();
    }

    protected override void OnUnlockLevels()
    {
    }

    protected override void OnUnlockFull()
    {
    }

    protected override void OnUnlockNoAds()
    {
    }

    public void CheckCompleteAll()
    {
        // isComplete keeps the OK button scale-in to a single time, while the bench marks below
        // are reapplied on every call.
        if(!isComplete && STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            isComplete = true;
            uiController.okBtn.DOScale(1, 0.2f);
        }

        // Step flags 1 to 5 map to bench indexes 0 to 4.
        if(STEP_1)
        {
            uiController.ShowBenchBtnOK(0);
        }
        if(STEP_2)
        {
            uiController.ShowBenchBtnOK(1);
        }
        if(STEP_3)
        {
            uiController.ShowBenchBtnOK(2);
        }
        if(STEP_4)
        {
            uiController.ShowBenchBtnOK(3);
        }
        if(STEP_5)
        {
            uiController.ShowBenchBtnOK(4);
        }
    }
}
