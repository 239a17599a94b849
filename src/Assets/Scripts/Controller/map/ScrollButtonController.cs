/*
 * Moves a ScrollRect by a tenth of its normalized range in one direction, animated over 0.4
 * seconds, each time the Button on this object is clicked. The direction chosen in the inspector
 * sets the axis and sign, and a step is skipped only when the position is already at the end it
 * moves toward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollButtonController : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Direction direction;

    void Start()
    {
        // Registers the click in code, so the Button needs no inspector event for it.
        GetComponent<Button>().onClick.AddListener(OnClickBtn);
    }

    void OnClickBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        // Nothing moves if the ScrollRect is missing or disabled, but the click sound still plays.
        if (scrollRect && scrollRect.enabled)
        {
           
            if (direction == Direction.LeftBtn)
            {
                // Only the current position is checked, so the 0.1 step is not cut to the range:
                // 0.3 becomes 0.2, and 0.05 becomes -0.05.
                if (scrollRect.horizontalNormalizedPosition > 0)
                {
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition - 0.1f, 0.4f);
                }
            }
            else if (direction == Direction.RightBtn)
            {
                if (scrollRect.horizontalNormalizedPosition < 1)
                {
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition + 0.1f, 0.4f);
                }
            }
            else if (direction == Direction.TopBtn)
            {
                // TopBtn lowers the vertical normalized position and DownBtn raises it, the same
                // pattern as the horizontal pair.
                if (scrollRect.verticalNormalizedPosition > 0)
                {
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition - 0.1f, 0.4f);
                }
            }
            else if (direction == Direction.DownBtn)
            {
                if (scrollRect.verticalNormalizedPosition < 1)
                {
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition + 0.1f, 0.4f);
                }
            }
        }
    }

    public enum Direction
    {
        LeftBtn,
        RightBtn,
        TopBtn,
        DownBtn
    }
}
