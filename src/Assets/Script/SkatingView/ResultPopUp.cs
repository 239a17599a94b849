/*
 * Shows either the success panel or the failure panel depending on m_isSuccess, and plays the
 * matching particle and sounds when shown. The Retry and Tanks buttons record a name and close the
 * popup. On close, that name is passed to WillClose subscribers, which decide what happens next.
 */
using UnityEngine;

public class ResultPopUp : BasePopUp {
    public Particle2DSystem successParticle;
	public RectTransform success;
	public RectTransform failed;

	[HideInInspector]
	public bool m_isSuccess;
	System.Action<string> m_willClose;
	public event System.Action<string> WillClose {
		add {
			m_willClose += value;
		}
		remove {
			m_willClose -= value;
		}
	}
	/// <summary>
	/// Holds "retry" or "tanks" depending on the button pressed. It stays null if Close is reached
	/// any other way.
	/// </summary>
	string m_clickButtonName;
	protected override void OnStart ()
	{
		base.OnStart ();
		if (m_isSuccess) {
			success.gameObject.SetActive (true);
			failed.gameObject.SetActive (false);
		} else {
			success.gameObject.SetActive (false);
			failed.gameObject.SetActive (true);
		}
	}
	protected override void OnShow ()
	{
		base.OnShow ();
		if (m_isSuccess) {
			successParticle.Play();
			AudioManager.Instance.PlaySoundEffect ("practice/practice_success");
			AudioManager.Instance.PlaySoundEffect("practice/6",1f,0.2f);
		} else {
			AudioManager.Instance.PlaySoundEffect ("practice/practice_failure");
			AudioManager.Instance.PlaySoundEffect("practice/7",1f,0.2f);
		}
	}
	public void Retry(){
		m_clickButtonName = "retry";
		Close ();
	}
	public void Tanks(){
		m_clickButtonName = "tanks";
		Close ();
	}

	protected override void OnClose ()
	{
		base.OnClose ();
		// Subscribers are invoked only after the base close logic has run.
		if(m_willClose != null)
			m_willClose (m_clickButtonName);
	}
}
