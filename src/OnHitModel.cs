/*
 * Event payload carrying what was hit as a string.
 */
using UnityEngine;

public class OnHitModel : Model
{
    public string hit;

    public OnHitModel(string hit)
    {
        this.hit = hit;
    }
}
