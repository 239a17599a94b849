/*
 * Gives the logo a squash-and-stretch wobble, a music cue and a hit sound on each tap, returning
 * to the x scale captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;


public class LogoController : MonoBehaviour,IPointerClickHandler
{
    float m_sc;
    void Start()
    {
        m_sc = transform.localScale.x;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Disabling the component blocks further clicks until the 0.5 s sequence completes and
        // re-enables it.
        enabled = false;
        AudioManager.Instance.PlayMusic("Home/femalelogo0011");
        var s1 = DOTween.Sequence();
        s1.Append(transform.DOScale(new Vector3(m_sc+0.05f, m_sc-0.05f, 1), 0.15f));        
        s1.Append(transform.DOScale(new Vector3(m_sc-0.05f, m_sc+0.05f, 1), 0.2f));        
        s1.Append(transform.DOScale(new Vector3(m_sc, m_sc, 1), 0.15f));
        s1.Play();
        s1.OnComplete(()=>{
            enabled = true;
        });
        AudioManager.Instance.PlaySoundEffect("Home/logohit");       
    }
}
