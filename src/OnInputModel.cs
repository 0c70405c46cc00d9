/*
 * Event payload carrying the direction of one player input.
 */
using UnityEngine;

public class OnInputModel : Model
{
    public Directions direction;

    public OnInputModel(Directions direction)
    {
        this.direction = direction;
    }
}
