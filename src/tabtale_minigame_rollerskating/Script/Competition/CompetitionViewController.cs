/*
 * Runs one timed round of the skating rhythm game. StartSkatingGame brings the model in, then
 * StartCompetition starts the background scroll, fills the progress bar over m_gametime seconds
 * and schedules NewAnimationButton every 3 s. Meanwhile the model cycles through skating
 * animations with a breathing idle between them. NewAnimationButton places cells on a 4×4 grid
 * tracked by m_bPosUsed: four ordinary cells, then one AnimationCell whose ID also chooses the
 * model's next animation. Cell callbacks free grid slots, count successes and immediately try to
 * spawn another cell. When the bar fills, OnGameTimeOver clears the grid and passes the share of
 * clicked cells to the rank popup.
 */
using UnityEngine;
using DG.Tweening;
using System;
using DragonBones;
using UnityEngine.UI;

public class CompetitionViewController : BaseView {
    /// <summary>
    /// Round length in seconds; ResumeGame derives the remaining time from the bar's fill.
    /// </summary>
    public float m_gametime = 90;
    public UnityEngine.UI.Image progressBar;
    public Sprite[] animationBtnSprites;
    public Cell cellTemplate;
    public AnimationCell animationCellTemplate;
    public ModelController modelController;
    public RectTransform m_animationButtonsContainer;
    public RawImage bgImag;
    bool m_bGameRunning = false;
    /// <summary>
    /// Successful cells; the numerator of the final ratio.
    /// </summary>
    int m_clickAnimationButtonCount = 0;
    bool m_bScorllBg = false;

    /// <summary>
    /// Set while an AnimationCell is present; no other cell spawns until its destroy callback
    /// clears the flag.
    /// </summary>
    bool m_isAnimationCellShow = false;
    /// <summary>
    /// Ordinary cells shown since the last AnimationCell; once it reaches 4, the next spawn is an
    /// AnimationCell.
    /// </summary>
    int m_normalCellShowTimes = 0;
    /// <summary>
    /// Cells shown; the denominator of the final ratio.
    /// </summary>
    int m_allShowButtonCount = 0;

    void Start()
    {

    }

    float moveSpeed = 0.4f;
    int skatingDirection = 1;
    void LateUpdate()
    {
        if (m_bScorllBg)
        {
            // Shifts the texture's u offset each frame, and skatingDirection -1 (animation 2)
            // scrolls it backwards. At 0.4 per second, the background advances one full width
            // every 2.5 s.
            bgImag.uvRect = new Rect(bgImag.uvRect.x + Time.deltaTime * skatingDirection * moveSpeed, 0, 1, 1);
        }
    }
    /// <summary>
    /// One flag per grid slot, 16 for the 4×4 layout. A flag is set when a cell takes its slot and
    /// cleared by that cell's destroy callback.
    /// </summary>
    bool[] m_bPosUsed = new bool[16];
    /// <summary>
    /// 0 means no animation is queued; otherwise this holds the latest AnimationCell's ID, which
    /// the next model animation uses.
    /// </summary>
    int m_nextAnimationId = 0;
    public void StartSkatingGame() {
        modelController.ShowDressup();
        modelController.unityArmature.animation.Play("0_hu_xi", -1);
        modelController.transform.DOLocalMoveX(0, 0.5f).OnComplete(()=> {
            StartCompetition();
        });
        // After each completed animation, the listener returns the model to the idle and, while
        // the round runs, schedules the next animation 2 s later.
        modelController.unityArmature.AddEventListener(EventObject.COMPLETE, _animationEventHandler);
    }


    void StartCompetition()
    {
        m_bScorllBg = true;
        m_bGameRunning = true;
        skatingDirection = 1;
        // Any running fill tween is killed and the bar is reset, so the round always starts from
        // zero.
        progressBar.DOKill();
        progressBar.fillAmount = 0;
        // The first cell spawns immediately, then another attempt is made every 3 s.
        InvokeRepeating("NewAnimationButton", 0, 3);

        ModelPlayAnimation();

        progressBar.DOFillAmount(1, m_gametime).SetEase(Ease.Linear).OnComplete(() => {

            OnGameTimeOver();

        });
    }

    public void PauseGame() {
        m_bScorllBg = false;
        m_bGameRunning = false;
        progressBar.DOKill();

    }

    public void ResumeGame() {
        m_bGameRunning = true;
        m_bScorllBg = true;

        // Remaining time is proportional to the unfilled part of the bar: with 90 s and a bar 0.25
        // full, the tween runs for 67.5 s.
        float leftTime = m_gametime * (1 - progressBar.fillAmount);
        progressBar.DOFillAmount(1, leftTime).SetEase(Ease.Linear).OnComplete(() => {

            OnGameTimeOver();

        });

        // If every cell was removed while paused, one is spawned at once instead of waiting for
        // the repeat.
        if (m_animationButtonsContainer.childCount == 0)
        {
            NewAnimationButton();
        }
        // NewAnimationButton cancels its own repeat when it runs with the game stopped, so the
        // repeat may need restarting here.
        if (!IsInvoking("NewAnimationButton"))
        {
            InvokeRepeating("NewAnimationButton", 3, 3);
        }
        //暂停时动画已结束,模型停在呼吸动画,重新安排下一个动画
        if (modelController.unityArmature.animation.lastAnimationName == "0_hu_xi" && !IsInvoking("ModelPlayAnimation"))
        {
            Invoke("ModelPlayAnimation", 2.0f);
        }
    }
    void _animationEventHandler(string type, EventObject eventObject)
    {
         // Each completed animation resets the scroll to forward and returns the model to the
         // looping idle; the next animation is scheduled only while the round runs.
         if (EventObject.COMPLETE == type)
        {
            skatingDirection = 1;
            modelController.unityArmature.animation.Play("0_hu_xi", -1);
            if (m_bGameRunning)
            {
                Invoke("ModelPlayAnimation", 2.0f);
            }

        }
    }

    void OnGameTimeOver() {
        m_bGameRunning = false;
        // Each cleared cell is also taken off the shown count, so cells still on screen at
        // time-out don't count. Destroy is deferred to the end of the frame, so childCount stays
        // stable during the loop. For example, 10 shown, 7 clicked and 2 unclicked still on screen
        // gives 7 / 8 = 0.875.
        for (int i = 0; i < m_animationButtonsContainer.childCount; i++)
        {
            m_allShowButtonCount--;
            Destroy(m_animationButtonsContainer.GetChild(i).gameObject);
        }
        AudioManager.Instance.PlaySoundEffect("competition/audience_cheer");
        float ratio = (float)m_clickAnimationButtonCount / m_allShowButtonCount;
        CompetitionPageManager.Instance.uiController.ShowRankPopup(ratio);
    }

    void ModelPlayAnimation() {
        // Range(1, 6) gives 1–5. A queued ID from the latest AnimationCell overrides the random
        // pick, and ID 2 reverses the background scroll.
        int AnimationID = UnityEngine.Random.Range(1, 6);
        if (m_nextAnimationId != 0)
        {
            AnimationID = m_nextAnimationId;
        }
        if (AnimationID == 2)
        {
            skatingDirection = -1;
        }
        modelController.PlaySkatingAnimation(AnimationID);
    }

    void NewAnimationButton()
    {
        // Stops the repeat once the round is no longer running, including when this is reached
        // from a destroy callback.
        if (!m_bGameRunning)
        {
            CancelInvoke("NewAnimationButton");
            return;
        }

        if (m_isAnimationCellShow)//一个动画最大cell 只有一个
        {
            return;
        }

        if (m_animationButtonsContainer.childCount > 2)//同一时间最多显示3个cell
        {
            return;
        }

        // While the count is 0–3, an ordinary cell spawns and m_nextAnimationId is cleared, so the
        // model goes back to random animations.
        if (m_normalCellShowTimes < 4)
        {
            do
            {
                Cell animationBtn = Instantiate(cellTemplate);
                if (animationBtn != null)
                {
                    RandomAnimationButtonPos(animationBtn);
                    animationBtn.SetOnSuccessCallBack((int posID) =>
                    {
                        m_clickAnimationButtonCount++;
                    });
                    animationBtn.SetOnDestoryCallBack((int posID) =>
                    {
                        // Frees the slot and tries to refill at once, subject to the same limits.
                        m_bPosUsed[posID] = false;
                        NewAnimationButton();
                    });
                    break;
                }
            }
            while (true);
            m_normalCellShowTimes++;
            m_nextAnimationId = 0;
        }
        else
        {
            // An AnimationCell spawns only when at most one other cell is on screen.
            if (m_animationButtonsContainer.childCount > 1)//防止和原本的gameobject冲突
            {
                return;
            }
            do
            {
                AnimationCell animation = Instantiate(animationCellTemplate);
                if (animation != null)
                {
                    m_isAnimationCellShow = true;
                    // The random ID 1–5 picks the sprite at index ID − 1 and becomes the model's
                    // next animation.
                    animation.m_animationID = UnityEngine.Random.Range(1, 6);
                    m_nextAnimationId = animation.m_animationID;
                    RandomAnimationButtonPos(animation);
                    animation.SetCellSprite(animationBtnSprites[animation.m_animationID - 1]);
                    animation.SetOnSuccessCallBack((int posID) =>
                    {
                        m_clickAnimationButtonCount++;
                    });
                    animation.SetOnDestoryCallBack((int posID) =>
                    {
                        // Resetting the ordinary count starts the next cycle of four ordinary
                        // cells.
                        m_normalCellShowTimes = 0;
                        m_bPosUsed[posID] = false;
                        m_isAnimationCellShow = false;
                        NewAnimationButton();
                    });
                    break;
                }
            }
            while (true);
        }
        // Counted only when a cell was actually spawned; every early return skips this line.
        m_allShowButtonCount++;

    }

    void RandomAnimationButtonPos(Cell animationBtn)
    {
        int posid = 0;
        do
        {
            // Retries random slots until it finds a free one, then claims it.
            posid = UnityEngine.Random.Range(0, m_bPosUsed.Length);
            if (!m_bPosUsed[posid])
            {
                m_bPosUsed[posid] = true;
                break;
            }
        }
        while (true);
        animationBtn.PosID = posid;
        animationBtn.gameObject.SetActive(true);
        // Slot to grid: the column is posid % 4 and the row is posid / 4, spaced 125 units from
        // (-200, 200). For example, slot 6 is column 2, row 1, at (50, 75).
        int x = posid % 4;
        int y = posid / 4;
        float offsetX = -200 + x*125;
        float offsetY = 200 - y * 125;
        animationBtn.transform.SetParent(m_animationButtonsContainer);
        animationBtn.transform.localPosition = new Vector3(offsetX, offsetY);
        animationBtn.transform.localScale = Vector3.one;

        // Ready runs last, after parenting and placement, because AnimationCell.Ready reads the
        // local position to orient its lines.
        animationBtn.Ready();
    }
}
