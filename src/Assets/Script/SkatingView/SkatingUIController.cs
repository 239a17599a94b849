/*
 * Drives the practice page UI: the map button, OK button, progress bar and a looping hand-tip
 * hint. Only one hint sequence exists at a time, because showing a new hint kills the previous
 * one. ChangeToMapScene pauses the game before asking for confirmation and resumes it if the
 * player declines.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class SkatingUIController : MonoBehaviour
{
	public RectTransform mapBtn;
	public RectTransform okBtn;

	public RectTransform handTip;
	/// <summary>
	/// The current looping hint sequence; it is replaced each time ShowHandTip is called.
	/// </summary>
	Sequence m_HandTipQue;

    public RectTransform progressbar;
    public Image bar;

    void Awake()
    {
        
    }

    public void UnlockToolsAndDecoras() {
	}

    void UnlockToolIcons(Transform icons)
    {
        if (icons)
            foreach (var icon in icons.GetComponentsInChildren<ToolIconButton>(true))
                icon.Unlock (false);
    }

    public void UnlockLevels()
    {
    }

    public void Init()
    {
    }

	public void HideHandTip()
	{
		
		m_HandTipQue.Kill ();
		handTip.gameObject.SetActive (false);
	}
	public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
	{
		// Killing the old loop first stops two hints from animating the same transform.
		m_HandTipQue.Kill ();
		handTip.gameObject.SetActive (true);
		// Resets the colour to opaque white, because an earlier loop may have left the alpha at 0.
		handTip.GetComponentInChildren<Image> ().color = Color.white;
		handTip.position = startPos;
		handTip.transform.SetAsLastSibling ();
		m_HandTipQue = DOTween.Sequence ();
		m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1,0.2f));
		// Each cycle is a 0.2 s fade in, the move, a 0.2 s fade out and a 0.2 s wait. With a 1.5 s
		// move that totals 2.1 s, repeated without end because of the -1 loop count.
		m_HandTipQue.Append(handTip.DOMove(endPos,during).SetEase(Ease.OutSine));
		m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0,0.2f));
		m_HandTipQue.AppendInterval (0.2f);
		m_HandTipQue.SetLoops (-1, LoopType.Restart);
		m_HandTipQue.Play ();
	}

    public IEnumerator ShowUI()
	{
		yield return new WaitForSeconds(0.1f);

		// After a 0.1 s delay, the map button slides to anchored y -55.
		mapBtn.DOAnchorPosY(-55,0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
    }

    public void ShowProgressBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Showing slides the bar to y -60; HideProgressBar moves it back to y 60.
        progressbar.DOAnchorPosY(-60, 0.4f).SetEase(Ease.OutBack);
    }

    public void HideProgressBar()
    {
        progressbar.DOAnchorPosY(60, 0.4f).SetEase(Ease.InBack);
    }

    public void SetProgress(float percent)
    {
        // Killing the running fill tween first makes the new percent replace it instead of
        // competing with it.
        bar.DOKill();
        bar.DOFillAmount(percent, 0.3f);
    }
    public void ShowOkBtn()
    {
        okBtn.gameObject.SetActive(true);
    }

    public void ChangeToMapScene()
    {
        SkatingPageManager.Instance.viewController.PauseGame();
        var confirm = ConfirmPopUpController.CreateAlert();
        // Confirm loads MapPage; cancel resumes the paused game.
        confirm.Show("", (bool flag) => {
            if (flag)
                Loading.Create("MapPage");
            else
                SkatingPageManager.Instance.viewController.ResumeGame();
        });
    }
}
