/*
 * Runs a level's on-screen menus with DOTween tweens. It slides the map button and the first tool
 * bar into view, and it swaps one detail panel at a time into the second bar's content holder. It
 * also pages the first bar through children named "Page1", "Page2" and so on, and loops a finger
 * hint between two points. Init hides the second bar and routes each icon's click to the page
 * manager's sound. A flag array lets each tool voice play at most once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

/// <summary>
/// 关卡的UI菜单
/// </summary>
public class HairUIController : MonoBehaviour
{
    [Header("Menu")]
    public RectTransform mapBtn;
	public RectTransform nextBtn;
    public RectTransform okBtn;
    public RectTransform firstBar;
    public RectTransform secondBar;
    public RectTransform m_SecondContent;         //这个界面存放所有工具的详细界面
     
    public int m_curPage = 1;
    public RectTransform[] barIcons;        //用来存放第二个工具菜单详细介绍的界面

    public RectTransform handTip;           // 手指提示

    private Sequence m_HandTipQue;
    /// <summary>
    /// Indexed by voiceId minus one, so ids 1 to 11 map to slots 0 to 10.
    /// </summary>
    private bool[] m_playedArray = new bool[11];

    public void Init()
    {
        secondBar.gameObject.SetActive(false);
        foreach (RectTransform r in barIcons)
        {
            if(r != null)
            {
                SetToolIconsClickSound(r);
            }
        }
    }

    public void UnlockToolsAndDecoras()
    {
        foreach (RectTransform r in barIcons)
        {
            if (r != null)
            {
                UnlockToolIcons(r);
            }
        }
    }

    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (var tool in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                tool.Unlock(false);
            }
        }
    }

    public void UnlockLevels() {
        foreach (var tool in firstBar.GetComponentsInChildren<BaseTool>(true)) {
            if (tool.iapShopType == IapPopUp.IapShopType.Full_Level) {
                tool.Unlock();
            }
        }
    }

    #region 工具拖动－点击的相应音效
    void SetToolIconsClickSound(RectTransform icons)
    {
        if (icons)
        {
            foreach (var tool in icons.GetComponentsInChildren<UITouchScale>(true))
            {
                // With the icon's own clip cleared, a click plays only the page manager's sound.
                tool.clickSound = null;
                tool.onTouchClick.AddListener(() => {
                    GamePageManager.gamePageInstance.PlayClickIconsSound();
                });
            }
        }
    }
    #endregion

    #region 界面移动动画
    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);
        mapBtn.DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
    }
    #endregion

    #region 手指提示
    public void HideHandTip()
    {
        // Kills the sequence without completing it, so the hand is hidden wherever it stopped.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during, int loops = -1)
    {
        // Killing the old sequence first keeps two sequences from moving the hand at once when the
        // hint is restarted.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Moves the hand last among its siblings so it draws over them.
        handTip.transform.SetAsLastSibling();

        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // -1 repeats forever. Each loop fades in for 0.2s, moves for `during`, fades out for 0.2s
        // and waits 0.2s, so a `during` of 1 gives a 1.6s cycle.
        m_HandTipQue.SetLoops(loops);
        m_HandTipQue.Play();
    }
    #endregion

    #region 显示和隐藏二级菜单
    void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            // Only child 0 counts as the shown panel. It goes back under this controller, parked
            // at (2000, 2000) and hidden.
            RectTransform old = m_SecondContent.GetChild(0) as RectTransform;
            old.SetParent(transform);
            old.anchoredPosition = new Vector2(2000, 2000);
            old.gameObject.SetActive(false);
        }
    }
    public void ShowSecondBar(RectTransform bar)
    {
        // If the requested panel is already child 0, the swap is skipped and the bar only slides
        // in again.
        if (m_SecondContent.childCount == 0 || bar != m_SecondContent.GetChild(0) as RectTransform)
        {
            ClearSecondBarContent();
            bar.gameObject.SetActive(true);
            bar.SetParent(m_SecondContent);
            bar.localScale = Vector3.one;
            // The panel starts half its height up and eases to y 0 over 0.75s. A 400-high panel
            // starts at y 200, and the content holder takes its height.
            bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
            m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
            m_SecondContent.anchoredPosition = Vector2.zero;

            bar.DOKill(false);
            bar.DOAnchorPosY(0, 0.75f).SetEase(Ease.InOutSine);
        }

        secondBar.gameObject.SetActive(true);
        // -170 is the shown x. HideSecondBar slides back to 10 but leaves the bar active.
        secondBar.DOLocalMoveX(-170, 0.2f).SetEase(Ease.OutBack);
    }
    public void HideSecondBar()
    {
        secondBar.DOLocalMoveX(10, 0.2f).SetEase(Ease.InBack);
    }
    #endregion

    #region 显示第一级菜单
    public void ShowFirstBar(float delay = 0f, System.Action callBack = null)
    {
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, delay);
        // The callback runs only after the delayed slide to y 95 completes. The sound uses the
        // same delay.
        firstBar.DOAnchorPosY(95, 0.4f).SetEase(Ease.OutBack).SetDelay(delay).OnComplete(() => {
            if (callBack != null) {
                callBack();
            }
        });
        

        
    }
    #endregion

    void AfterCloseSencondBar()
    {
    }

    #region 切换底部工具菜单
    public void ChangeNextPage()
    {
        HideSecondBar();
        // From page 1 this looks up "Page1" and "Page2". If either is missing nothing moves, but
        // the next button is still hidden.
        int nextPage = m_curPage + 1;
        RectTransform curPage = firstBar.Find(string.Format("Page{0}", m_curPage)) as RectTransform;
        RectTransform nextTransform = firstBar.Find(string.Format("Page{0}", nextPage)) as RectTransform;
        if (curPage != null && nextTransform != null)
        {
            m_curPage = nextPage;
            // The block layer stays up through the 1s slide, while the old page leaves to -768 and
            // the new one enters from 768. It is removed on completion.
            BlockLayer.Show("BlockLayer2");
            AudioManager.Instance.PlaySoundEffect("UI/swipe_left", 1, 0);
            curPage.DOLocalMoveX(-768, 1).SetEase(Ease.Linear);
            nextTransform.transform.localPosition = new Vector3(768, 0);
            nextTransform.gameObject.SetActive(true);
            nextTransform.DOLocalMoveX(0, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                curPage.gameObject.SetActive(false);
                BlockLayer.Remove(0);
            });
        }
        nextBtn.gameObject.SetActive(false);
    }
    #endregion

    public void ShowNextBtn()
    {
        nextBtn.gameObject.SetActive(true);
    }
    public void ShowOkBtn()
    {
        okBtn.gameObject.SetActive(true);
    }

    public void PlayToolVoice(int voiceId)
    {
        // An id of 0 or 12 is ignored. Id 3 plays "hair/3" the first time, and later calls with 3
        // do nothing.
        if(voiceId > 0 && voiceId <= m_playedArray.Length && !m_playedArray[voiceId - 1]) {
            m_playedArray[voiceId - 1] = true;
            AudioManager.Instance.PlaySoundEffect(string.Format("hair/{0}", voiceId), 1, 0);
        }
    }
}
