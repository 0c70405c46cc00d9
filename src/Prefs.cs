/// <summary>
/// Two groups of string keys: PrefabNames names prefab kinds such as platform, anvil and coin, and
/// Prefs names player values.
/// </summary>
public static class PrefabNames {
    public static string PLATFORM = "platform";
    public static string ANVIL = "anvil";
    public static string FEATHER = "feather";
    public static string PICKUP = "pickup";
    public static string ROCKET = "rocket";
    public static string COIN = "coin";
    public static string BEST = "best";
}
/// <summary>
/// Keys for player data such as coins, highscore and purchased characters, where code that reads
/// and writes one value must use the same key.
/// </summary>
public static class Prefs {
 
    public static string PLAYER_COIN = "PlayerCoin";
    public static string PLAYER_HIGHSCORE = "PlayerHighscore";
    public static string PURCHASED_CHARACTERS = "PurchasedCharacters";
    public static string PLAYER_CHARACTER_NAME = "PlayerCharacterName";
    public static string ENEMY_CHARACTER_NAME = "EnemyCharacterName";
    public static string ADS_REMOVED = "AdsRemoved";
    public static string TOTAL_GAME_COUNT = "TotalGameCount";
    public static string UNLOCKED_CHARACTERS = "UnlockedCharacters";

    public static string PLAY_DATE = "PlayDate";
    public static string DAY_STREAK = "DayStreak";
}
