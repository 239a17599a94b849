/*
 * Pulses this object's scale and plays a click sound when a single-touch or mouse press lands on
 * its 2D collider and not on UI. IsInputHitMoregame casts at the pointer's world point with zero
 * direction and distance, so it tests overlap at that spot only.
 */
using UnityEngine;
using DG.Tweening;

public class MoreGameAnim : MonoBehaviour {
    public float changeScale = 0.07f;
    public float during = 0.4f;
    private float _baseScale;
	
	// Update is called once per frame
	void Update () {
		if(Input.touchCount < 2 && Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI() && IsInputHitMoregame())
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // The base scale is captured on the first tap only, so a tap during a pulse can't
            // compound it. With base 1 and changeScale 0.07, the scale goes 1, 1.07, 1, each half
            // taking during/2.
            if(_baseScale == 0.0f)
            {
                _baseScale = this.transform.localScale.x;
            }
            this.transform.DOKill(false);
            Sequence seq = DOTween.Sequence();
            seq.Append(this.transform.DOScale(_baseScale * (1f + changeScale), during / 2.0f));
            seq.Append(this.transform.DOScale(new Vector3(_baseScale, _baseScale, 1.0f), during / 2.0f));
            seq.Play();
        }		
	}
    private bool IsInputHitMoregame()
    {
        var hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0.0f, LayerMask.NameToLayer("Everything"));
        foreach(var hit in hits)
        {
            if(hit && hit.collider.gameObject == this.gameObject)
            {
                return true;
            }
        }
        return false;
    }
}
