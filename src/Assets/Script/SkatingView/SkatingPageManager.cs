/*
 * Sets itself as the static Instance on Awake. When loading is removed it enters a module, plays a
 * sound and starts the UI coroutine. ChangeToPracticePage hides the hint and OK button, then runs
 * a black-fade transition that removes the dressing view and hands control to the view
 * controller's practice game.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class SkatingPageManager : GamePageManager {
    public static SkatingPageManager Instance;
    public SkatingViewController viewController;
    public DressView dressView;
    public SkatingUIController uiController;
    public Image blackLayer;
    void Awake() {
        Instance = this;
    }
    protected override void Init() {

    }

    protected override void OnLoadingRemoved() {
        Alrolia.ModuleManager.Instance.EnterModule("tabtale_minigame_rollerskatingpractise");
        AudioManager.Instance.PlaySoundEffect("practice/0");
        uiController.StartCoroutine(uiController.ShowUI());
    }

    public void ChangeToPracticePage()
    {
        uiController.HideHandTip();
        uiController.okBtn.gameObject.SetActive(false);
        // The transition runs only if all three references are assigned; otherwise the page stays
        // as it is.
        if (dressView && viewController && blackLayer)
		{
            StartCoroutine(TurnPage());
        }
    }

	System.Collections.IEnumerator TurnPage()
	{
		// Moving the layer to last sibling draws it above the other UI while it fades.
		blackLayer.transform.SetAsLastSibling();
		blackLayer.gameObject.SetActive(true);
		yield return blackLayer.DOFade(1, 1f).WaitForCompletion();
        // The dress view is destroyed while the screen is fully black, so the swap is hidden.
        Destroy(dressView.gameObject);
        // A duration of 0 places the model at local x -6 immediately. StartSkatingGame later
        // tweens it back to x 0 over 0.5 s.
        viewController.modelController.transform.DOLocalMoveX(-6,0);
		yield return blackLayer.DOFade(0, 1f).WaitForCompletion();
		blackLayer.gameObject.SetActive(false);
        viewController.ReadyPracticeGame();
    }
}
