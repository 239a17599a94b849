/*
 * Init and UnlockLevels have empty bodies, and ShowUI only waits 0.1 seconds, so MapPageManager's
 * calls produce nothing visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MapUIController : MonoBehaviour
{
    public void Init()
    {

    }

    public void UnlockLevels()
    {

    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);
    }
}
