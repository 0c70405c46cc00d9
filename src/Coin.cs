/*
 * Spinning collectible coin. While enabled it loops a spin. When it touches the player it adds one
 * coin, plays its particle, hides its visuals, raises the pickup event and returns itself to the
 * pool one second later.
 */
using UnityEngine;
using DG.Tweening;

public class Coin : MonoBehaviour
{
    Tween rotateTween;
    public ParticleSystem coinParticle;
    public GameObject shadow;
    public GameObject coinMesh;
    BoxCollider boxCollider;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    void OnEnable()
    {
        // Adds 360° around local Y every 2 s, and -1 loops it forever, so the tween is kept and
        // killed in OnDisable.
        rotateTween = transform.DORotate(new Vector3(0,360,0),2,RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        shadow.SetActive(true);
        coinMesh.SetActive(true);
        boxCollider.enabled = true;
    }

    void OnDisable()
    {
        rotateTween.Kill();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            GameManager.instance.PlayerCoin++;
            // Turning the collider off first stops a second pickup during the one-second wait.
            boxCollider.enabled = false;
            coinParticle.Play();
            shadow.SetActive(false);
            coinMesh.SetActive(false);
            // SetUpdate(true) runs the delay on unscaled time, so it still fires if the time scale
            // is changed.
            DOVirtual.DelayedCall(1, () =>
            {
                MonoSingleton<ObjectPoolManager>.Instance.ReturnObjectToPool(gameObject);
            }).SetUpdate(true);
            EventManager.TriggerEvent(Events.COIN_PICKUP, new Model());
        }
    }
}
