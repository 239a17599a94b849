/*
 * Runs a three-box gift popup. OnStart sets the background and closed-box sprites, and OnShow
 * starts the Animator. OnAnimComplete then makes the three box buttons clickable and turns the
 * Animator off. OnClickBox opens the chosen box and loads a random reward image at that box's
 * position. ShowRewardAnim then animates the reward, fades the boxes and plays particles. After a
 * 3 second hold it invokes OnComplete and, if autoMap is set, loads MapPage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;
using System;

public class PresentPopupController : BasePopUp {

    [Space]
    public Image bg;
    public Image title;
    public Image box1, box2, box3;
    public Image reward;
    public ParticleSystem paticle;

    [Header("数据")]
    public TextAsset csv;
    public Data[] datas;
    public Action OnComplete;
    public bool autoMap = true;

    protected override void OnStart() {
        base.OnStart();
        bg.sprite = loadedSprite["comm/box/bg.png"];
        box1.sprite = loadedSprite["comm/box/box1_2.png"];
        box2.sprite = loadedSprite["comm/box/box2_2.png"];
        box3.sprite = loadedSprite["comm/box/box3_2.png"];
    }

    protected override void OnShow() {
        base.OnShow();
        this.GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Boxes stay locked until this runs, so none can be opened before the intro animation reports
    /// completion.
    /// </summary>
    public void OnAnimComplete() {
        box1.GetComponent<Button>().interactable = true;
        box2.GetComponent<Button>().interactable = true;
        box3.GetComponent<Button>().interactable = true;
        gameObject.GetComponent<Animator>().enabled = false;

    }

    /// <summary>
    /// All three buttons are locked first, so only one box opens per showing. The sprite key comes
    /// from the image name, so a box named box2 switches to comm/box/box2_1.png.
    /// </summary>
    public void OnClickBox(Image img) {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        box1.GetComponent<Button>().interactable = false;
        box2.GetComponent<Button>().interactable = false;
        box3.GetComponent<Button>().interactable = false;
        Vector3 pos = img.rectTransform.anchoredPosition;
        img.sprite = loadedSprite["comm/box/" + img.name + "_1.png"];
        img.SetNativeSize();
        img.transform.DOLocalJump(pos, 50f, 1, 0.2f).OnComplete(() => {
            img.sprite = loadedSprite["comm/box/" + img.name + "_1.png"];
            img.SetNativeSize();
        });
        // The reward starts at the clicked box's position, and ShowRewardAnim later moves it to
        // fixed points.
        reward.rectTransform.anchoredPosition = pos;
        // An integer Random.Range excludes its upper bound, so the path is one of rewards/1.png
        // through rewards/8.png.
        string path = string.Format("rewards/{0}.png", UnityEngine.Random.Range(1, 9));
        // Sizing and the reward animation wait until the loaded texture arrives in this callback.
        StartCoroutine(LoadSpriteAndReplace(path, reward,(Texture2D obj) => {
            reward.SetNativeSize();
            StartCoroutine(ShowRewardAnim());
        }));
    }

    IEnumerator ShowRewardAnim() {
        AudioManager.Instance.PlaySoundEffect("UI/particles",1f);
        reward.color = Color.white;
        reward.transform.localScale = Vector3.zero;
        reward.transform.DOScale(0.8f, 1f);
        reward.rectTransform.DOAnchorPos(new Vector2(0,70f),1f).SetEase(Ease.OutSine);
        // The 1.2 s delay lets the 1 s rise to y 70 finish before the drop to y -20 begins. The
        // coroutine resumes about 2.2 s after the reward appears.
        yield return reward.rectTransform.DOAnchorPos(new Vector2(0, -20f), 1f).SetEase(Ease.InSine).SetDelay(1.2f).WaitForCompletion();
        box1.DOFade(0f,0.3f);
        box2.DOFade(0f, 0.3f);
        box3.DOFade(0f, 0.3f);
        paticle.transform.position = reward.transform.position;
        paticle.Play();
        // This pulse loops forever between 0.8 and 0.6 scale and keeps running after OnComplete.
        reward.transform.DOScale(0.6f,0.75f).SetLoops(-1,LoopType.Yoyo);
        yield return new WaitForSeconds(3f);
        if (OnComplete != null)
            OnComplete();
        if (autoMap) {
            Loading.Create("MapPage");
        }
    }

    [Serializable]
    public class Data {
        public string lv;
        public string id;
        public string img;
    }

}
