/*
 * Base timed effect holding a value and a move count; Activate and Deactivate add it to and remove
 * it from GameManager.instance.modifierList, and subclasses build on both.
 */
using UnityEngine;

public class Modifier
{
    public float value;
    public int moveCount;

    public Modifier(float value, int moveCount)
    {
        this.value = value;
        this.moveCount = moveCount;
    }

    public virtual void Activate(GameObject obj)
    {
        GameManager.instance.modifierList.Add(this);
    }

    public virtual void Deactivate()
    {
        GameManager.instance.modifierList.Remove(this);
    }
}
