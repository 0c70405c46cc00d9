/*
 * Lowers the game's difficulty through GameManager when the player enters its trigger, then
 * returns itself to the pool.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
       if(other.tag == "Player")
        {
            GameManager.instance.DecreaseDifficulty();
            MonoSingleton<ObjectPoolManager>.Instance.ReturnObjectToPool(gameObject);
        }
    }
}
