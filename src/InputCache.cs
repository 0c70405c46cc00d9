/*
 * Base for queued player inputs; subclasses replay them through Activate.
 */
using UnityEngine;

public class InputCache
{
    public Player player;

    public InputCache(Player player)
    {
        this.player = player;
    }

    public virtual void Activate()
    {

    }
}
