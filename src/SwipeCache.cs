/*
 * Queued swipe input that replays its stored direction through Player.Move when activated.
 */
using UnityEngine;

public class SwipeCache: InputCache
{
    public Directions direction;

    public SwipeCache(Player player, Directions dir) : base(player)
    {
        this.direction = dir;
    }

    public override void Activate()
    {
        player.Move(direction);
    }
}
