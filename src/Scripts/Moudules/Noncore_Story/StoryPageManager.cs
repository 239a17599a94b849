/*
 * Plays a three-page story and then loads MapPage. Each ChangePage coroutine fades a black layer
 * in, shows the next background and text, destroys the previous page's objects, fades out, starts
 * that page's music, waits, and chains to the next page. m_curPageId records the current page.
 * OnSkip uses it to stop that page's music, cancel the pending chain and jump straight to the next
 * page or to MapPage.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Alrolia;

public class StoryPageManager : GamePageManager
{
    public static StoryPageManager Instance;

    public GameObject[] bgArray;
    public GameObject[] textArray;
    public Image btnSkip;
    public Image blackLayer;

    public Particle2DSystem skipParticle;

    /// <summary>
    /// Set at the start of each ChangePage, so during a fade it already names the incoming page.
    /// </summary>
    private int m_curPageId;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {

    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("tabtale_noncore_story", false);
        StartCoroutine(ChangePage1());
    }

    public void OnSkip()
    {
        skipParticle.transform.position = btnSkip.transform.position;
        skipParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/skip");
        // Stops repeated skips. Pages 2 and 3 turn the button back on only after the black layer
        // is fully opaque.
        btnSkip.raycastTarget = false;
        if (m_curPageId == 1)
        {
            AudioManager.Instance.StopMusicByPath("story/1");
            // Cancels the running page's timed wait, so the next page is not started a second time
            // when that wait ends.
            StopAllCoroutines();
            StartCoroutine(ChangePage2());
        }
        else if (m_curPageId == 2)
        {
            AudioManager.Instance.StopMusicByPath("story/2");
            StopAllCoroutines();
            StartCoroutine(ChangePage3());
        }
        else if (m_curPageId == 3)
        {
            AudioManager.Instance.StopMusicByPath("story/3");
            StopAllCoroutines();
            Loading.Create("MapPage");
        }
    }

    IEnumerator ChangePage1()
    {
        m_curPageId = 1;
        blackLayer.gameObject.SetActive(true);
        bgArray[0].gameObject.SetActive(true);
        textArray[0].gameObject.SetActive(true);
        // Page 1 has no earlier page to hide; it only fades the black layer away before enabling
        // skip and music.
        yield return blackLayer.DOFade(0, 1).WaitForCompletion();
        blackLayer.gameObject.SetActive(false);
        btnSkip.gameObject.SetActive(true);
        btnSkip.raycastTarget = true;
        AudioManager.Instance.PlayMusic("story/1");
        yield return new WaitForSeconds(8);
        StartCoroutine(ChangePage2());
    }

    IEnumerator ChangePage2()
    {
        m_curPageId = 2;
        blackLayer.gameObject.SetActive(true);
        yield return blackLayer.DOFade(1, 1).WaitForCompletion();
        bgArray[1].gameObject.SetActive(true);
        textArray[1].gameObject.SetActive(true);
        btnSkip.raycastTarget = true;
        // The previous page is destroyed while the screen is fully black, so the swap is never
        // seen.
        Destroy(textArray[0].gameObject);
        Destroy(bgArray[0].gameObject);
        yield return blackLayer.DOFade(0, 1).WaitForCompletion();
        blackLayer.gameObject.SetActive(false);
        AudioManager.Instance.PlayMusic("story/2");
        yield return new WaitForSeconds(8);
        StartCoroutine(ChangePage3());
    }

    IEnumerator ChangePage3()
    {
        m_curPageId = 3;
        blackLayer.gameObject.SetActive(true);
        yield return blackLayer.DOFade(1, 1).WaitForCompletion();
        bgArray[2].gameObject.SetActive(true);
        textArray[2].gameObject.SetActive(true);
        btnSkip.raycastTarget = true;
        Destroy(textArray[1].gameObject);
        Destroy(bgArray[1].gameObject);
        yield return blackLayer.DOFade(0, 1).WaitForCompletion();
        blackLayer.gameObject.SetActive(false);
        AudioManager.Instance.PlayMusic("story/3");
        // The last page holds for nine seconds, not eight, before moving to the map.
        yield return new WaitForSeconds(9);
        Loading.Create("MapPage");
    }
}
