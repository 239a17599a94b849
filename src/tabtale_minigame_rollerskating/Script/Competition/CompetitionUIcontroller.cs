/*
 * Drives the competition screen's HUD. ShowUI slides in the map button and progress bar, then
 * starts the game on the view controller. ChangeToMapScene pauses the game behind a confirm popup,
 * loading the map page on yes and resuming on no. ShowRankPopup ends a run by opening the ranking
 * popup after a delay. The hand tip is a looping tween sequence kept in m_HandTipQue so it can be
 * replaced or stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CompetitionUIcontroller : MonoBehaviour
{
    public RectTransform mapBtn;
    public RectTransform okBtn;
    public RectTransform handTip;
    public RectTransform progressbar;
    
    /// <summary>
    /// Kept so that ShowHandTip and HideHandTip can kill the previous loop before starting a new
    /// one or hiding.
    /// </summary>
    Sequence m_HandTipQue;

    private void Awake()
    {
    }

    public void UnlockToolsAndDecoras()
    {
    }

    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            // Passing true includes inactive children, so hidden icons are unlocked too.
            foreach(var t in icons.GetComponentsInChildren<ToolIconButton> (true))
            {
                t.Unlock();
            }
        }
    }

    public void UnlockLevels()
    {
    }
	
    public void Init()
    {
    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        // The colour is reset to opaque white because a killed loop may have left the image faded
        // out.
        handTip.GetComponentInChildren<UnityEngine.UI.Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<UnityEngine.UI.Image>().DOFade(1,0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<UnityEngine.UI.Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // -1 loops forever: fade in over 0.2 s, move over "during", fade out over 0.2 s, then
        // pause 0.2 s; for example, during = 1 gives a 1.6 s cycle.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI()
    {
        // Order matters: the map button drops at 0.1 s, the bar at 0.3 s, and the game starts at
        // 0.7 s, once the bar's 0.4 s slide has finished.
        yield return new WaitForSeconds(0.1f);

        mapBtn.DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutQuad);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        yield return new WaitForSeconds(0.2f);
        ShowProgressBar();
        yield return new WaitForSeconds(0.4f);
        CompetitionPageManager.Instance.viewController.StartSkatingGame();

    }

    public void ShowProgressBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        progressbar.DOAnchorPosY(-50, 0.4f).SetEase(Ease.OutQuad);
    }
    public void HideProgressBar()
    {
        progressbar.DOAnchorPosY(60, 0.4f).SetEase(Ease.OutCubic);
    }

    public void ShowOkBtn() {
        okBtn.gameObject.SetActive(true);
    }

    public void ChangeToMapScene()
    {
        // Pausing first stops the timer and cell spawning while the popup is up.
        CompetitionPageManager.Instance.viewController.PauseGame();
        var popUpContoller = ConfirmPopUpController.CreateAlert();
        popUpContoller.Show(string.Empty, (bool flag) =>
        {
            if(flag)
            {
                Loading.Create("MapPage");
            }
            else
            {
                CompetitionPageManager.Instance.viewController.ResumeGame();
            }
        }
        );
    }

    public void ShowRankPopup(float ratio)
    {
        AudioManager.Instance.PlaySoundEffect("competition/1");
        // The 2.5 s wait lets the sound play before the popup appears; closing the popup returns
        // to the map page.
        DOTween.Sequence().AppendInterval(2.5f).AppendCallback(() =>
        {
            var rank = BasePopUp.Show<RankingPopUp>("RankingPopUp");
            rank.scoreRatio = ratio;
            rank.onCloseEvent.AddListener(() =>
            {
                Loading.Create("MapPage");
            });
        });
    }
}
