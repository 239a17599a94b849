/*
 * Adds press feedback to a UI element. Pointer down fires onTouchDown, optionally a sound, and a
 * scale tween on target. A click plays the sound if it was not played on down, then fires
 * onTouchClick. Both events pass through CheckEnable, which relies on the Button and Toggle that
 * Start looks up on target, so target defaults to this transform when unset.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Button点击时缩放针对需求
/// </summary>
[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    public Transform target;
    public bool onlyScale;//只做X Y的放大缩小
    public float changeScale = 0.14f;//delta大小
    public float during = 0.5f;//周期时长
    public bool animable = true;//缩放这个动画是否有效
    public Vector3 baseScale = Vector3.one;//基础缩放
    public string clickSound = "UI/button_common";//假如不添加按钮音效，可以用这个
    private Button m_btn;
    private Toggle m_Toggle;
    public UnityEvent onTouchDown;
    public UnityEvent onTouchClick;
    public bool downPlaySound;

    private void Start()
    {
        if (target == null)
        {
            target = transform;
        }
        m_btn = target.GetComponent<Button>();
        m_Toggle = target.GetComponent<Toggle>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(CheckEnable())
        {
            onTouchDown.Invoke();
            if (animable)
            {
                Anim();
            }

            if (downPlaySound && (!string.IsNullOrEmpty(clickSound)))
            {
                AudioManager.Instance.PlaySoundEffect(clickSound, 1.0f);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(CheckEnable())
        {
            if (!downPlaySound && (!string.IsNullOrEmpty(clickSound)))
            {
                AudioManager.Instance.PlaySoundEffect(clickSound, 1.0f);
            }
            onTouchClick.Invoke();
        }
    }

    bool CheckEnable()
    {
        if(!enabled)
        {
            return false;
        }

        // A missing Button or Toggle skips its check; when present, it must be both interactable
        // and enabled.
        if(m_Toggle != null)
        {
            if(!m_Toggle.IsInteractable() || !m_Toggle.enabled)
            {
                return false;
            }
        }

        if(m_btn != null)
        {
            if(!m_btn.IsInteractable() || !m_btn.enabled)
            {
                return false;
            }
        }

        return true;
    }

    public void Anim()
    {
        if(onlyScale)
        {
            var s1 = DOTween.Sequence();

            // Uniform pulse: with baseScale one and changeScale 0.14, scale goes to 1.14 on all
            // axes over 0.25 s, then back with z fixed at 1.
            s1.Append(target.DOScale(baseScale*(1+changeScale), during/2));
            s1.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during/2));
            s1.Play();
        }
        else
        {
            var s1 = DOTween.Sequence();
            // The signs of x and y decide the direction. For (1,1) the first step is (1.14,0.86);
            // for a mirrored (-1,1) both components decrease to (-1.14,0.86), so the widened and
            // flattened magnitudes match.
            if(baseScale.x * baseScale.y > 0)
            {
                s1.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y - changeScale, 1), during/4));
                s1.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y + changeScale, 1), during/4));
            }
            else
            {
                s1.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y - changeScale, 1), during/4));
                s1.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y + changeScale, 1), during/4));
            }
            // The settle step takes during/3, so the whole wobble lasts during*5/6, about 0.42 s
            // at the default 0.5.
            s1.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during/3));  
            s1.Play();
        }
    }
}
