/*
 * Spinning pickup. When the player touches it outside the Hit state, it clears the player's queued
 * moves, plays the rocket sound, applies a FeatherModifier to the player and returns itself to the
 * pool.
 */
using UnityEngine;
using DG.Tweening;

public class Feather : MonoBehaviour
{
    Modifier modifier;
    Tween rotateTween;

    void Awake()
    {
        modifier = new FeatherModifier(0.25f, 10);
    }

    void OnEnable()
    {
        rotateTween = transform.DORotate(new Vector3(0, 360, 0), 2, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
    }

    void OnDisable()
    {
        rotateTween.Kill();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && GameManager.instance.gameState != GameStates.Hit)
        {
            // Queued swipes and jumps are discarded before the modifier is applied.
            other.GetComponent<Player>().moveCacheList.Clear();
            SoundManager.Instance.OnRocket();
            modifier.Activate(other.gameObject);
            MonoSingleton<ObjectPoolManager>.Instance.ReturnObjectToPool(gameObject);
        }
    }

}
