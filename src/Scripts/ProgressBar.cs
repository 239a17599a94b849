/*
 * Drives an animated horizontal progress bar from a 0 to 1 value. The bar and the probar width
 * both tween to 280 times the progress. A lights strip sweeps across whenever it has reached its
 * right end.
 */
using DG.Tweening;
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public RectTransform bar;
    public RectTransform lights;
    public RectTransform probar;
    const float Light_POS = 270f;
    const float BAR_POS = 280f;
    const float MIN_Pro = 0f;
    const float MAX_pro = 280;
    float m_Progress;
    /// <summary>
    /// Input is clamped, so 0.5 gives x 140 and width 140, and 1.5 acts as 1 and gives 280.
    /// </summary>
    public float progress
    {
        get { return m_Progress; }
        set
        {
            m_Progress = value;
            m_Progress = Mathf.Clamp01(m_Progress);
            if (lights)
            {
                // A new sweep starts only once the previous one has reached x 269 or more. It
                // jumps to -270, then moves to 270 over 0.5 s after a 1 s delay.
                if (lights.anchoredPosition.x >= Light_POS - 1f)
                {
                    lights.DOKill(false);
                    lights.anchoredPosition = new Vector2(-Light_POS, lights.anchoredPosition.y);
                    lights.DOAnchorPosX(Light_POS, 0.5f).SetDelay(1f);
                }
            }
            bar.DOKill(false);
            bar.DOAnchorPosX(BAR_POS * m_Progress, 0.15f);
            var w = BAR_POS * m_Progress;
            if (w > BAR_POS / 2f)
            {
                w -= 0;
            }
            var psd = new Vector2(Mathf.Clamp(w, MIN_Pro, MAX_pro), probar.sizeDelta.y);
            probar.DOSizeDelta(psd, 0.15f);
        }
    }

}
