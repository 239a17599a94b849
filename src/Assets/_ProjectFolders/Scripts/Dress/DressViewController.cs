/*
 * Zooms the dress-up model by tweening its container's scale and height over half a second. Each
 * zoom first kills the container's running tweens, so a new zoom replaces the old one instead of
 * stacking on it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

public class DressViewController :BaseView
{
    public Transform container;
    public Transform model;

    public void ChangeSceneShowScale(GameObject go)
    {
    }
    public void ZoomIn()
    {
        model.localPosition = Vector3.zero;
        container.DOKill();
        container.DOScale(1.5f, 0.5f);
        container.DOLocalMoveY(-2.4f, 0.5f);
    }
    public void ZoomOut()
    {
        model.localPosition = Vector3.zero;
        container.DOKill();
        container.DOScale(1f, 0.5f);
        container.DOLocalMoveY(0f, 0.5f);
    }
    private void ZoomInShowShoes()
    {
        container.DOKill();
        container.DOScale(1.5f, 0.5f);
        container.DOLocalMoveY(2.4f, 0.5f);
        model.localPosition = new Vector3(0, 1f, 0f);
    }
}
