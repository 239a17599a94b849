/*
 * Guides the player through dressing the model in a fixed order: cloth, then shoes, then hair.
 * Each dragged tool raises its sorting order and disables its collider while it moves. Dropping it
 * on its target sets a flag, changes the model and plays effects. After each step,
 * CheckAllComplete either moves the looping hand tip to the first unfinished step or, once all
 * three flags are set, shows the OK button. The hair step plays a timed comb tween before it
 * counts as done.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;
using Alrolia;

public class DressView : MonoBehaviour {
    public ModelController modelController;
    public Transform cloth, shoe, comb;
    public Transform destCloth, destShoe, destComb;
    public Particle2DSystem select_particle;
    public Particle2DSystem hairParticle;
    /// <summary>
    /// Completion flags read by CheckAllComplete in the order cloth, shoes, hair. The hint
    /// therefore always points at the first step not yet done.
    /// </summary>
    private bool m_bClothOver, m_bShoesOver, m_bHairOver;
    /// <summary>
    /// Its first two children are the two points the comb moves back and forth between.
    /// </summary>
    public Transform combMovePosContainer;
    void Start() {
        modelController.ShowFirstDress();
        // All flags are still false here, so the first hint runs from cloth to destCloth.
        CheckAllComplete();
    }
    public void OnBegainDrag(SpriteRenderer sp) {
        // Order 100 draws the dragged sprite above the other sprites. The collider stays off until
        // OnToolBack turns it back on when the tool tweens home.
        sp.sortingOrder = 100;
        sp.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        var drag = sp.gameObject.GetComponent<SpriteDrag>();
        drag.sendHoverEvent = true;
        // Removing the handler before adding it means repeated drags leave only one subscription.
        drag.OnTweenBackAction -= OnToolBack;
        drag.OnTweenBackAction += OnToolBack;
        CancelInvoke("SelectOneShowHandTip");
    }
    void OnToolBack(SpriteDrag drag) {
        drag.gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }
    public void OnHoverCloth(SpriteCollisionTriggerTool tool) {
        m_bClothOver = true;
        // The used tool is hidden, so this step cannot be triggered again.
        tool.gameObject.SetActive(false);
        modelController.ChangePracticeCloth();
        SkatingPageManager.Instance.uiController.HideHandTip();
        AudioManager.Instance.PlaySoundEffect("practice/1");
        CheckAllComplete();
        PlayParticle(tool.cols[0].transform.position);
    }
    public void OnHoverShoes(SpriteCollisionTriggerTool tool) {
        m_bShoesOver = true;
        tool.gameObject.SetActive(false);
        modelController.ChangePracticeShoes();
        SkatingPageManager.Instance.uiController.HideHandTip();
        PlayParticle(tool.cols[0].transform.position);
        AudioManager.Instance.PlaySoundEffect("practice/2");
        CheckAllComplete();
    }
    public void OnHoverHair(SpriteCollisionTriggerTool tool) {
        // Hover can fire again while the comb animation runs; this flag makes the step run only
        // once.
        if (m_bHairOver) return;
        // The position is read before the collider is destroyed. It is used later to place the
        // hair particle.
        var pos = tool.hoverCollider2D.transform.position;
        Destroy(tool.hoverCollider2D);
        m_bHairOver = true;
        SkatingPageManager.Instance.uiController.HideHandTip();
        // Dragging is turned off so the sequence fully controls the comb until OnComplete
        // re-enables it.
        tool.GetComponent<SpriteDrag>().enabled = false;
        AudioManager.Instance.PlayMusic("Effect/hair_dye");
        var seque = DOTween.Sequence();
        // Three passes of 0.2 s plus 0.5 s take 2.1 s in total. The hair changes after the second
        // pass, at 1.4 s.
        seque.Append(tool.transform.DOMove(combMovePosContainer.GetChild(0).position, 0.2f));
        seque.Append(tool.transform.DOMove(combMovePosContainer.GetChild(1).position, 0.5f));
        seque.Append(tool.transform.DOMove(combMovePosContainer.GetChild(0).position, 0.2f));
        seque.Append(tool.transform.DOMove(combMovePosContainer.GetChild(1).position, 0.5f));
        seque.AppendCallback(() => modelController.ChangePracticeHair());
        seque.Append(tool.transform.DOMove(combMovePosContainer.GetChild(0).position, 0.2f));
        seque.Append(tool.transform.DOMove(combMovePosContainer.GetChild(1).position, 0.5f));
        seque.Play().OnComplete(() => {
            AudioManager.Instance.StopMusicByPath("Effect/hair_dye");
            tool.GetComponent<SpriteDrag>().enabled = true;
            tool.GetComponent<SpriteRenderer>().sprite = tool.defaultSprite;
            tool.GetComponent<SpriteDrag>().BackPosition();
            // m_bHairOver was already set, so with cloth and shoes done this call reaches the OK
            // button.
            CheckAllComplete();
            AudioManager.Instance.PlaySoundEffect("practice/3");
            hairParticle.transform.position = pos;
            hairParticle.Play();
            AudioManager.Instance.PlaySoundEffect("practice/change_outfits");
        }
        );
    }

    /// <summary>
    /// Example: cloth and shoes are done but hair is not, so the tip loops from comb to destComb
    /// with a 1.5 s move. When all three are done, the sound plays and the OK button appears.
    /// </summary>
    private void CheckAllComplete() {
        if (!m_bClothOver) {
            SkatingPageManager.Instance.uiController.ShowHandTip(cloth.position, destCloth.position, 1.5f);
            return;
        } else if(!m_bShoesOver)
        {
            SkatingPageManager.Instance.uiController.ShowHandTip(shoe.position, destShoe.position, 1.5f);
            return;
        } else if(!m_bHairOver)
        {
            SkatingPageManager.Instance.uiController.ShowHandTip(comb.position, destComb.position, 1.5f);
            return;
        }
        AudioManager.Instance.PlaySoundEffect("practice/4",1f,2f);
        SkatingPageManager.Instance.uiController.ShowOkBtn();
    }
    void PlayParticle(Vector3 pos) {
        // If no particle is assigned, both the effect and its sound are skipped.
        if (select_particle) {
            print(pos.y);
            select_particle.transform.position = pos;
            select_particle.Play();
            AudioManager.Instance.PlaySoundEffect("practice/change_outfits");
        }
    }
}
