/*
 * Animates a five-row ranking popup in which the player's row, line5, climbs past the rows above
 * it according to scoreRatio. OnStart records each row's resting local position, gives line5 a
 * score sprite and picks the target rank (5, 3 or 1) from scoreRatio. OnShow builds one DOTween
 * sequence that swaps line5 with the rows above it two at a time. It then plays a failure or
 * success sound and, on success, fire particles. Every swap moves rows onto y values recorded in
 * OnStart, so those positions must be captured before StartRanking runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RankingPopUp : BasePopUp
{
    public RectTransform line1;
    public RectTransform line2;
    public RectTransform line3;
    public RectTransform line4;
    public RectTransform line5;
    public Sprite[] scoreArray;

    private Vector3 pos1 = Vector3.zero;
    private Vector3 pos2 = Vector3.zero;
    private Vector3 pos3 = Vector3.zero;
    private Vector3 pos4 = Vector3.zero;
    private Vector3 pos5 = Vector3.zero;

    public RectTransform fireContainer;

    public float scoreRatio = 0.0f;

    protected override void OnStart()
    {
        base.OnStart();
        pos1 = line1.localPosition;
        pos2 = line2.localPosition;
        pos3 = line3.localPosition;
        pos4 = line4.localPosition;
        pos5 = line5.localPosition;

        // The thresholds pick both the sprite and the rank. For example, a ratio of 0.75 fails the
        // first test and passes the second, giving scoreArray[1] and rank 3. A ratio of exactly
        // 0.6 stays at rank 5.
        if (scoreRatio <= 0.6f)
        {
            line5.GetChild(0).GetComponent<Image>().sprite = scoreArray[0];
            line5.GetChild(0).GetComponent<Image>().SetNativeSize();
            m_toPosIdx = 5;
        }
        else if (scoreRatio <= 0.9f)
        {
            line5.GetChild(0).GetComponent<Image>().sprite = scoreArray[1];
            line5.GetChild(0).GetComponent<Image>().SetNativeSize();
            m_toPosIdx = 3;
        }
        else
        {
            line5.GetChild(0).GetComponent<Image>().sprite = scoreArray[2];
            line5.GetChild(0).GetComponent<Image>().SetNativeSize();
            m_toPosIdx = 1;
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
        
        StartRanking();
    }

    /// <summary>
    /// Target row index for the player. OnStart only ever sets it to 5, 3 or 1, and StartRanking
    /// reads it both to build the climb and to choose the ending.
    /// </summary>
    private int m_toPosIdx = 0;

    private void StartRanking()
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(2f);

        // Each swap moves line5 up to the next slot while the row above moves down into line5's
        // previous slot, and Join keeps the two moves simultaneous. The blocks add up: rank 3 runs
        // only this one (two swaps), while rank 1 also runs the next (four swaps, 1.6 s of
        // movement).
        if (m_toPosIdx <= 3)
        {
            seq.AppendCallback(delegate ()
            {
                AudioManager.Instance.PlaySoundEffect("competition/rank_up");
            });

            seq.Append(line5.DOLocalMoveY(pos4.y, 0.4f));
            seq.Join(line4.DOLocalMoveY(pos5.y, 0.4f));
            seq.AppendCallback(delegate ()
            {
                AudioManager.Instance.PlaySoundEffect("competition/rank_up");
            });
            seq.Append(line5.DOLocalMoveY(pos3.y, 0.4f));
            seq.Join(line3.DOLocalMoveY(pos4.y, 0.4f));
        }
        if (m_toPosIdx <= 1)
        {
            seq.AppendCallback(delegate ()
            {
                AudioManager.Instance.PlaySoundEffect("competition/rank_up");
            });
            seq.Append(line5.DOLocalMoveY(pos2.y, 0.4f));
            seq.Join(line2.DOLocalMoveY(pos3.y, 0.4f));

            seq.AppendCallback(delegate ()
            {
                AudioManager.Instance.PlaySoundEffect("competition/rank_up");
            });
            seq.Append(line5.DOLocalMoveY(pos1.y, 0.4f));
            seq.Join(line1.DOLocalMoveY(pos2.y, 0.4f));
        }

        // Runs after all moves. It lights the first 3 fireContainer children for rank 3 and the
        // first 5 for rank 1, so fireContainer needs at least that many children, each with a
        // Particle2DSystem.
        seq.AppendCallback(delegate ()
        {
            if (m_toPosIdx == 5)
            {
                AudioManager.Instance.PlaySoundEffect("competition/contest_failure");
            }
            else if (m_toPosIdx == 3)
            {
                for (int i=0; i<3; i++)
                {
                    fireContainer.GetChild(i).GetComponent<Particle2DSystem>().Play();
                }
                AudioManager.Instance.PlaySoundEffect("competition/contest_success");
            }
            else if (m_toPosIdx == 1)
            {
                for (int i = 0; i < 5; i++)
                {
                    fireContainer.GetChild(i).GetComponent<Particle2DSystem>().Play();
                }
                AudioManager.Instance.PlaySoundEffect("competition/contest_success");
            }

        });
    }
}
