/*
 * A timed tap target on the competition grid. Ready runs ShowCell: a bounce, then the circle
 * shrinks and the ball flies in from a random corner, then a perfect window opens while the light
 * state shows. If the coroutine runs to the end, the cell shows "miss", calls the destroy callback
 * and destroys itself. A tap goes to OnClickButton, which stops that coroutine and reports
 * success; PlaySuccessEffect then shows a rating before the destroy callback and Destroy. The
 * owner supplies both callbacks and PosID, which is passed back so it can free the grid slot.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

public class Cell : MonoBehaviour {

    public RectTransform normalState;
    public RectTransform lightState;
    public RectTransform blinkState;
    public RectTransform circle;
    public UnityEngine.UI.Image ball;
    protected bool m_isSuccess = false;
    /// <summary>
    /// True only while a press counts as perfect; the rating code here and in AnimationCell reads
    /// it.
    /// </summary>
    protected bool m_isPerfectTimeClick = false;
    /// <summary>
    /// Grid slot index, 0–15 as assigned by CompetitionViewController; it is handed back to both
    /// callbacks.
    /// </summary>
    protected int m_posID;
    public int PosID
    {
        set{ m_posID = value; }
        get{ return m_posID; }
    }
    /// <summary>
    /// Either callback may be null; every call site checks before invoking.
    /// </summary>
    protected Action<int> m_onDestroyCall;
    protected Action<int> m_onSuccessCall;
    void Start () {
        
    }
   public virtual void Ready() {
        StartCoroutine(ShowCell());
    }
    IEnumerator ShowCell()
    {
        // Timeline: a 0.6 s bounce, a 1 s ball flight, then perfect is true for 0.2 s plus 1.2 s,
        // that is 1.4 s from the ball's arrival.
        yield return normalState.DOScale(1.2f, 0.3f).SetEase(Ease.OutQuad).WaitForCompletion();
        yield return normalState.DOScale(1f, 0.3f).SetEase(Ease.Linear).WaitForCompletion();
        //随机球的方向
        RandomBallPosition();
        circle.gameObject.SetActive(true);
        circle.DOScale(0.6f, 1f).SetEase(Ease.Linear);
        circle.DOLocalRotate(new Vector3(0, 0, 180), 1f).SetEase(Ease.Linear);
        ball.gameObject.SetActive(true);
        ball.transform.DOScale(1, 1f).SetEase(Ease.Linear);
        yield return ball.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.Linear).WaitForCompletion();
        
        m_isPerfectTimeClick = true;
        yield return new WaitForSeconds(0.2f);
        normalState.gameObject.SetActive(false);
        lightState.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.2f);
        m_isPerfectTimeClick = false;
        if (m_isSuccess)
        {
            yield return null;
        }
        m_isSuccess = false;
        // Once past the window, the cell stops taking presses and shows the miss text.
        GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        lightState.gameObject.SetActive(false);
        RectTransform miss = transform.Find("text/miss") as RectTransform;
        // The destroy callback and Destroy run only when a "text/miss" child exists.
        if (miss)
        {
            AudioManager.Instance.PlaySoundEffect("competition/miss");
            AudioManager.Instance.PlaySoundEffect("competition/audience_miss");
            miss.gameObject.SetActive(true);
            yield return miss.DOScale(1, 0.5f).SetEase(Ease.OutQuad).WaitForCompletion();
            if(m_onDestroyCall!=null)
            {
                m_onDestroyCall(m_posID);
            }
            Destroy(gameObject);
        }
    }

    protected void RandomBallPosition()
    {
        // Range(0, 4) yields 0–3, one value per corner at ±150, so the ball always starts
        // diagonally off centre.
        int t = UnityEngine.Random.Range(0, 4);
        if (t == 0)
        {
            ball.transform.localPosition = new Vector3(-150, 150);
        }
        else if(t == 1)
        {
            ball.transform.localPosition = new Vector3(150, 150);
        }
        else if (t == 2)
        {
            ball.transform.localPosition = new Vector3(150, -150);
        }
        else if (t == 3)
        {
            ball.transform.localPosition = new Vector3(-150, -150);
        }

    }
    public void SetOnDestoryCallBack(Action<int> callback)
    {
        m_onDestroyCall = callback;
    }
    public void SetOnSuccessCallBack(Action<int> callback)
    {
        m_onSuccessCall = callback;
    }
    /// <summary>
    /// StopAllCoroutines ends ShowCell, so the miss path cannot also run. The success callback
    /// fires at once, before the effect plays.
    /// </summary>
    public void OnClickButton()
    {
        m_isSuccess = true;
        GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        StopAllCoroutines();
        StartCoroutine(PlaySuccessEffect());
        if (m_onSuccessCall != null)
        {
            m_onSuccessCall(m_posID);
        }

    }
    IEnumerator PlaySuccessEffect()
    {
        normalState.gameObject.SetActive(false);
        lightState.gameObject.SetActive(false);
        blinkState.gameObject.SetActive(true);

        // The flag still holds its value from tap time, because ShowCell was stopped before it
        // could clear it.
        if (m_isPerfectTimeClick)
        {
            RectTransform perfect = transform.Find("text/perfect") as RectTransform;
            perfect.gameObject.SetActive(true);
            perfect.DOScale(1, 0.5f).SetEase(Ease.OutQuad).WaitForCompletion();
            AudioManager.Instance.PlaySoundEffect("competition/perfect");
        }
        else
        {
            string goodtext = "good";
            // Range(0, 2) yields 0 or 1, giving an even split between "good" and "cool" with
            // matching sounds.
            int t = UnityEngine.Random.Range(0,2);
            if(t == 1)
            {
                goodtext = "cool";
                AudioManager.Instance.PlaySoundEffect("competition/cool");
            }
            else
            {
                AudioManager.Instance.PlaySoundEffect("competition/good");
            }
            RectTransform good = transform.Find("text/"+ goodtext) as RectTransform;
            good.gameObject.SetActive(true);
            good.DOScale(1, 0.5f).SetEase(Ease.OutQuad).WaitForCompletion();

        }


        // The 0.6 s pause covers the 0.5 s text pop before the cell reports its slot and removes
        // itself.
        yield return new WaitForSeconds(0.6f);

        if (m_onDestroyCall != null)
        {
            m_onDestroyCall(m_posID);
        }
        Destroy(gameObject);
    }
}
