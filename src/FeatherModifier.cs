/*
 * A Modifier that registers itself, switches the game to the AI state and calls Activate(5) on the
 * object's AI component; Deactivate only unregisters it.
 */
using UnityEngine;

public class FeatherModifier : Modifier
{
    public FeatherModifier(float value, int moveCount) : base(value, moveCount)
    {
    }

    public override void Activate(GameObject obj)
    {
        GameManager.instance.modifierList.Add(this);
        GameManager.instance.gameState = GameStates.AI;
        obj.GetComponent<AI>().Activate(5);
    }

    public override void Deactivate()
    {
        GameManager.instance.modifierList.Remove(this);
    }
}
