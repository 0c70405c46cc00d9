/*
 * A Modifier that, while registered in GameManager.instance.modifierList, raises
 * PlayerSpeedMultiplier by value; Deactivate unregisters it and subtracts the same amount.
 */
using UnityEngine;

public class AnvilModifier : Modifier
{
    public AnvilModifier(float value, int moveCount) : base(value, moveCount)
    {
    }

    public override void Activate(GameObject obj)
    {
        GameManager.instance.modifierList.Add(this);
        GameManager.instance.PlayerSpeedMultiplier = GameManager.instance.PlayerSpeedMultiplier + value;
    }

    public override void Deactivate()
    {
        GameManager.instance.modifierList.Remove(this);
        GameManager.instance.PlayerSpeedMultiplier = GameManager.instance.PlayerSpeedMultiplier - value;
    }
}
