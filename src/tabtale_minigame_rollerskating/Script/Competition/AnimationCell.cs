/*
 * Extends Cell into a hold-to-score cell. Ready mirrors the lines graphic to suit the cell's
 * quadrant and flies the ball in from a random corner. OnLineOpenEnd opens the perfect window, and
 * OnTouchDown starts looping rating text while the pointer is held. OnTouchUp, or
 * OnLineLastClickTime with no pointer held, greys the cell out as a miss. OnLineCloseEnd marks
 * success, fires the success and destroy callbacks with the grid slot, and destroys the cell;
 * m_isTouching and m_bPlayeFailed are shared by the touch handlers and these timing hooks.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
public class AnimationCell : Cell
{
    public RectTransform lines;
    public Animator circleAnimator;
    /// <summary>
    /// CompetitionViewController sets this to 1–5 and also uses it to pick the cell sprite at index
    /// ID − 1.
    /// </summary>
    public int m_animationID;
    public void SetCellSprite(Sprite sp)
    {
        ball.sprite = sp;
    }

    /// <summary>
    /// Set only while the pointer is held down; OnLineLastClickTime reads it to decide on a miss.
    /// </summary>
    bool m_isTouching = false;
    /// <summary>
    /// Guards PlayFailedEffect so the greying and miss sounds run at most once, even when both
    /// OnTouchUp and OnLineLastClickTime fire.
    /// </summary>
    bool m_bPlayeFailed = false;
    public override void Ready()
    {
        // Quadrant test on local position. Upper-left keeps the default scale; the other quadrants
        // flip lines on x, y or both. For example, grid slot 15 sits at (175, -175), so both axes
        // flip, while slot 5 at (-75, 75) is left as is.
        Vector3 pos = transform.localPosition;
        if (pos.x > 0 && pos.y > 0)
        {
            lines.localScale = new Vector3(-1, 1, 1);
        }
        else if (pos.x < 0 && pos.y > 0)
        {

        }
        else if (pos.x < 0 && pos.y < 0)
        {
            lines.localScale = new Vector3(1, -1, 1);
        }
        else if (pos.x > 0 && pos.y < 0)
        {
            lines.localScale = new Vector3(-1, -1, 1);
        }
        StartCoroutine(ShowAnimationCell());
    }
    IEnumerator ShowAnimationCell()
    {
        // Unlike the base Ready, there is no circle shrink or state timing here: the ball only
        // scales up and travels from its corner to the centre over 1.2 s.
        RandomBallPosition();
        ball.gameObject.SetActive(true);
        ball.transform.DOScale(1, 1.2f).SetEase(Ease.Linear);
        yield return ball.transform.DOLocalMove(Vector3.zero, 1.2f).SetEase(Ease.Linear).WaitForCompletion();
    }

    public void OnLineOpenEnd()
    {
        // Reuses the base perfect flag, so PlayTextAnimation picks "perfect" for a press made
        // after this point.
        m_isPerfectTimeClick = true;
    }
    public void OnLineLastClickTime()
    {
        // Reaching the last click time without a held pointer counts as a miss.
        if (!m_isTouching)
        {
            PlayFailedEffect();
        }

    }

    void PlayFailedEffect()
    {
        if (m_bPlayeFailed)
        {
            return;
        }
        m_bPlayeFailed = true;
        StopTextAnimation();
        circleAnimator.enabled = false;
        circle.gameObject.SetActive(false);
        // Turning off raycasts on the root image stops further presses on this cell.
        GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        UnityEngine.UI.Image[] imags = GetComponentsInChildren<UnityEngine.UI.Image>();
        foreach (var image in imags)
        {
            // Fully transparent images are skipped so hidden parts stay hidden; every visible
            // image is tinted grey.
            if (image.color.a != 0)
                image.color = new Color32(148, 148, 148, 255);
        }
        RectTransform miss = transform.Find("text/miss") as RectTransform;
        if (miss)
        {
            AudioManager.Instance.PlaySoundEffect("competition/miss");
            AudioManager.Instance.PlaySoundEffect("competition/audience_miss");
            miss.gameObject.SetActive(true);
            miss.DOScale(1, 0.5f).SetEase(Ease.OutQuad).OnComplete(()=> {
                miss.gameObject.SetActive(false);
            });
        }
    }

    public void OnLineCloseEnd()
    {
        StopTextAnimation();
        m_isSuccess = true;
        if (m_onSuccessCall != null)
        {
            m_onSuccessCall(m_posID);
        }
        if (m_onDestroyCall != null)
        {
            m_onDestroyCall(PosID);
        }
        Destroy(gameObject);
    }
    public void OnTouchDown()
    {
        PlayTextAnimation();
        m_isTouching = true;
        circle.gameObject.SetActive(true);
        circleAnimator.enabled = true;
    }

    public void OnTouchUp()
    {
        // Releasing is always treated as a miss here; the guard in PlayFailedEffect keeps the
        // effect from running twice.
        GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        m_isTouching = false;
        PlayFailedEffect();
    }
    /// <summary>
    /// Loops: each text's completion resets its scale to zero and calls PlayTextAnimation again, so
    /// a rating keeps popping until StopTextAnimation kills the tweens. The perfect flag and the
    /// random good/cool choice are re-evaluated on every round, and the music call repeats each
    /// round.
    /// </summary>
    void PlayTextAnimation()
    {
        AudioManager.Instance.PlayMusic("competition/star_pick_up");
        if (m_isPerfectTimeClick)
        {
            RectTransform perfect = transform.Find("text/perfect") as RectTransform;
            perfect.gameObject.SetActive(true);
            perfect.DOScale(1, 0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                perfect.localScale = Vector3.zero;
                PlayTextAnimation();
            });
        }
        else
        {
            string goodtext = "good";
            int t = UnityEngine.Random.Range(0, 2);
            if (t == 1)
            {
                goodtext = "cool";
            }
            RectTransform good =  transform.Find("text/"+ goodtext) as RectTransform;
            good.gameObject.SetActive(true);
            good.DOScale(1, 0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                good.localScale = Vector3.zero;
                PlayTextAnimation();
            });


        }
    }

    /// <summary>
    /// DOKill on each text stops the completion callbacks that would otherwise restart the loop;
    /// each text is then hidden.
    /// </summary>
    void StopTextAnimation()
    {
        AudioManager.Instance.StopMusicByPath("competition/star_pick_up");
        RectTransform perfect = transform.Find("text/perfect") as RectTransform;
        perfect.DOKill();
        perfect.gameObject.SetActive(false);

        RectTransform cool = transform.Find("text/cool") as RectTransform;
        cool.DOKill();
        cool.gameObject.SetActive(false);

        RectTransform good = transform.Find("text/good") as RectTransform;
        good.DOKill();
        good.gameObject.SetActive(false);
    }
}
