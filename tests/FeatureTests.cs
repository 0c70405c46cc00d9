/*
 * Plays game features end to end through the GameTest helpers: each test launches or starts a run,
 * drives it with command strings passed to Do and with Run for stretches of time, then checks game
 * state, UI text, sounds, saved ObscuredPrefs values and what the services logged or recorded. Put
 * places a pooled item on a path tile, Hop sends the next path key n times with a wait after each,
 * and Caught lets time pass until the cube is hit. Store purchases never complete, because the
 * UnityPurchasing stub answers Initialize with OnInitializeFailed, so the shop tests call
 * IAPManager.ProcessPurchase directly.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using NotificationSystem;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

public class FeatureTests : GameTest
{
    void Put(string item, int id) => ObjectPoolManager.Instance.GetObjectFromPool(item, Tile(id).order, Quaternion.identity);
    /// <summary>
    /// Each step sends the key for the next path tile and then waits, 0.34 seconds unless another
    /// wait is given.
    /// </summary>
    void Hop(int n, string wait = "0.34") { for (int i = 0; i < n; i++) Do(NextKey() + " wait " + wait); }
    /// <summary>
    /// Advances in 0.1 s steps until the state is Hit, for at most 100 steps, that is 10 seconds;
    /// if no hit comes the loop simply ends.
    /// </summary>
    void Caught() { for (int i = 0; i < 100 && Game.gameState != GameStates.Hit; i++) Run(0.1f); }
    /// <summary>
    /// activeInHierarchy, so a panel under an inactive parent counts as hidden.
    /// </summary>
    static bool Shown(GameObject panel) => panel.activeInHierarchy;

    [Fact]
    public void CoinIsCollectedWithItsSoundAndSavedAtTheEndOfTheRun()
    {
        StartRun();
        // Every coin already in the scene goes back to the pool, so the only coin the next move
        // can pick up is the one placed on tile 1.
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Coin>()) ObjectPoolManager.Instance.ReturnObjectToPool(c.gameObject);
        int coins = Game.PlayerCoin;
        Put(PrefabNames.COIN, 1);
        Do(NextKey());
        // The in-game text shows the new total at once, e.g. 40 coins before the move gives "41".
        Assert.Equal((coins + 1).ToString(), Ui.coinText.text);
        Assert.Same(SoundManager.Instance.coinClip, SoundManager.Instance.coinSource.lastPlayedClip);
        // The saved count is checked only after the hit, 2.5 s of game over and a retry.
        Caught();
        Run(2.5f);
        Do("retry");
        Assert.Equal(coins + 1, ObscuredPrefs.GetInt(Prefs.PLAYER_COIN));
    }

    [Fact]
    public void PickupSlowsTheEnemyAnvilSlowsTheCubeAndRocketFliesItself()
    {
        StartRun();
        // Pickup on tile 1, anvil on tile 2 and rocket on tile 13, so the hops below meet them in
        // that order.
        Put(PrefabNames.PICKUP, 1);
        Put(PrefabNames.ANVIL, 2);
        Put(PrefabNames.ROCKET, 13);
        float enemy = Game.EnemySpeed;
        Hop(1);
        // xUnit rounds both values to 3 decimal places before comparing, so float error in enemy *
        // 0.9 does not fail the test.
        Assert.Equal(enemy * 0.9f, Game.EnemySpeed, 3);
        Hop(1, "0.42");
        Assert.Equal(0.8f, Game.PlayerSpeedMultiplier, 3);
        // The slowdown lasts through the nine hops from tile 2 to tile 11 and is gone once the
        // next hop lands on tile 12.
        Hop(9, "0.42");
        Assert.Equal(0.8f, Game.PlayerSpeedMultiplier, 3);
        Hop(1, "0.42");
        Assert.Equal(1f, Game.PlayerSpeedMultiplier, 3);
        // Landing on tile 13 hands the cube to the rocket: the state becomes AI with its indicator
        // shown, and 2.5 s later the cube is on tile 18 or further, play is Ongoing and the
        // indicator hidden.
        Hop(1);
        Assert.Equal(GameStates.AI, Game.gameState);
        Assert.True(Shown(Ui.RocketIndicatorPanel));
        Run(2.5f);
        Assert.True(Cube.currentId >= 18, "tile " + Cube.currentId);
        Assert.Equal(GameStates.Ongoing, Game.gameState);
        Assert.False(Shown(Ui.RocketIndicatorPanel));
    }

    [Fact]
    public void VideoAfterAHitRewindsAndRejectingItShowsGameOver()
    {
        StartRun();
        Hop(12);
        Caught();
        // The watch-video menu is still hidden 1.8 s after the hit and shown by 2.1 s.
        Run(1.8f);
        Assert.False(Shown(Ui.WatchVideoMenu));
        Run(0.3f);
        Assert.True(Shown(Ui.WatchVideoMenu));
        Do("novideo");
        Assert.True(Shown(Ui.GameOverMenu));
        Assert.False(Shown(Ui.WatchVideoMenu));

        // A second run repeats the hit to take the video path this time.
        Do("retry");
        Hop(12);
        Caught();
        Do("wait 2.1");
        Assert.True(Shown(Ui.WatchVideoMenu));
        // The tile stored in rewind entry 19 is read before rewinding, as the cube is expected to
        // end on it.
        int tile = RewindManager.instance.playerRewindData[19].CurrentID;
        // Video is pressed at most twice, and not again once the menu has closed.
        for (int i = 0; i < 2 && Shown(Ui.WatchVideoMenu); i++) Do("video");
        Assert.Contains("rewarded video shown", Log);
        Assert.Equal(GameStates.Rewind, Game.gameState);
        Assert.Same(SoundManager.Instance.rewindClip, SoundManager.Instance.moveSource.lastPlayedClip);
        Assert.False(Shown(Ui.WatchVideoMenu));
        // After 3 s the rewind is over, the cube is on the recorded tile and the enemy is five
        // tiles behind it.
        Run(3);
        Assert.Equal(GameStates.Ongoing, Game.gameState);
        Assert.Equal(tile, Cube.currentIndex);
        Assert.Equal(Cube.currentId - 5, Game.Enemy.currentId);
    }

    [Fact]
    public void PauseStopsTimeAndResumeBringsItBackOverASecond()
    {
        StartRun();
        Do("pause");
        Assert.True(Shown(Ui.PauseMenu));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(GameStates.Menu, Game.gameState);
        Do("resume");
        Assert.False(Shown(Ui.PauseMenu));
        // Right after resume the scale is part way back, between 0.1 and 0.9, and 0.6 s later it
        // is 1.
        Assert.InRange(Time.timeScale, 0.1f, 0.9f);
        Run(0.6f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(GameStates.Ongoing, Game.gameState);
        // Going to the background during play opens the pause menu and stops time too.
        Do("background");
        Assert.True(Shown(Ui.PauseMenu));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ShopSellsSkinsForCoinsVideosAndMoney()
    {
        // 300 saved coins let the 100-coin skin be bought, leaving 200, too few for the 250-coin
        // skin tried next.
        ObscuredPrefs.SetInt(Prefs.PLAYER_COIN, 300);
        Launch();
        Do("shop");
        Assert.Equal("300", Ui.shopMenuPlayerCoinText.text);
        Assert.Equal("USE", Ui.shopMenuPriceText.text);
        // One step back from the starting skin, which shows USE, reaches a skin priced in money;
        // two steps forward from there reach the 100-coin skin.
        Do("prev");
        Assert.Equal("$1.49", Ui.shopMenuPriceText.text);
        Do("next next");
        Assert.Equal("100", Ui.shopMenuPriceText.text);
        Do("buy");
        Assert.Equal(200, ObscuredPrefs.GetInt(Prefs.PLAYER_COIN));
        Assert.Equal("goldCube", ObscuredPrefs.GetString(Prefs.PLAYER_CHARACTER_NAME));
        // Unlocked skins are saved as JSON of their ids: 0 from the start and 1 just bought.
        Assert.Equal("{\"unlockedCharacterIDs\":[0,1]}", ObscuredPrefs.GetString(Prefs.UNLOCKED_CHARACTERS));
        Assert.False(Shown(Ui.ShopMenu));

        // Reopened, the shop shows 250 after one step forward; buying only fades in the not-enough
        // panel and the 200 coins stay.
        Do("shop next");
        Assert.Equal("250", Ui.shopMenuPriceText.text);
        Do("buy");
        Assert.True(CharacterMenuManager.instance.notEnoughPanel.GetComponent<CanvasGroup>().alpha > 0);
        Assert.Equal(200, ObscuredPrefs.GetInt(Prefs.PLAYER_COIN));
        Do("prev prev buy");
        Assert.Equal("basicCube", ObscuredPrefs.GetString(Prefs.PLAYER_CHARACTER_NAME));

        // The video skin needs buy pressed twice in this sequence before it is selected and saved
        // as unlocked id 3.
        Do("shop next next next buy buy");
        Assert.Equal("videoCube", ObscuredPrefs.GetString(Prefs.PLAYER_CHARACTER_NAME));
        // The money skin fails in the shop because the store never initialised; processing the
        // thedonald product directly then selects trump and unlocks id 4.
        Do("shop next buy");
        Assert.Contains("BuyProductID FAIL. Not initialized.", Log);
        Assert.EndsWith("[0,1,3]}", ObscuredPrefs.GetString(Prefs.UNLOCKED_CHARACTERS));
        IAPManager.instance.ProcessPurchase(new PurchaseEventArgs(new Product("thedonald")));
        Assert.Equal("trump", ObscuredPrefs.GetString(Prefs.PLAYER_CHARACTER_NAME));
        Assert.EndsWith("[0,1,3,4]}", ObscuredPrefs.GetString(Prefs.UNLOCKED_CHARACTERS));
    }

    [Fact]
    public void RemoveAdsPurchaseStopsBannersAndInterstitials()
    {
        // Two games are already counted at launch; after remove-ads is processed, nothing in the
        // run or its game over may log a banner or an interstitial.
        ObscuredPrefs.SetInt(Prefs.TOTAL_GAME_COUNT, 2);
        Launch();
        Do("removeads");
        // The button's purchase fails as in the shop, so ADS_REMOVED stays false until
        // ProcessPurchase runs.
        Assert.Contains("BuyProductID FAIL. Not initialized.", Log);
        Assert.False(ObscuredPrefs.GetBool(Prefs.ADS_REMOVED));
        IAPManager.instance.ProcessPurchase(new PurchaseEventArgs(new Product("removeads")));
        Assert.True(ObscuredPrefs.GetBool(Prefs.ADS_REMOVED));
        Do("play");
        Do(NextKey());
        Caught();
        Do("wait 2.5");
        Assert.True(Shown(Ui.GameOverMenu));
        Assert.DoesNotContain("BannerView", Log);
        Assert.DoesNotContain("InterstitialAd:", Log);
    }

    [Fact]
    public void DailyRewardPaysTheStreakAndResetsAfterTwoDaysAway()
    {
        // The last play is dated yesterday, written by Convert.ToString in the current culture's
        // date format, with a streak of 3.
        ObscuredPrefs.SetString(Prefs.PLAY_DATE, Convert.ToString(DateTime.Now.AddDays(-1)));
        ObscuredPrefs.SetInt(Prefs.DAY_STREAK, 3);
        Launch();
        Assert.True(Shown(Ui.DailyRewardMenu));
        // Launching pays 150 coins from none saved, raises the streak to 4 and schedules one
        // notification 86,400,000 ms, that is 24 hours, ahead.
        Assert.Equal(150, ObscuredPrefs.GetInt(Prefs.PLAYER_COIN));
        Assert.Equal(4, ObscuredPrefs.GetInt(Prefs.DAY_STREAK));
        Assert.Equal(86400000, LocalNotification.notifications.Single().delayMs);
        Do("wait 3");
        Do("reward");
        Assert.True(Shown(Ui.MainMenu));
        Assert.False(Shown(Ui.DailyRewardMenu));
        Assert.Equal(GameStates.MainMenu, Game.gameState);

        // With the last play two days back, the next launch adds 50 coins, giving 200, and sets
        // the streak to 2 rather than 5.
        ObscuredPrefs.SetString(Prefs.PLAY_DATE, Convert.ToString(DateTime.Now.AddDays(-2)));
        Program.Launch(folder);
        Assert.Equal(200, ObscuredPrefs.GetInt(Prefs.PLAYER_COIN));
        Assert.Equal(2, ObscuredPrefs.GetInt(Prefs.DAY_STREAK));
    }

    [Fact]
    public void SoundButtonMutesEverythingAndTheNextLaunchKeepsIt()
    {
        Launch();
        Do("sound");
        var sound = SoundManager.Instance;
        // All five audio sources go to volume 0 and both sound buttons switch to their off
        // sprites.
        Assert.All(new[] { sound.moveSource, sound.jumpSource, sound.coinSource, sound.rocketSource, sound.musicSource }, s => Assert.Equal(0, s.volume));
        Assert.Same(Ui.soundOffSprite, Ui.MainMenuSoundImage.sprite);
        Assert.Same(Ui.pauseMenuSoundOffSprite, Ui.PauseMenuSoundImage.sprite);
        // Relaunching with the same folder keeps every source muted and the pause-menu sprite off.
        Program.Launch(folder);
        sound = SoundManager.Instance;
        Assert.All(new[] { sound.moveSource, sound.jumpSource, sound.coinSource, sound.rocketSource, sound.musicSource }, s => Assert.Equal(0, s.volume));
        Assert.Same(Ui.pauseMenuSoundOffSprite, Ui.PauseMenuSoundImage.sprite);
    }

    [Fact]
    public void LeaderboardSignsInReportsTheBestAndShowsTheBoard()
    {
        StartRun();
        // Starting a run signs in to Play Games; after three hops and game over, going home has
        // stored 3 as this leaderboard's best, which the leaderboard button then logs.
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
        Hop(3);
        Caught();
        Do("wait 2.5");
        Do("home");
        Assert.Equal(3, PlayGamesPlatform.Instance.bestScores[LeaderboardManager.instance.leaderboardId]);
        Do("leaderboard");
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: best score 3", Log);
    }

    [Fact]
    public void AnalyticsRecordsResetHitAndEndOfRun()
    {
        StartRun();
        Hop(2);
        Caught();
        Do("wait 2.5");
        Do("retry");
        // Events in order: reset at start, hit, end of game, reset again on retry.
        Assert.Equal(new[] { "resetGame", "hit", "endGame", "resetGame" }, Analytics.events.Select(e => e.Key));
        var hit = Analytics.events[1].Value;
        var end = Analytics.events[2].Value;
        Assert.Equal(AnalyticsManager.instance.SessionID, end["sessionID"]);
        // The hit carries score 2 from two hops, player speed 3, enemy speed 2.25 and game count
        // 1; the saved game count is 2 after the retry.
        Assert.Equal("2", hit["score"].ToString());
        Assert.Equal("3", hit["playerSpeed"].ToString());
        Assert.Equal("2.25", hit["enemySpeed"].ToString());
        Assert.Equal("1", hit["totalGameCount"].ToString());
        Assert.True(hit.ContainsKey("highscore") && end.ContainsKey("highscore"));
        Assert.Equal(2, ObscuredPrefs.GetInt(Prefs.TOTAL_GAME_COUNT));
    }
}
