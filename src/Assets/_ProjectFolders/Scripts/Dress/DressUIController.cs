/*
 * Runs the dress-up menu UI. Init gives every tool icon under the icon bars a shared click sound
 * and docks the first bar into the second-bar slot. ShowSecondBar then swaps which bar sits in
 * m_SecondContent, parking the old one off-screen under this object and sliding the new one in.
 * Other methods unlock the icons, pop in the bench OK buttons and play each tool voice at most
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


public class DressUIController : MonoBehaviour
{
    [Header("Menu")]
    public RectTransform mapBtn;
    public RectTransform okBtn;

    public RectTransform secondBar;
    public RectTransform m_SecondContent;
    public RectTransform[] iconBars;
    public RectTransform[] benchOkArray;

    /// <summary>
    /// One flag per voice id 1 to 4; once a flag is set, PlayToolVoice skips that voice for the
    /// life of this component.
    /// </summary>
    private bool[] m_playedArray = new bool[4];

    public void Init()
    {
        foreach (RectTransform bar in iconBars)
        {
            SetToolIconsClickSound(bar);
        }

        ShowSecondBar(iconBars[0]);
    }

    private void SetToolIconsClickSound(RectTransform icons)
    {
        if (icons)
        {
            UITouchScale[] buttons = icons.GetComponentsInChildren<UITouchScale>(true);
            UITouchScale button;

            for (int i = 0; i < buttons.Length; i++)
            {
                button = buttons[i];
                // The button's own clickSound is cleared and the page manager's shared icon sound
                // is added as a click listener instead.
                button.clickSound = null;
                button.onTouchClick.AddListener(
                    delegate { GamePageManager.gamePageInstance.PlayClickIconsSound(); });
            }
        }
    }

    public void UnlockToolsAndDecoras()
    {
        foreach (RectTransform bar in iconBars)
        {
            UnlockToolIcons(bar);
        }
    }

    private void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            ToolIconButton[] icon = icons.GetComponentsInChildren<ToolIconButton>(true);

            foreach (ToolIconButton item in icon)
            {
                item.Unlock(false);
            }
        }
    }

    public void UnlockLevels()
    {
    }

    private void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            // ShowSecondBar docks one bar at a time, so child 0 is taken to be the current bar.
            RectTransform content = m_SecondContent.GetChild(0) as RectTransform;
            content.SetParent(transform);
            content.anchoredPosition = new Vector2(2000.0f, 2000.0f);
            content.gameObject.SetActive(false);
        }
    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);
        mapBtn.DOAnchorPosY(-55.0f, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1);
    }

    public void ShowSecondBar(RectTransform bar)
    {
        // Showing the bar that is already docked does nothing, so its slide-in tween is not
        // restarted.
        if (m_SecondContent.childCount == 0 || bar != (m_SecondContent.GetChild(0) as RectTransform))
        {
            ClearSecondBarContent();
            bar.gameObject.SetActive(true);
            bar.SetParent(m_SecondContent);
            bar.DOKill();
            bar.localScale = Vector3.one;
            // The bar starts half its height above rest and then slides down to 0; for a height of
            // 120 it starts at y 60.
            bar.anchoredPosition = new Vector2(0.0f, bar.sizeDelta.y * 0.5f);
            m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
            m_SecondContent.anchoredPosition = Vector2.zero;
            bar.DOAnchorPosY(0.0f, 0.75f).SetEase(Ease.InOutSine);
        }
    }

    public void HideSecondBar()
    {
    }

    public void PlayToolVoice(int voiceId)
    {
        // voiceId is 1-based: with four flags, ids 1 to 4 play and ids 0 or 5 are ignored.
        if (voiceId > 0 && voiceId <= m_playedArray.Length)
        {
            if (!m_playedArray[voiceId - 1])
            {
                m_playedArray[voiceId - 1] = true;
                AudioManager.Instance.PlaySoundEffect(string.Format("dressup/{0}", voiceId));
            }
        }
    }

    public void ShowBenchBtnOK(int idx)
    {
        if (idx >= 0 && idx < benchOkArray.Length)
        {
            RectTransform benchOk = benchOkArray[idx];
            if (benchOk)
            {
                // A scale below 0.5 counts as hidden, so the pop-in tween runs only for a button
                // that is not yet shown.
                if (benchOk.transform.localScale.x < 0.5f)
                {
                    benchOk.DOScale(1, 0.2f);
                }
            }
        }
    }
}
