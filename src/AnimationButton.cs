/*
 * Drives one falling tap target. ReadyClick tweens it down past the bottom of the UI controller,
 * and it then leaves in one of two ways. A click kills the tween without completing it, so the
 * miss callback stays silent, reports m_animationID to the click callback and posID to the destroy
 * callback. Finishing the fall reports posID to the miss callback and then the destroy callback.
 * Callbacks come from the setters, and each path destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AnimationButton : MonoBehaviour
{
	public int m_animationID;
	private int m_posID;
	private System.Action<int> m_onClickCall;
	private System.Action<int> m_onDestroyCall;
	private System.Action<int> m_onMissCall;

	public int PosID
	{
		get { return m_posID; }
		set { m_posID = value; }
	}


	private void Start()
	{
	}

	public void OnClickButton()
	{
		if (m_onClickCall != null)
		{
			m_onClickCall(m_animationID);
		}
		//-- 杀死原来的动画，播放过渡动画
		transform.DOKill(false);

        // Random.Range with int bounds excludes the max, so each of the two sounds has an even
        // chance.
        if(Random.Range(0,2) == 0)
        {
            AudioManager.Instance.PlaySoundEffect("practice/skating_practice1",1.0f);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("practice/skating_practice2",1.0f);
        }

		GetComponent<Image>().raycastTarget = false;
		PlaySuccessEffect();
	}

	public void ReadyClick()
	{
		var time = Random.Range(3f, 5f);
		var hei = (SkatingPageManager.Instance.uiController.transform as RectTransform).sizeDelta.y;
		// Fall time is 3 to 5 s, and with a controller height of 1920 the target local Y is -1010.
		// The linear ease keeps the speed constant.
		transform.DOLocalMoveY(-hei / 2 - 50f, time).SetEase(Ease.Linear).OnComplete(() =>
		{
			if (m_onMissCall != null)
			{
				m_onMissCall(m_posID);
			}
			if (m_onDestroyCall != null)
			{
				m_onDestroyCall(m_posID);
			}
			Destroy(gameObject);
		});
	}

	public void SetOnClickCallBack(System.Action<int> callback)
	{
		m_onClickCall = callback;
	}

	public void SetOnMissCallBack(System.Action<int> callback)
	{
		m_onMissCall = callback;
	}

	public void SetOnDestoryCallBack(System.Action<int> callback)
	{
		m_onDestroyCall = callback;
	}

	private void PlaySuccessEffect()
	{
		if (m_onDestroyCall != null)
		{
			m_onDestroyCall(m_posID);
		}
		Destroy(gameObject);
	}

	private void PlayMissEffect()
	{
		AudioManager.Instance.PlaySoundEffect("practice/miss");
		GetComponent<Image>().raycastTarget = false;
		if (m_onMissCall != null)
		{
			m_onMissCall(m_posID);
		}
		if (m_onDestroyCall != null)
		{
			m_onDestroyCall(m_posID);
		}
		Destroy(gameObject);
	}
}
