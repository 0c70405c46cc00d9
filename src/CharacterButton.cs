/*
 * Holds one character entry's shop data in public fields, and a click passes only its Id to the
 * character menu manager.
 */
using UnityEngine;

public class CharacterButton : MonoBehaviour {
   
    public int Id;
    public string PlayerName;
    public Mesh mesh;
    public Material material;

    public float Price;
    public bool IsPurchased;
    public bool IsRealMoney;
    public bool IsAdSupported;

    public void OnButtonClick() {
        CharacterMenuManager.instance.SelectCharacter(Id);
    }
}
