/*
 * Payload for PLAYER_MOVE; UiManager shows platformId as the current score.
 */
using UnityEngine;

public class OnPlayerMoveModel: Model
{
    public Vector3 order;
    public int platformId;
    public OnPlayerMoveModel(Vector3 order, int platformId)
    {
        this.order = order;
        this.platformId = platformId;
    }
}
