/*
 * Switches a day-reward slot from its locked panel to its unlocked one when Unlock is called.
 */
using UnityEngine;

public class UIDayReward : MonoBehaviour
{
    public GameObject lockedPanel;
    public GameObject unlockedPanel;

    public void Unlock()
    {
        lockedPanel.SetActive(false);
        unlockedPanel.SetActive(true);
    }
}
