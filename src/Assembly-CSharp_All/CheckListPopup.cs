/*
 * Shows a checklist popup in which completed steps appear ticked and the newest step pops in once
 * the popup is shown. Start reads the highest STEP flag that is set on the game page, pre-scales
 * the step images, and then hands over to the base popup sequence. OnStart applies the preloaded
 * background, and OnShow animates the latest step and plays particles.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CheckListPopup : BasePopUp
{
    public Image bg;
    public string bgUrl;

    [Header("完成")]
    public Image[] steps;
    public Particle2DSystem particle;
    /// <summary>
    /// Highest completed step, from 1 to 8; it stays 0 when no flag is set.
    /// </summary>
    int lastStep;

    /// <summary>
    /// Contains no yield, so the step setup runs at once when Unity calls Start; the returned base
    /// enumerator is what runs as the coroutine.
    /// </summary>
    protected override IEnumerator Start()
    {
        if (GamePageManager.gamePageInstance.STEP_8)
        {
            lastStep = 8;
        }
        else if(GamePageManager.gamePageInstance.STEP_7)
        {
            lastStep = 7;
        }
        else if (GamePageManager.gamePageInstance.STEP_6)
        {
            lastStep = 6;
        }
        else if (GamePageManager.gamePageInstance.STEP_5)
        {
            lastStep = 5;
        }
        else if (GamePageManager.gamePageInstance.STEP_4)
        {
            lastStep = 4;
        }
        else if (GamePageManager.gamePageInstance.STEP_3)
        {
            lastStep = 3;
        }
        else if (GamePageManager.gamePageInstance.STEP_2)
        {
            lastStep = 2;
        }
        else if (GamePageManager.gamePageInstance.STEP_1)
        {
            lastStep = 1;
        }
        // Steps before the last one are shown and the rest are hidden. With lastStep 3, steps[0]
        // and steps[1] get scale 1, and steps[2] onward get scale 0.
        for (int i = 0; i < steps.Length; i++)
        {
            if(i < lastStep - 1)
            {
                steps[i].transform.localScale =  Vector3.one;
            }
            else
            {
                steps[i].transform.localScale = Vector3.zero;
            }
        }
        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();
        // bgUrl must be a path that the preload put into loadedSprite, or the indexer throws.
        if (bg && !string.IsNullOrEmpty(bgUrl))
            bg.sprite = loadedSprite[bgUrl];
    }

    protected override void OnShow()
    {
        base.OnShow();

        // count is always 0, so the sound and the scale-in both start without delay.
        int count = 0;
        float showStepTime = 0.25f;
        float leftStepCallInterval = 0.1f;
        // With lastStep 0 nothing animates. Otherwise steps[lastStep - 1], hidden in Start, scales
        // up, and the particle effect plays when it finishes.
        if (lastStep > 0)
        {
            AudioManager.Instance.PlaySoundEffect("UI/checkmark", 1, leftStepCallInterval * count);
            steps[lastStep - 1].transform.DOScale(1, showStepTime).SetEase(Ease.OutBack).SetDelay(leftStepCallInterval * count).OnComplete(delegate
            {
                if (particle)
                {
                    particle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/particles", 1, 0);
                }
            });
        }
    }
}
