/// <summary>
/// String keys passed to EventManager.Subscribe and Unsubscribe, as CameraRig does with
/// PLAYER_MOVE, HIT, REWIND, RESET_GAME and the home menu keys. The fields are static but neither
/// readonly nor const, so each value can be reassigned at run time.
/// </summary>
public static class Events {
    public static string INPUT = "input";
    public static string PLAYER_MOVE = "playerMove";
    public static string ENEMY_MOVE = "enemyMove";
    public static string DOUBLE_TAP = "doubleTap";
    public static string JUMP = "jump";
    public static string DIFFICULTY_CHANGED = "difficultyChanged";
    public static string END_GAME = "endGame";
    public static string GAME_START = "gameStart";
    public static string RESET_GAME = "resetGame";
    public static string COIN_PICKUP = "coinPickup";
    public static string TICK = "tick";
    public static string HIT = "hit";
    public static string REWIND = "rewind";
    public static string REJECT_VIDEO = "rejectVideo";
    public static string WATCH_VIDEO = "watchVideo";
    public static string JUMP_TOGGLE = "jumpToggle";
    public static string DISABLE_ADS = "disableAds";
    public static string ENTER_HOME_MENU = "enterHomeMenu";
    public static string EXIT_HOME_MENU = "exitHomeMenu";
}
