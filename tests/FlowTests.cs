/*
 * Checks the game's main flow through the same GameTest harness: tutorial or normal launch,
 * starting runs, moves and jumps, the path ahead, difficulty, the enemy, falls, game over, camera,
 * sky and the frame readout. Moves are driven by path keys: Key takes the direction from one tile
 * to the next with Dir, Keys joins such directions for a range of tiles, and Swipe turns a
 * direction into a screen swipe from the centre. Gap picks an empty neighbouring cell so that
 * moving there makes the cube fall, and HitReason reads why the last hit happened from the
 * recorded analytics events.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class FlowTests : GameTest
{
    /// <summary>
    /// Unit grid step for a key name: up and down along z, left along -x; any other name, right
    /// included, gives +x.
    /// </summary>
    static Vector3 Step(string k) => k == "up" ? new Vector3(0, 0, 1) : k == "down" ? new Vector3(0, 0, -1) : k == "left" ? new Vector3(-1, 0, 0) : new Vector3(1, 0, 0);
    /// <summary>
    /// Swipes start at 540, 960, the centre of the default 1080 by 1920 screen, and end 200 px away
    /// on both axes: up at 340, 1160, right at 740, 1160, down at 740, 760 and left at 340, 760.
    /// </summary>
    static string Swipe(string d) => $"swipe 540 960 {(d == "right" || d == "down" ? 740 : 340)} {(d == "right" || d == "up" ? 1160 : 760)}";
    /// <summary>
    /// Key for tile id is the direction from tile id - 1 to it, e.g. id 1 gives the move off the
    /// start tile.
    /// </summary>
    string Key(int id) => Dir(Tile(id).order - Tile(id - 1).order);
    /// <summary>
    /// Keys(3, 11) gives the keys for tiles 3 to 13, space separated; a count of 0 gives an empty
    /// string.
    /// </summary>
    string Keys(int from, int count) => string.Join(" ", Enumerable.Range(from, count).Select(Key));
    /// <summary>
    /// First of down, left, right, up whose neighbouring cell holds no tile; First throws if all
    /// four are taken.
    /// </summary>
    string Gap() => new[] { "down", "left", "right", "up" }.First(k => PathManager.instance.IsOrderEmpty(Cube.currentOrder + Step(k)));
    /// <summary>
    /// The platform actor showing tile id; First throws if none does.
    /// </summary>
    PlatformActor Actor(int id) => Object.FindObjectsOfType<PlatformActor>().First(a => a.platform == Tile(id));
    string HitReason() => Analytics.events.Last(e => e.Key == "hit").Value["reason"].ToString();

    [Fact]
    public void FirstLaunchOpensTheTutorialAndLaterOnesTheMainScene()
    {
        // A tutorial launch has a TutorialManager; a normal launch has none and opens in the main
        // menu.
        Launch(tutorial: true);
        Assert.True(TutorialManager.instance);
        Launch();
        Assert.False(TutorialManager.instance);
        Assert.False(GameObject.Find("TutorialManager"));
        Assert.Equal(GameStates.MainMenu, Game.gameState);
    }

    [Fact]
    public void TutorialTakesOnlyItsScriptedStepsThenHandsOverToFreePlay()
    {
        Launch(tutorial: true);
        var finger = TutorialManager.instance.finger;
        // No coins can appear during the tutorial.
        Assert.Equal(0f, (float)Game.CoinChance);
        // The first swipe starts the run but leaves the cube on tile 0; the seven scripted swipes
        // then take it to tile 7.
        Do(Swipe("up"));
        Assert.Equal(GameStates.Ongoing, Game.gameState);
        Assert.Equal(0, Cube.currentId);
        foreach (var d in new[] { "right", "left", "left", "right", "down", "up", "up" })
            Do(Swipe(d));
        Assert.Equal(7, Cube.currentId);
        // At tile 7 a swipe is refused while the finger plays its click loop; two taps turn the
        // jump on and hide the finger.
        Do(Swipe("up"));
        Assert.Equal(7, Cube.currentId);
        Assert.True(finger.activeSelf);
        Assert.Equal("clickLoop", finger.GetComponent<Animator>().currentState);
        Do("tap 540 960 tap 540 960");
        Assert.True(Cube.isJumpActivated);
        Assert.True(Ui.JumpAnimation.activeSelf);
        Assert.False(finger.activeSelf);
        // Four more swipes reach tile 13, where the tutorial is saved as finished, coin chance
        // becomes 10 and pickup chance 1.5, and the manager is gone; a free swipe then reaches 14.
        foreach (var d in new[] { "up", "right", "right", "right" })
            Do(Swipe(d));
        Assert.Equal(13, Cube.currentId);
        Assert.True(ObscuredPrefs.GetBool("TutorialFinished"));
        Assert.Equal(10f, (float)Game.CoinChance);
        Assert.Equal(1.5f, (float)Game.PickupChance);
        Assert.False(TutorialManager.instance);
        Do(Swipe(NextKey()));
        Assert.Equal(14, Cube.currentId);
    }

    [Fact]
    public void PlayButtonStartsARunWithABanner()
    {
        StartRun();
        Assert.Equal(GameStates.Ongoing, Game.gameState);
        Assert.True(Ui.InGameMenu.activeSelf);
        Assert.False(Ui.MainMenu.activeSelf);
        Assert.Matches("BannerView: banner .* shown", Log);
    }

    [Fact]
    public void SwipeOnTheMainMenuStartsARunUnlessItBeginsInTheBottomSixth()
    {
        Launch();
        // This swipe starts at y 300, inside the 320 px that are a sixth of 1920, so it is ignored
        // and no banner appears; a swipe from the centre starts the run and moves the cube to tile
        // 1 at once.
        Do("swipe 540 300 740 500");
        Assert.Equal(GameStates.MainMenu, Game.gameState);
        Assert.True(Ui.MainMenu.activeSelf);
        Assert.DoesNotContain("BannerView", Log);
        Do(Swipe(NextKey()));
        Assert.Equal(GameStates.Ongoing, Game.gameState);
        Assert.True(Ui.InGameMenu.activeSelf);
        Assert.False(Ui.MainMenu.activeSelf);
        Assert.Matches("BannerView: banner .* shown", Log);
        Assert.Equal(1, Cube.currentId);
    }

    [Fact]
    public void MovesGoOneTileEachQueueDuringAMoveAndEarnPraise()
    {
        StartRun();
        // Both keys are sent together, yet 0.2 s later the cube is on tile 2, scoring 2.
        Do(Keys(1, 2));
        Run(0.2f);
        Assert.Equal(2, Cube.currentId);
        Assert.Equal(Tile(2).order, Cube.currentOrder);
        Assert.Equal("2", Ui.scoreText.text);
        Assert.Equal("2", Ui.highScoreText.text);
        // The tile under the cube is pressed below y 0.
        Assert.True(Actor(2).transform.position.y < 0);
        Assert.Null(Ui.niceCombo.currentState);
        // No praise plays after two moves; eleven more reach 13 and set it to nice.
        Do(Keys(3, 11));
        Run(3.5f);
        Assert.Equal(13, Cube.currentId);
        Assert.Equal("nice", Ui.niceCombo.currentState);
    }

    [Fact]
    public void JumpGoesTwoTilesOverTheOneBetween()
    {
        StartRun();
        // i is the first tile from 0 to 17 after which the next two tiles run straight, e.g.
        // offsets (1,0,0) then (2,0,0); First throws if there is none.
        int i = Enumerable.Range(0, 18).First(n => Tile(n + 2).order - Tile(n).order == (Tile(n + 1).order - Tile(n).order) * 2);
        Do(Keys(1, i));
        Run(0.4f * i);
        Assert.Equal(i, Cube.currentId);
        // After space, one key moves from i to i + 2, lands on that tile's x and z, and leaves
        // tile i + 1 unpressed at y 0.
        Do("space");
        Assert.True(Ui.JumpAnimation.activeSelf);
        Do(Key(i + 1));
        Assert.Equal(i + 2, Cube.currentId);
        Assert.Equal(Tile(i + 2).order.x, Cube.transform.position.x);
        Assert.Equal(Tile(i + 2).order.z, Cube.transform.position.z);
        Assert.Equal(0f, Actor(i + 1).transform.position.y);
        Assert.False(Ui.JumpAnimation.activeSelf);
    }

    [Fact]
    public void PathStaysThirtyTilesAheadColouredMarkedAndRecycled()
    {
        // Best score 5 puts the best-score marker on tile 5's x and z.
        ObscuredPrefs.SetInt(Prefs.PLAYER_HIGHSCORE, 5);
        StartRun();
        var best = Object.FindObjectOfType<BestActor>().transform.position;
        Assert.Equal((Tile(5).order.x, Tile(5).order.z), (best.x, best.z));
        // Tile 0 takes the first palette colour and tile 10 the second, compared as Color32.
        Assert.Equal(ColorManager.instance.colors[0], (Color32)Actor(0).topSprite.material.color);
        Assert.Equal(ColorManager.instance.colors[1], (Color32)Actor(10).topSprite.material.color);
        // Up to 12 batches of 10 moves, until the enemy is past tile 51; each batch waits up to 6
        // s in 0.1 s steps for the queue to empty and the cube to be free, then the path must
        // reach 30 or more tiles beyond the cube.
        for (int b = 0; b < 12 && Game.Enemy.currentId <= 51; b++)
        {
            Do(Keys(Cube.currentId + 1, 10));
            for (int t = 0; t < 60 && (Cube.moveCacheList.Count > 0 || !Cube.canMove); t++) Run(0.1f);
            Assert.True(PathManager.instance.platformCount - Cube.currentId >= 30);
        }
        // One more move and tile 0 is gone, with no actor left showing it.
        Do(NextKey());
        Assert.Null(Tile(0));
        Assert.DoesNotContain(Object.FindObjectsOfType<PlatformActor>(), a => a.platform.id == 0);
    }

    [Fact]
    public void DifficultyRisesAfterTwentySecondsOfPlay()
    {
        StartRun();
        // Difficulty is 0 after 19 s and 1 at 20 s, with player speed 3.6, a fifth above the 3
        // seen in the analytics test, and side-path timer 9.
        Run(19);
        Assert.Equal(0, Game.difficultyLevel);
        Run(1);
        Assert.Equal(1, Game.difficultyLevel);
        Assert.Equal(3.6f, (float)Game.PlayerSpeed, 4);
        Assert.Equal(9f, (float)Game.SidePathTimer, 4);
    }

    [Fact]
    public void EnemyFollowsThePathAfterTheFirstMoveAndCatchesAStillCube()
    {
        StartRun();
        // After three moves and 0.4 s the enemy is still on tile 0 and the proximity slider reads
        // 0.03.
        Do(Keys(1, 3));
        Run(0.4f);
        Assert.Equal(0, Game.Enemy.currentId);
        float lead = Ui.ProximitySlider.value;
        Assert.Equal(0.03f, lead, 3);
        Run(0.8f);
        Assert.True(Game.Enemy.currentId >= 1);
        Assert.Equal(Tile(Game.Enemy.currentId).order, Game.Enemy.currentOrder);
        Assert.True(Ui.ProximitySlider.value < lead);
        int id = Cube.currentId;
        // Putting the cube 125 tiles ahead of the enemy drives the slider to 1, its top; the real
        // id is then restored so the enemy can catch the still cube within 3 s.
        Cube.currentId = Game.Enemy.currentId + 125;
        Ui.UpdateProximitySlider();
        Run(0.3f);
        Assert.Equal(1, Ui.ProximitySlider.value);
        Cube.currentId = id;
        Run(3);
        Assert.Equal(GameStates.Hit, Game.gameState);
        Assert.Equal("enemy", HitReason());
        Assert.Same(SoundManager.Instance.damageClip, SoundManager.Instance.moveSource.lastPlayedClip);
    }

    [Fact]
    public void FallEndsTheRunInAGameOverThatRetriesOrGoesHome()
    {
        StartRun();
        // The coin placed on tile 1 is taken by the first move, so the in-game count is above the
        // saved one until retry saves it.
        int saved = ObscuredPrefs.GetInt(Prefs.PLAYER_COIN);
        ObjectPoolManager.Instance.GetObjectFromPool(PrefabNames.COIN, Tile(1).order, Quaternion.identity);
        Do(NextKey());
        Assert.True(Actor(1).transform.position.y < 0);
        // Falling records the hit reason fall and lifts tile 1 back to y 0.
        Do(Gap());
        Assert.Equal(GameStates.Hit, Game.gameState);
        Assert.Equal("fall", HitReason());
        Assert.Equal(0f, Actor(1).transform.position.y);
        Run(2);
        // After 2 s the game-over menu shows score 1 and high score 0, time is stopped, and no
        // interstitial has been shown.
        Assert.True(Ui.GameOverMenu.activeSelf);
        Assert.Equal("1", Ui.endGameScoreText.text);
        Assert.Equal("0", Ui.endGameHighscoreText.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.DoesNotContain("InterstitialAd", Log);
        int coins = Game.PlayerCoin;
        Assert.True(coins > saved);
        // Retry saves high score 1 and the coins, reports 1 to the leaderboard, and restarts at
        // score 0 with time running.
        Do("retry");
        Assert.Equal(GameStates.Ongoing, Game.gameState);
        Assert.True(Ui.InGameMenu.activeSelf);
        Assert.False(Ui.GameOverMenu.activeSelf);
        Assert.Equal("0", Ui.scoreText.text);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, ObscuredPrefs.GetInt(Prefs.PLAYER_HIGHSCORE));
        Assert.Equal(coins, ObscuredPrefs.GetInt(Prefs.PLAYER_COIN));
        Assert.Equal(1, PlayGamesPlatform.Instance.bestScores[LeaderboardManager.instance.leaderboardId]);
        // Fall, home, play and fall again; by then the log holds an interstitial.
        Do(Gap());
        Run(2);
        Do("home");
        Assert.Equal(GameStates.MainMenu, Game.gameState);
        Assert.True(Ui.MainMenu.activeSelf);
        Assert.False(Ui.GameOverMenu.activeSelf);
        Do("play");
        Do(Gap());
        Run(2);
        Assert.Contains("InterstitialAd: interstitial", Log);
    }

    [Fact]
    public void CameraFollowsTheCubeAndTheSkyChanges()
    {
        Launch();
        Run(2);
        // No clouds on the main menu; one after 1.6 s of play.
        Assert.Empty(Object.FindObjectsOfType<CloudActor>());
        Do("play");
        Run(1.6f);
        Assert.Single(Object.FindObjectsOfType<CloudActor>());
        var sky = ColorManager.instance.backgroundImage.color;
        Do(Keys(1, 3));
        Run(1.5f);
        var rig = CameraRig.instance.transform.position;
        // Precision 1 compares after rounding to one decimal place, so the rig need only be in the
        // same tenth as the cube.
        Assert.Equal(Cube.transform.position.x, rig.x, 1);
        Assert.Equal(Cube.transform.position.z, rig.z, 1);
        Assert.True(ColorManager.instance.backgroundImage.color != sky);
        Do(Gap());
        Run(2);
        // The busted effect drops saturation to 0 after a fall and brings it back to 1 on retry.
        Assert.Equal(0f, CameraRig.instance.bustedEffect.saturation);
        Do("retry");
        Run(2);
        Assert.Equal(1f, CameraRig.instance.bustedEffect.saturation);
    }

    [Fact]
    public void FpsReadoutShowsFrameTimeAndRate()
    {
        Launch();
        Run(2);
        // 16.7 ms is 1000 / 60, the frame time at 60 fps.
        Assert.Equal("16.7 ms (60 fps)", GUI.lastLabel);
    }
}
