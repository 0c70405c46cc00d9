/*
 * Bobs the object toward world height 1 in an endless yoyo while enabled, and resets it for reuse
 * once disabled.
 */
using UnityEngine;
using DG.Tweening;

public class BestActor : MonoBehaviour {
    
    private Tween bobTween;

    private void OnEnable() {
        bobTween = transform.DOMoveY (1, 0.5f).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnDisable() {
        bobTween.Kill (false);
        transform.localPosition = Vector3.zero;
    }
}
