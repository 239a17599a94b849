/*
 * Runs the level-select map. Init reveals a button for each unlocked level and places the hand
 * hint on the newest one. ChangeScene reads the level from the tapped button's name, plays
 * effects, blocks input and zooms into that level's area. After three seconds it loads the level
 * scene and raises the stored unlock level when a new level is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapPageViewController : BaseView
{
    public Particle2DSystem functionSprkle;
    public Transform container;
    public Transform btnContainer;
    public Transform darkLayer;

    public RectTransform handTap;

    /// <summary>
    /// Unlocked level count, read once in Init and compared in DelayChangeScene.
    /// </summary>
    private int m_unLockLevel = 1;

    public void Init()
    {
        m_unLockLevel = UnlockManager.instance.GetUnlockMapLevel();
        // Expects five button children. With m_unLockLevel 3, buttons 0 to 2 are shown, 3 and 4
        // are hidden, and the hand sits on button 2.
        for (int i = 0; i < 5; i++)
        {
            Transform btnTrans = btnContainer.GetChild(i);
            if (btnTrans != null)
            {
                if (i < m_unLockLevel)
                {
                    btnTrans.gameObject.SetActive(true);
                }
                else
                {
                    btnTrans.gameObject.SetActive(false);
                }

                if (i + 1 == m_unLockLevel)
                {
                    handTap.position = btnTrans.position;
                    handTap.gameObject.SetActive(true);
                }
            }
        }

        // A value of 6 or more means all five levels are open, so the dark overlay is removed.
        if (m_unLockLevel >= 6)
        {
            darkLayer.gameObject.SetActive(false);
        }
    }

    public void ChangeScene(GameObject go)
    {
        // Skips the first five characters of the name and parses the rest, so a name ending in "3"
        // after that prefix gives level 3. int.Parse throws if the remainder is not an integer,
        // and levels of zero or below are ignored.
        int level = int.Parse(go.name.Substring(5));
        if (level > 0)
        {
            handTap.gameObject.SetActive(false);
            functionSprkle.transform.position = go.transform.position;
            functionSprkle.Play();
            BlockLayer.Show("BlockLayer2");
            AudioManager.Instance.PlaySoundEffect("UI/button_press");
            AudioManager.Instance.PlaySoundEffect(string.Format("Map/{0}", level), 0.5f);

            ZoomIn(level);
            StartCoroutine(DelayChangeScene(level));
            UnlockManager.instance.SaveLvCompleteCount();
        }
    }

    IEnumerator DelayChangeScene(int level)
    {
        yield return new WaitForSeconds(3);
        Loading.Create(string.Format("Level{0}", level));
        // Only ever raises the value. With 3 unlocked, choosing level 3 stores 4, while choosing
        // level 1 changes nothing.
        if (level + 1 > m_unLockLevel)
        {
            UnlockManager.instance.SetMapLevel(level + 1);
        }
    }

    /// <summary>
    /// Each level maps to a quadrant whose x offset depends on this object's own scale. At a scale
    /// of 1, levels 1, 2 and 5 give x 1.92 and levels 3 and 4 give -1.92. Any other level leaves
    /// pos at zero. The scale and move tweens run side by side for one second.
    /// </summary>
    private void ZoomIn(int level)
    {
        Vector3 pos = Vector3.zero;
        if (level == 1)
        {
            pos = new Vector3(5.76f * transform.localScale.x - 3.84f, 0);
        }
        else if (level == 2)
        {
            pos = new Vector3(5.76f * transform.localScale.x - 3.84f, 2.5f);
        }
        else if (level == 3)
        {
            pos = new Vector3(-5.76f * transform.localScale.x + 3.84f, 0);
        }
        else if (level == 4)
        {
            pos = new Vector3(-5.76f * transform.localScale.x + 3.84f, 2.5f);
        }
        else if (level == 5)
        {
            pos = new Vector3(5.76f * transform.localScale.x - 3.84f, -2.5f);
        }
        container.DOScale(1.5f, 1);
        container.DOLocalMove(pos, 1);
    }
}
