/*
 * Drives a pooled cloud sprite. Each time it is enabled it picks a random sprite, and Animate,
 * called separately, fades it in, drifts it and returns it to the pool once the drift ends.
 */
using UnityEngine;
using DG.Tweening;

public class CloudActor : MonoBehaviour
{
    public Sprite[] sprites;

    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length-1
        // can be picked.
        spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
    }

    private void OnDisable()
    {
    }

    public void Animate()
    {
        // The zero-duration fade sets alpha to 0 at once, so the fade-in starts from invisible.
        // The fade-in (2 s), hold (9 s) and fade-out (3 s) add up to the 14 s drift, so the cloud
        // is transparent when it is pooled.
        spriteRenderer.DOFade(0, 0);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(spriteRenderer.DOFade(1, 2))
            .AppendInterval(9f)
            .Append(spriteRenderer.DOFade(0, 3))
            .SetId("Cloud");

        transform.DOBlendableLocalMoveBy(new Vector3(Random.Range(0.5f, 1.5f), 0,Random.Range(0.5f,1.5f)), 14).OnComplete(() =>
        {
            MonoSingleton<ObjectPoolManager>.Instance.ReturnObjectToPool(gameObject);

        }).SetId("Cloud").SetEase(Ease.Linear);
    }
}
