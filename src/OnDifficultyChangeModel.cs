/*
 * Event payload carrying a new difficulty level as an int.
 */
using UnityEngine;

public class OnDifficultyChangeModel : Model
{
    public int difficulty;

    public OnDifficultyChangeModel(int difficulty)
    {
        this.difficulty = difficulty;
    }
}
