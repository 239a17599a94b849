
/*
 * Runs the skating practice mini-game. A ready popup leads to the progress bar, then three count
 * sounds one second apart, then the model tweens to x 0 and StartGame begins. During play the
 * progress bar fills over m_gametime seconds. One animation button is spawned at a time: clicking
 * it plays a skating animation and counts the click, and the armature's "complete" event returns
 * the model to idle and spawns the next button. When time runs out, the remaining buttons are
 * removed and a result popup reports success for more than six clicks. Retry restarts the game;
 * any other choice loads MapPage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using DragonBones;
using System;
using Random = UnityEngine.Random;

public class SkatingViewController : BaseView
{
	public Image progressBar;
	/// <summary>
	/// Seconds the progress bar takes to fill from 0 to 1; time runs out when it is full.
	/// </summary>
	public float m_gametime =90f;
	/// <summary>
	/// Background scroll rate, in UV units per second.
	/// </summary>
	float moveSpeed = 0.4f;
	public RawImage bgImag;
	bool m_bGameRunning;
	public ModelController modelController;
    public AnimationButton[] m_animationBtns;
    public RectTransform m_animationButtonsContainer;
    /// <summary>
    /// Per-slot flags that each button's destroy callback clears through its posID.
    /// </summary>
    bool[] m_bPosUsed = new bool[16];
    int m_clickAnimationButtonCount = 0;
    /// <summary>
    /// Scroll sign: animation 2 sets it to -1, and the "complete" event resets it to 1.
    /// </summary>
    int skatingDirection = 1;
    bool m_bScorllBg;
    private void LateUpdate()
    {
        if (m_bScorllBg)
        {
            // Example: with a speed of 0.4 and a 0.02 s frame, the UV x shifts by 0.008 per frame,
            // 0.4 per second, against the current direction.
            bgImag.uvRect = new Rect(bgImag.uvRect.x + Time.deltaTime * skatingDirection * moveSpeed, 0, 1, 1);
        }
    }

	public void ReadyPracticeGame()
	{
        var readyUI = BasePopUp.Show<BasePopUp>("StartPopUp");
        readyUI.onShowEvent.AddListener(()=> {
            AudioManager.Instance.PlaySoundEffect("practice/5");
        });
        readyUI.onCloseEvent.AddListener(()=>{
            StartCoroutine(ShowProgressBar());
        });
	}
	IEnumerator ShowProgressBar()
	{
		SkatingPageManager.Instance.uiController.ShowProgressBar();
		yield return new WaitForSeconds(0.5f);
        StartSkatingGame();
    }

	void StartSkatingGame()
    {
        modelController.unityArmature.animation.Play("0_hu_xi");
        Sequence seq = DOTween.Sequence();
        AudioManager.Instance.PlaySoundEffect("practice/count_3_2_1");

        seq.AppendInterval(1);
        seq.AppendCallback(() => {
            AudioManager.Instance.PlaySoundEffect("practice/count_3_2_1");
        });
        seq.AppendInterval(1);
        seq.AppendCallback(() => {
            AudioManager.Instance.PlaySoundEffect("practice/count_3_2_1");
        });
        seq.AppendInterval(1);
        // The model slides from the -6 set during the page transition to x 0, and only then does
        // play begin.
        seq.Append(modelController.transform.DOLocalMoveX(0,0.5f));
        seq.AppendCallback(() => {
            StartGame();
        });
        // This handler is what keeps the game going, spawning a new button each time an animation
        // ends.
        modelController.unityArmature.AddEventListener("complete", _animationEventHandler);

    }
	void StartGame()
	{
        // Also reached through Retry, so it resets the click count, direction and bar. DOKill
        // stops any older fill so its time-over callback cannot fire.
        m_bScorllBg = true;
		m_bGameRunning = true;
		m_clickAnimationButtonCount = 0;
		progressBar.DOKill();
		progressBar.fillAmount = 0;
        skatingDirection = 1;
        NewAnimationButton();
		progressBar.DOFillAmount (1, m_gametime).SetEase (Ease.Linear).OnComplete(OnGameTimeOver);
	}
	public void PauseGame()
	{
		m_bGameRunning = false;
        // Killing the fill tween freezes the timer; fillAmount stays at the point reached.
        progressBar.DOKill();
    }
    public void ResumeGame() {
        m_bGameRunning = true;
        // Only the remaining time is used. For example, at fill 0.4 with 90 s total, the bar needs
        // 54 s more.
        float t = m_gametime * (1 - progressBar.fillAmount);
        progressBar.DOFillAmount(1, t).SetEase(Ease.Linear).OnComplete(OnGameTimeOver);
        // Spawns a button if the container has none, for example if the last one was removed while
        // paused.
        if(m_animationButtonsContainer.childCount == 0)
            NewAnimationButton();
    }

    void _animationEventHandler(string type, EventObject eventObject)
    {
        if ("complete" == type)
        {
            skatingDirection = 1;
            modelController.unityArmature.animation.Play("0_hu_xi");
            // The model always returns to idle, but a new button appears only while the game is
            // running.
            if (m_bGameRunning)
            {
                NewAnimationButton();
            }
        }
    }

    void OnGameTimeOver()
    {
        m_bGameRunning = false;

       for(int i = 0;i < m_animationButtonsContainer.childCount;++i)
        {
            // Removes any buttons still on screen so none stay behind the result popup.
            Destroy(m_animationButtonsContainer.GetChild(i).gameObject);
        }
        ResultPopUp rp = BasePopUp.Show<ResultPopUp>("ResultPopUp");
        // Seven clicks succeed and six fail.
        rp.m_isSuccess = m_clickAnimationButtonCount > 6;
        // Each time-over shows a new popup, and the retry or leave choice is attached to it.
        rp.WillClose += (tag) => {
            if (tag.Equals("retry")) {
                StartGame();
            } else {
                Loading.Create("MapPage");
            }
        };
    }

    void NewAnimationButton()
    {
        // No buttons are spawned after time runs out or while paused.
        if (!m_bGameRunning)
            return;
        // Instantiates random prefabs until it gets one whose root object is inactive. That button
        // is then positioned and has its click, destroy and miss callbacks wired up.
        while (true)
        {
            AnimationButton btn = Instantiate(m_animationBtns[Random.Range(0, m_animationBtns.Length)]);
            if (btn != null && !btn.gameObject.activeSelf)
            {
                RandomAnimationButtonPos(btn);
                btn.SetOnClickCallBack((animationID) => {
                    // Animation 2 reverses the background scroll until the next "complete" event.
                    if (animationID == 2)
                        skatingDirection = -1;
                    modelController.PlaySkatingAnimation(animationID);
                    m_clickAnimationButtonCount++;
                });
                btn.SetOnDestoryCallBack((posID) => {
                    m_bPosUsed[posID] = false;
                });
                btn.SetOnMissCallBack((posID) => {
                    // A missed button is replaced straight away, so play continues without a
                    // click.
                    NewAnimationButton();
                });
                break;
            }
        }
    }
    void RandomAnimationButtonPos(AnimationButton animationBtn)
    {
        animationBtn.gameObject.SetActive(true);
        int colID;
        while (true)
        {
            colID = Random.Range(0, 4);
            break;
        }
        // colID 0 to 3 gives x values of -250, -82, 86 and 254. For y, a parent height of 1000
        // gives 550, which is half the height plus 50.
        float x = -250 + colID * 168;
        float y = (m_animationButtonsContainer.parent as RectTransform).sizeDelta.y / 2f + 50;
        animationBtn.transform.SetParent(m_animationButtonsContainer);
        animationBtn.transform.localPosition = new Vector3(x, y);
        animationBtn.transform.localScale = Vector3.one;
        // The button is parented, placed and scaled before ReadyClick is called.
        animationBtn.ReadyClick();
    }
}
