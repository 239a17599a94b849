/*
 * Runs a persistent loading overlay that carries the game from the current scene through a
 * "LoadingPage" scene into nextScene, then fades itself out. Awake keeps the object across scene
 * loads and publishes it in current. Start blocks input, waits delay, optionally fades the game
 * audio, raises OnLoadStart and starts LoadNextScene. Update drives the loadingProgress fill from
 * m_ao, the async operation that LoadNextScene keeps replacing, and raises OnLoadEnd once the bar
 * is full and the scene is in. Remove plays RemoveAnim, which restores audio, raises OnRemoved and
 * destroys the overlay; launch mode calls Remove itself, otherwise the overlay stays until
 * something calls it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LoadingStudio : MonoBehaviour {
	public static LoadingStudio current;
	public Canvas canvas;
	public Image block;
	public float tweenTime = 0.5f;

	public GameObject content;
	public Image loadingProgress;

	public float delay;
	public float nextDelay;
	public string nextScene;

	public bool isLaunchLoading=false;
	public Transform bar;

	AsyncOperation m_ao;

	float m_progress;
	Image m_canvasBlock;

	public event System.Action<LoadingStudio> OnLoadStart;
	public event System.Action<LoadingStudio> OnLoading;
	public event System.Action<LoadingStudio> OnLoadEnd;
	public event System.Action<LoadingStudio> OnRemoved;

    public GameObject studioAnim;
    public GameObject bg;

	public static string prevSceneName = string.Empty;

	//是否已加载下一个场景
	bool m_isLoadedNextScene;

	bool m_loadingProgressIsEnd = false;
	public bool loadingProgressIsEnd{
		get {
			return m_loadingProgressIsEnd;
		}
	}


	void Awake () {
		DontDestroyOnLoad(gameObject);

        Vector3 pos = transform.position;
        pos.z = Camera.main.transform.position.z + Camera.main.nearClipPlane - 100;
        transform.position = pos;

        current = this;

		InputUtil.isOnUI = true;

		if(studioAnim)
			studioAnim.SetActive (false);
		bg.SetActive (false);
		if (isLaunchLoading) {
			begin_time = Time.time;
		}
    }

	System.Collections.IEnumerator Start () {
        canvas.worldCamera = Camera.main;
        // Sets z to 1 unit past the camera's near plane, e.g. camera z -10 with near 0.3 gives
        // -8.7; this replaces the depth set in Awake, and LoadNextScene repeats it for the new
        // scene's camera.
        transform.position = new Vector3(0, 0, Camera.main.nearClipPlane + 1f + Camera.main.transform.position.z);
        

        // Black at zero alpha, so RemoveAnim can fade it to opaque and back to hide the swap.
        block.color = new Color(0, 0, 0, 0);
		AddCanvasBlock();

		yield return new WaitForSeconds(delay);

		if (isLaunchLoading) {
			// Launch mode remembers the music level, fades it to 0 over tweenTime, and only then
			// saves and mutes the overall volume; RemoveAnim restores both from these fields.
			m_bgMusicVolume = AudioManager.Instance.bgMusicVolume;
			if (m_bgMusicVolume > 0f) {
				DOTween.To (() => {
					return AudioManager.Instance.bgMusicVolume;
				}, (x) => {
					AudioManager.Instance.bgMusicVolume = x;
				}, 0, tweenTime).OnComplete(() => {
					m_volume = AudioManager.Instance.volume;
					AudioManager.Instance.volume=0;
				});
			} else {
				m_volume = AudioManager.Instance.volume;
				AudioManager.Instance.volume = 0f;
			}
		}

		if (OnLoadStart != null) {
			OnLoadStart (this);
		}

		if (!string.IsNullOrEmpty(nextScene)) {
			if (loadingProgress) {
				loadingProgress.fillAmount = 0;
			}

			StartCoroutine(LoadNextScene());
		}
	}

	void CheckAdShow(){
		if (string.IsNullOrEmpty (nextScene)) {
			Remove ();
		} else {
			StartCoroutine (LoadNextScene ());
		}
	}

	private float m_bgMusicVolume;
	private float m_volume;

	/// <summary>
	/// Loads in two steps, first "LoadingPage" and then nextScene, and polls each one until it is
	/// done. prevSceneName is recorded before anything unloads.
	/// </summary>
	System.Collections.IEnumerator LoadNextScene () {
		prevSceneName = SceneManager.GetActiveScene().name;
		m_isLoadedNextScene = false;
		Messenger.Cleanup ();

		m_ao = SceneManager.LoadSceneAsync("LoadingPage");
		while (!m_ao.isDone) yield return 0;

		canvas.worldCamera = Camera.main;

		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

		if (!isLaunchLoading) {
			Resources.UnloadUnusedAssets ();
		}

		if (bar) {
			bar.gameObject.SetActive (true);
		}
        bg.SetActive(true);
        if(studioAnim)
        {
            studioAnim.SetActive(true);
            Resources.UnloadUnusedAssets();
            yield return new WaitForSeconds(3);
        }
		if (nextDelay>0) {
			yield return new WaitForSeconds (nextDelay);
		}

		if (OnLoading!=null) {
			OnLoading (this);
		}

		m_ao = SceneManager.LoadSceneAsync(nextScene);
		while (!m_ao.isDone) yield return 0;

		canvas.worldCamera = Camera.main;

		// The new scene brings its own camera and tagged canvas, so the overlay is re-aimed and a
		// fresh input block is added under the new canvas.
		transform.position = new Vector3(0, 0, Camera.main.nearClipPlane + 1f + Camera.main.transform.position.z);

		AddCanvasBlock ();

		yield return new WaitForEndOfFrame ();

		m_isLoadedNextScene = true;

		// With no progress bar, Update would never finish the load, so OnLoadEnd is raised here
		// instead.
		if (loadingProgress==null) {
			m_ao = null;
			m_loadingProgressIsEnd = true;
			if (OnLoadEnd != null) {
				OnLoadEnd (this);
			}
		}

        if(isLaunchLoading)
        {
            Remove();
        }

        print("--Remove----");
	}

	public void Remove () {
		StartCoroutine(RemoveAnim());
	}

	System.Collections.IEnumerator RemoveAnim () {
		// Fades to opaque, destroys content while the screen is covered, then fades back, each
		// step taking tweenTime.
		yield return block.DOFade (1, tweenTime).WaitForCompletion ();
		Destroy (content);
		yield return block.DOFade (0, tweenTime).WaitForCompletion ();
		if (isLaunchLoading) {
			if (AudioManager.Instance.bgMusicVolume!=m_bgMusicVolume) {
				DOTween.To (() => {
					return AudioManager.Instance.bgMusicVolume;
				}, (x) => {
					AudioManager.Instance.bgMusicVolume = x;
				},m_bgMusicVolume , tweenTime);
			}
			AudioManager.Instance.volume = m_volume;
		}
		Loading.current=null;
		if (OnRemoved != null) {
			OnRemoved (this);
		}
		// Destroy is deferred to the end of the frame, so the lines after it still run.
		Destroy (gameObject);

		InputUtil.isOnUI = false;
		if(m_canvasBlock)
			Destroy (m_canvasBlock.gameObject);
	}

	/// <summary>
	/// Adds a transparent 2048x2048 Image at the centre of the object tagged "Canvas". Because an
	/// Image is a raycast target by default, it catches UI pointer events while loading. Only the
	/// latest block is held in m_canvasBlock for RemoveAnim to destroy.
	/// </summary>
	void AddCanvasBlock () {
		GameObject go = new GameObject("___block");
		m_canvasBlock = go.AddComponent<Image>();
		m_canvasBlock.color = new Color(0, 0, 0, 0);
		m_canvasBlock.rectTransform.sizeDelta = new Vector2(2048, 2048);
		go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
	}

	void Update () {
		if (isLaunchLoading) {
			UpdateLaunch ();
		} else {
			UpdateNormal ();
		}
	}


	void UpdateNormal () {
		if (loadingProgress && m_ao != null) {
			m_progress = m_ao.progress;
			if (m_isLoadedNextScene) {
				m_progress = 1f;
			}
			// The fill grows 0.02 per frame toward the target, so a full bar takes at least 50
			// frames. Clearing m_ao after OnLoadEnd stops further updates.
			if (loadingProgress.fillAmount < m_progress) {
				loadingProgress.fillAmount += 0.02f;
				if (loadingProgress.fillAmount >= 1f && m_isLoadedNextScene) {
					m_ao = null;
					m_loadingProgressIsEnd = true;
					if (OnLoadEnd != null) {
						OnLoadEnd (this);
					}
				}
			}
		}
	}

	float min_waiting_time = 5f;
	float begin_time;
	bool count_flag;
	float progress_count;
	float time_count;

	/// <summary>
	/// While the operation is below 0.9, the target is half its progress, so at most 0.45. After
	/// that, if less than min_waiting_time has passed since Awake, the remaining gap is spread over
	/// the remaining time: a target of 0.45 at 2 s leaves 0.55 over 3 s, about 0.18 per second,
	/// reaching 1 at 5 s. count_flag fixes that rate once. The fill climbs 0.008 per frame, taking
	/// 125 frames from empty to full.
	/// </summary>
	void UpdateLaunch () {
		if (loadingProgress && m_ao != null) {
			if (m_ao.progress >= 0.9f) {
				float dt= Time.time -begin_time;
				if (dt < min_waiting_time) {
					if (m_progress >= 1f) {
						m_progress = 1f;
					}
					if (!count_flag) {
						count_flag = true;
						progress_count = 1f - m_progress;
						time_count = min_waiting_time-dt;
					}
					m_progress += (progress_count/time_count)*Time.deltaTime;
				} else {
					m_progress = 1f;
					m_ao.allowSceneActivation=true;
				}
			} else {
				m_progress = m_ao.progress * 1f / 2f;
			}
			if (loadingProgress.fillAmount <= m_progress) {
				loadingProgress.fillAmount += 8f/1000f;
				if (loadingProgress.fillAmount >= 1f) {
					loadingProgress.fillAmount = 1f;
				}
				if (loadingProgress.fillAmount >= 1f && m_isLoadedNextScene) {
					m_ao = null;
					m_loadingProgressIsEnd = true;
					if (OnLoadEnd != null) {
						OnLoadEnd (this);
					}
				}
			}
		}
	}


	/// <summary>
	/// Returns the live overlay and ignores the arguments if one exists. A destroyed overlay
	/// compares equal to null, so a new one is then instantiated, and its Awake sets current.
	/// </summary>
	public static LoadingStudio CreateStudio (string nextScene, float delay = 0) {
		if (current == null) {
			LoadingStudio prefab = Resources.Load<LoadingStudio>("LoadingStudio");
			LoadingStudio loading = Instantiate(prefab);
			loading.nextScene = nextScene;
			loading.delay = delay;
			return loading;
		} else {
			return current;
		}
	}
}
