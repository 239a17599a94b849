/*
 * Runs a two-sided dialogue box: ShowLeft or ShowRight opens one speaker's bubble, types the line
 * into its text field and plays optional voice audio, and ShowNextBtn reveals a pulsing button
 * whose click fires onNext once. Switching speakers calls Reset, which kills the tweens and hides
 * everything, while repeated lines from the same speaker keep the open bubble and only retype the
 * text. The component's own enabled flag gates the next click: Reset turns it on, and Hide or a
 * handled click turns it off.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class SimpleTalkUIController : MonoBehaviour {

	/// <summary>
	/// Tracks the speaker whose bubble is open, so a repeat line from that speaker skips the reset,
	/// pop-in and pop sound.
	/// </summary>
	private enum Person{
		None,
		Left,
		Right
	}

	public RectTransform leftBg;
	public RectTransform rightBg;

	public RectTransform btnNext;

	public Action onNext;

	private Person m_currPerson = Person.None;

	public Text leftTxt;
	public Text rightTxt;

	/// <summary>
	/// Voice clip of the latest Show call, kept so StopSound can stop it; each Show call overwrites
	/// it, including with null.
	/// </summary>
	private string m_currentSound;
    private float m_btnNextSc;

    void Awake()
    {
        // Cached before anything runs, because ShowNextBtn zeroes the button's scale and needs
        // this value to grow it back.
        m_btnNextSc = btnNext.localScale.x;
        Reset();
    }

	public void Reset(){

		// Re-arms OnClickNext for the next exchange.
		enabled = true;

		leftBg.DOKill();
		rightBg.DOKill();

		rightTxt.DOKill();
		leftTxt.DOKill();

		btnNext.DOKill();

		leftBg.gameObject.SetActive(false);
		rightBg.gameObject.SetActive(false);

		leftTxt.gameObject.SetActive(false);
		rightTxt.gameObject.SetActive(false);

		btnNext.gameObject.SetActive(false);

		m_currPerson = Person.None;
	}

	public void StopSound()
	{
		if(!string.IsNullOrEmpty(m_currentSound))
		{
			AudioManager.Instance.StopMusicByPath(m_currentSound);
		}
	}

	public void ShowLeft(string dialogTxt,string soundUrl = null)
	{
		m_currentSound = soundUrl;

		if(m_currPerson != Person.Left)
		{
			Reset();
		}

		leftBg.gameObject.SetActive(true);

		if(m_currPerson != Person.Left)
		{
			// Starting from zero scale lets the callback below pop the bubble open; for the same
			// speaker the bubble keeps its current scale.
			leftBg.localScale = Vector3.zero;
		}

		leftTxt.gameObject.SetActive(true);

        if(m_currPerson != Person.Left)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        }

		StartCoroutine(LoadTextAndReplace(dialogTxt, leftTxt, (flag) =>
        {
            leftBg.DOKill();
            // An x scale of -1 mirrors the left bubble, so it can share art with the right one.
            leftBg.DOScale(new Vector3(-1,1,1), 0.5f).SetEase(Ease.OutBack);

			if(!string.IsNullOrEmpty(soundUrl))
			{
				AudioManager.Instance.PlayMusic(soundUrl,1.0f,false,false);
			}
		}));

		m_currPerson = Person.Left;

	}

	public void ShowRight(string dialogTxt, string soundUrl = null)
	{

		m_currentSound = soundUrl;

		if(m_currPerson != Person.Right)
		{
			Reset();
		}

		rightBg.gameObject.SetActive(true);

		if(m_currPerson != Person.Right)
		{	
			rightBg.localScale = Vector3.zero;
		}

		rightTxt.gameObject.SetActive(true);

		if(m_currPerson != Person.Right)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        }

		StartCoroutine(LoadTextAndReplace(dialogTxt, rightTxt, (flag) =>
		{
			rightBg.DOKill();
			rightBg.DOScale(1,0.5f).SetEase(Ease.OutBack);

			if(!string.IsNullOrEmpty(soundUrl))
			{
				AudioManager.Instance.PlayMusic(soundUrl,1.0f,false,false);
			}

		}));

		m_currPerson = Person.Right;

	}
	/// <summary>
	/// Grows the button from zero to its cached scale, then pulses it between that scale and 1.1
	/// times it, forever, until a DOKill stops it.
	/// </summary>
	public void ShowNextBtn()
	{
        btnNext.gameObject.SetActive(true);
		btnNext.localScale = Vector3.zero;
		btnNext.DOScale(m_btnNextSc, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btnNext.DOScale(m_btnNextSc * 1.1f, 1f).SetLoops(-1, LoopType.Yoyo);
        });
	}

	public void Hide()
	{

		// Turns off the next-click gate, so a pending OnClickNext does nothing until Reset runs
		// again.
		enabled = false;

		if(rightTxt.gameObject.activeSelf)
		{
			rightTxt.DOKill();
			rightTxt.gameObject.SetActive(false);
		}

		if(leftTxt.gameObject.activeSelf)
		{
			leftTxt.DOKill ();
			leftTxt.gameObject.SetActive(false);
		}

		if(rightBg.gameObject.activeSelf)
		{
			rightBg.DOKill ();
			rightBg.gameObject.SetActive(false);
		}
		if(leftBg.gameObject.activeSelf)
		{
			leftBg.DOKill ();
			leftBg.gameObject.SetActive(false);
		}
		m_currPerson = Person.None;
	}

	/// <summary>
	/// Handles one click per exchange: it clears onNext and disables itself after invoking, so a
	/// second click or a handler that calls this again has no effect.
	/// </summary>
	public void OnClickNext()
	{
		if(enabled)
		{

			btnNext.DOKill();
			btnNext.gameObject.SetActive(false);
	
			if(onNext != null){
				onNext();
			}

			enabled = false;
			onNext = null;
		}
	}

	/// <summary>
	/// Waits one frame, clears the text, then types it at 25 characters per second after a 0.4
	/// second delay. For example, a 50 character line takes 2 seconds, so it is done 2.4 seconds
	/// after start. The callback gets true as soon as typing is scheduled, not when it finishes,
	/// and gets false if the Text is missing.
	/// </summary>
	protected IEnumerator LoadTextAndReplace(string dialogTxt, Text txt, Action<bool> callBack = null)
	{
		yield return null;

		if(txt)
        {
            txt.DOKill();
            txt.text = "";

			float time = dialogTxt.Length / 25f;
			txt.DOText(dialogTxt, time).SetDelay(0.4f).OnComplete(() =>
            {
            });

			if(callBack != null){
				callBack(true);
			}
		}else{
			if(callBack!=null){
				callBack(false);
			}
		}
	}

}
