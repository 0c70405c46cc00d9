/*
 * Queued jump input, replayed as a double tap on the player.
 */
using UnityEngine;

public class JumpCache : InputCache
{
    public JumpCache(Player player) : base(player)
    {

    }

    public override void Activate()
    {
        player.OnDoubleTap(new Model());
    }
}
