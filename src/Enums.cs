/*
 * States assigned to GameManager.instance.gameState and checked by the UI.
 */
using UnityEngine;

public enum GameStates
{
    Ongoing,
    Hit,
    AI,
    Tutorial,
    Menu,
    Rewind,
    MainMenu,
    Reward
}
