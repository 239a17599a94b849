using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game's pages: the current page, the unlock events, shared sounds and particle, the level lock.
/// </summary>
public class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;
    public static int MODEL_ID = 1;

    public bool STEP_1, STEP_2, STEP_3, STEP_4, STEP_5, STEP_6, STEP_7, STEP_8;

    [Header("Sounds")]
    public string clickIconsSound = "UI/button_common";
    public List<string> generalSounds;
    public Particle2DSystem successSmallParticle;

    // Set here: the pages' own private Awake hides any Awake of ours.
    protected override IEnumerator Start()
    {
        gamePageInstance = this;
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);
        Messenger.AddListener("event_unlock_full", OnUnlockFull);
        Messenger.AddListener("event_unlock_noads", OnUnlockNoAds);
        return base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
        Messenger.RemoveListener("event_unlock_full", OnUnlockFull);
        Messenger.RemoveListener("event_unlock_noads", OnUnlockNoAds);
        if (gamePageInstance == this) { gamePageInstance = null; }
    }

    protected virtual void OnUnlockContents() { }
    protected virtual void OnUnlockLevels() { }
    protected virtual void OnUnlockFull() { }
    protected virtual void OnUnlockNoAds() { }

    public void PlayClickIconsSound()
    {
        AudioManager.Instance.PlaySoundEffect(clickIconsSound);
    }

    // One of the general voices, at random.
    public void PlayGeneralRandomSound()
    {
        if (generalSounds != null && generalSounds.Count > 0)
        {
            AudioManager.Instance.PlaySoundEffect(generalSounds[UnityEngine.Random.Range(0, generalSounds.Count)]);
        }
    }

    public void PlaySuccessSmallParticle(Vector3 pos)
    {
        if (successSmallParticle)
        {
            successSmallParticle.transform.position = pos;
            successSmallParticle.Play();
        }
    }

    // Runs onOpen at once when the scene is unlocked; otherwise the lock covers the page until it is removed.
    public void ShowSceneLock(string id, Action onOpen)
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(id))
        {
            if (onOpen != null) { onOpen(); }
            return;
        }
        Transform locked = Instantiate(Resources.Load<Transform>("ScenLocked"));
        locked.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        locked.localScale = Vector3.one;
        locked.localPosition = Vector3.zero;
        ScenLockedController controller = locked.GetComponent<ScenLockedController>();
        controller.unlockId = id;
        controller.removed = onOpen;
    }
}
