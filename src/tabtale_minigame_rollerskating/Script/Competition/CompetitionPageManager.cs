/*
 * Singleton page for the competition. Awake stores the instance that the other competition scripts
 * reach. Once loading is removed, the page enters the module, shows the "Level5" scene lock, and
 * then shows a start popup. Closing that popup starts CompetitionUIcontroller.ShowUI, which leads
 * into the game.
 */
using UnityEngine;
using Alrolia;

public class CompetitionPageManager : GamePageManager
{
    public static CompetitionPageManager Instance;

    public CompetitionViewController viewController;
    public CompetitionUIcontroller uiController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("tabtale_minigame_rollerskating", false);
        ShowSceneLock("Level5", () =>
            {
                AudioManager.Instance.PlaySoundEffect("competition/0");
                ShowPromptPopup();
            }
        );
    }

    private void ShowPromptPopup()
    {
        var popup = BasePopUp.Show<BasePopUp>("StartCompetiotionPopUp");
        popup.onCloseEvent.AddListener(() =>
        {
            uiController.StartCoroutine(uiController.ShowUI());
        });
    }
}
