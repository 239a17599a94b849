/*
 * Drives the makeup page's menu UI. It plays the intro slide-in of the buttons and the page strip,
 * and swaps which bar fills the second-bar slot. It stops tool jumps from overlapping, plays each
 * numbered tool voice once, and toggles the prev, next and OK buttons by page. Init and
 * UnlockToolsAndDecoras both walk the non-null entries of barIcons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class MakeupUIController : MonoBehaviour
{

    [Header("Menu")]
    public RectTransform mapBtn;
    public RectTransform okBtn;
    public RectTransform prevBtn;
    public RectTransform nextBtn;
    [Space]
    public RectTransform firstBar;
    public RectTransform secondBar;
    public RectTransform m_SecondContent;
    public RectTransform m_pageContent;
    public RectTransform[] barIcons;
    /// <summary>
    /// One flag per voice id 1 to 8, indexed by voiceId - 1, so id 8 uses the last slot.
    /// </summary>
    private bool[] m_playedArray = new bool[8];
    /// <summary>
    /// Set while a JumpTool tween runs so further jumps are ignored until its OnComplete clears it.
    /// </summary>
    private bool isJumping = false;

    public void Init()
    {
        foreach (var item in barIcons)
        {
            if (item != null)
            {
                SetToolIconsClickSound(item);
            }
        }
    }

    public void UnlockToolsAndDecoras()
    {
        foreach (var item in barIcons)
        {
            if (item != null)
            {
                UnlockToolIcons(item);
            }
        }
    }

    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            var comps = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (var comp in comps)
            {
                comp.Unlock(false);
            }
        }
    }

    public void UnlockLevels()
    {
        var items = firstBar.GetComponentsInChildren<BaseTool>(true);
        foreach (var item in items)
        {
            // Only tools tagged Full_Level are unlocked here.
            if (item.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                item.Unlock();
            }
        }
    }

    void SetToolIconsClickSound(RectTransform icons)
    {
        if (icons)
        {
            var comps = icons.GetComponentsInChildren<UITouchScale>(true);
            foreach (var comp in comps)
            {
                // Each button's own sound is cleared and replaced by the page manager's shared
                // click sound.
                comp.clickSound = null;
                comp.onTouchClick.AddListener(() =>
                {
                    GamePageManager.gamePageInstance.PlayClickIconsSound();
                });
            }
        }
    }

    public IEnumerator ShowUI()
    {
        // Input stays blocked for the whole intro and is released only after the last tween
        // completes.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0.1f);
        // The page strip starts one full width to the left, then scrolls linearly to x = -384 over
        // 2 seconds.
        m_pageContent.anchoredPosition = new Vector2(-m_pageContent.sizeDelta.x, 0);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        yield return mapBtn.DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutBack).WaitForCompletion();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        yield return nextBtn.DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return m_pageContent.DOAnchorPosX(-384, 2f).SetEase(Ease.Linear).WaitForCompletion();
        BlockLayer.Remove();
    }

    public void HideFirstBar(float delay = 0, Action callBack = null)
    {
        // Killing any running tween first keeps two calls from fighting; the callback runs only
        // when the hide tween completes.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosY(-220, 0.4f).SetDelay(delay).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            // Only the first child is parked: it is moved back under this object, placed
            // off-screen at 2000,2000 and deactivated so it can be shown again later.
            var child = m_SecondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    public void ShowSecondBar(RectTransform bar)
    {
        // Content is rebuilt only when the slot is empty or holds a different bar; showing the
        // same bar again just slides the panel in.
        if (m_SecondContent.childCount == 0 || bar != m_SecondContent.GetChild(0) as RectTransform)
        {
            ClearSecondBarContent();
            bar.gameObject.SetActive(true);
            bar.SetParent(m_SecondContent);
            bar.localScale = Vector3.one;
            // The bar starts half its own height up and eases down to y = 0, e.g. a bar 300 tall
            // drops from 150; the content height is matched to the bar.
            bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
            m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
            m_SecondContent.anchoredPosition = Vector2.zero;

            bar.DOKill();
            bar.DOAnchorPosY(0, 0.75f).SetEase(Ease.InOutSine);
        }
        secondBar.gameObject.SetActive(true);
        secondBar.DOLocalMoveX(-170, 0.2f).SetEase(Ease.OutBack);
    }

    public void HideSecondBar()
    {
        secondBar.DOLocalMoveX(10, 0.2f).SetEase(Ease.InBack);
    }

    void AfterCloseSencondBar()
    {
    }

    public void PlayToolVoice(int voiceId)
    {
        // An id of 0 or less is ignored, and a played id stays silent for the life of this
        // component.
        if (voiceId > 0 && !m_playedArray[voiceId - 1])
        {
            m_playedArray[voiceId - 1] = true;
            AudioManager.Instance.PlaySoundEffect(string.Format("makeup/{0}", voiceId));
        }
    }

    public void JumpTool(RectTransform tool)
    {
        if (tool != null && !isJumping)
        {
            var container = tool.parent.GetComponent<UGUIDrag>();
            // The jump needs a parent UGUIDrag that allows dragging, and it lands back on the same
            // local position.
            if (container && container.canDrag)
            {
                isJumping = true;
                tool.DOLocalJump(tool.localPosition, 20, 2, 0.4f).OnComplete(()=>
                {
                    isJumping = false;
                });
            }
        }
    }

    public void OnPageChange(PageView pageView)
    {
        // Page 0 shows only next, page 7 shows prev and OK, and every other page shows prev and
        // next.
        if (pageView.currentPage == 0)
        {
            prevBtn.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(true);
            okBtn.gameObject.SetActive(false);
        }
        else if (pageView.currentPage == 7)
        {
            prevBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(false);
            okBtn.gameObject.SetActive(true);
        }
        else
        {
            prevBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(true);
            okBtn.gameObject.SetActive(false);
        }
    }
}
