/*
 * A pooled object that, when the player's collider enters its trigger, runs the modifier created
 * on enable on itself and then returns itself to the pool.
 */
using UnityEngine;

public class Anvil : MonoBehaviour {
    
    private Modifier modifier;

    void OnEnable() {
        modifier = new AnvilModifier (-0.2f, 10);
    }

    private void OnTriggerEnter(Collider other) {           
		if (other.tag == "Player") {
            modifier.Activate(gameObject);

			ObjectPoolManager.Instance.ReturnObjectToPool (gameObject);
        }
    }
}
