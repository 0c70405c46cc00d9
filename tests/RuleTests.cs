/*
 * Exercises single game rules on top of GameTest's fresh launch. Most tests launch the game, drive
 * it with example commands or direct manager calls, then read the results from managers, the
 * object pool, saved prefs or the captured log. The helpers work on the live scene: Count and
 * Clear use Object.FindObjectsOfType, Clear hands objects back to ObjectPoolManager, and Moves
 * steps the cube along the main path only once it may move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RuleTests : GameTest
{
    int Count<T>() where T : Component => Object.FindObjectsOfType<T>().Length;

    /// <summary>
    /// Returns each found T's object to the pool instead of destroying it, so later pool requests
    /// can reuse it.
    /// </summary>
    void Clear<T>() where T : Component { foreach (var t in Object.FindObjectsOfType<T>()) ObjectPoolManager.Instance.ReturnObjectToPool(t.gameObject); }

    /// <summary>
    /// For each step, runs pause seconds first and then 0.01 s frames until Cube.canMove before
    /// sending the key toward the next main-path tile. The appended "wait 0" keeps the command from
    /// adding its own half second. The combo test passes a pause of 1 to make a step slow.
    /// </summary>
    void Moves(int n, float pause = 0) { for (; n > 0; n--) { Run(pause); while (!Cube.canMove) Run(0.01f); Do(NextKey() + " wait 0"); } }

    /// <summary>
    /// Stops new spawns and removes power-ups already on the path, so the anvil and combo tests
    /// meet only what they place themselves.
    /// </summary>
    void NoPowerUps() { Game.PickupChance = 0; Clear<Feather>(); Clear<Anvil>(); Clear<Pickup>(); }

    [Fact]
    public void EventListenersKeepOrderOnceEachAndSurviveUnsubscribing()
    {
        var heard = new List<string>();
        Action<Model> a = m => heard.Add("a"), b = m => heard.Add("b"), first = m => heard.Add("first"), self = null;
        // self removes itself while it is being called; the same round still reaches a and b, and
        // the second round no longer calls self.
        self = m => { heard.Add("self"); EventManager.Unsubscribe("t", self); };
        EventManager.Subscribe("t", self);
        EventManager.Subscribe("t", a);
        EventManager.Subscribe("t", a);
        EventManager.Subscribe("t", b);
        // The third argument 0 puts first ahead of listeners that subscribed earlier, even though
        // it subscribed last.
        EventManager.Subscribe("t", first, 0);
        EventManager.TriggerEvent("t", null);
        EventManager.TriggerEvent("t", new Model());
        EventManager.TriggerEvent("nobody", new Model());
        // a subscribed twice but is heard once per trigger, a null model still dispatches, and an
        // event with no listeners adds nothing.
        Assert.Equal("first self a b first a b", string.Join(" ", heard));
    }

    [Fact]
    public void PoolsHandOutTakeBackOnceGrowAndStopWhenFixed()
    {
        Launch();
        var pools = ObjectPoolManager.Instance;
        var coins = Enumerable.Range(0, 12).Select(i => pools.GetObjectFromPool(PrefabNames.COIN, new Vector3(i, 0, 60), Quaternion.identity)).ToList();
        Assert.All(coins, c => Assert.True(c.activeSelf));
        Assert.Equal(12, coins.Distinct().Count());
        Assert.Equal(new Vector3(3, 0, 60), coins[3].transform.position);
        pools.ReturnObjectToPool(coins[0]);
        // After a double return, the next request gets coins[0] and the one after gets a different
        // object, so the second return did not queue it twice.
        pools.ReturnObjectToPool(coins[0]);
        Assert.False(coins[0].activeSelf);
        var again = pools.GetObjectFromPool(PrefabNames.COIN, Vector3.zero, Quaternion.identity);
        Assert.Same(coins[0], again);
        Assert.NotSame(again, pools.GetObjectFromPool(PrefabNames.COIN, Vector3.zero, Quaternion.identity));

        var prefab = new GameObject("fixed");
        prefab.SetActive(false);
        // With a size of 1 and the last argument true, the second request yields null instead of a
        // new object.
        var pool = new Pool("fixed", prefab, 1, true);
        Assert.NotNull(pool.NextAvailableObject(Vector3.zero, Quaternion.identity));
        Assert.Null(pool.NextAvailableObject(Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void PathCountsNeighboursExactlyAndGrowsTheSidePathAfterADroppedOne()
    {
        Launch();
        var pm = PathManager.instance;
        var main = new PathLine(new Vector3(0, 0, 2), true, 0);
        pm.platformList.Clear();
        pm.platformList.Add(new Platform(main, Vector3.zero, 0, 0));
        pm.platformList.Add(new Platform(main, new Vector3(2, 0, 0), 1, 1));
        // (1,0,0) touches both tiles, so asking for exactly two neighbours is true and asking for
        // one is false.
        Assert.True(pm.HasNeighbour(new Vector3(1, 0, 0), 2));
        Assert.False(pm.HasNeighbour(new Vector3(1, 0, 0), 1));
        // Up from (1,0,-1) lands between the two tiles. That is refused when the last argument is
        // true and allowed when it is false. Left from the origin touches only one tile and is
        // allowed with true.
        Assert.False(pm.CanGeneratePath(new Vector3(1, 0, -1), Directions.Up, true));
        Assert.True(pm.CanGeneratePath(new Vector3(1, 0, -1), Directions.Up, false));
        Assert.True(pm.CanGeneratePath(Vector3.zero, Directions.Left, true));

        var done = new PathLine(new Vector3(10, 0, 0), false, 0);
        var side = new PathLine(new Vector3(-10, 0, 0), false, 3);
        pm.pathList.Clear();
        pm.pathList.AddRange(new[] { main, done, side });
        pm.timer = 0;
        // With timer at 0, one ContinuePath drops the non-main line whose length is 0 and grows
        // side. That cuts its length from 3 to 2 and adds a platform on it; main stays.
        pm.ContinuePath();
        Assert.Equal(new[] { main, side }, pm.pathList);
        Assert.Equal(2, side.pathLength);
        Assert.Contains(pm.platformList, p => p.line == side);
    }

    [Fact]
    public void EveryPowerUpAppearsWhenPickupChanceIsFull()
    {
        Launch();
        // Baseline counts, so the assertions only need at least one new instance of each kind
        // after thirty growth steps.
        int anvils = Count<Anvil>(), rockets = Count<Feather>(), pickups = Count<Pickup>();
        Game.PickupChance = 100;
        for (int i = 0; i < 30; i++) PathManager.instance.ContinuePath();
        Assert.True(Count<Anvil>() > anvils);
        Assert.True(Count<Feather>() > rockets);
        Assert.True(Count<Pickup>() > pickups);
    }

    [Fact]
    public void ExtentionsSnapRotationsFallBackToUpAndShiftBrightness()
    {
        // The expected values pin the results for halfway angles and for angles past a full turn,
        // on both signs.
        Assert.Equal(90f, 135f.GetNearestRotation());
        Assert.Equal(-90f, (-45f).GetNearestRotation());
        Assert.Equal(270f, 400f.GetNearestRotation());
        Assert.Equal(-270f, (-400f).GetNearestRotation());
        Assert.Equal(Directions.Up, Vector3.zero.GetDirection(new Vector3(1, 0, 1)));
        // A zero or diagonal offset gives Up.
        Assert.Equal(Directions.Up, Vector3.zero.GetDirection(Vector3.zero));
        Assert.Equal(Directions.Left, Vector3.zero.GetDirection(new Vector3(-1, 0, 0)));
        Assert.Equal(Directions.Down, Vector3.zero.GetDirection(new Vector3(0, 0, -2)));
        var colour = new Color32(100, 200, 40, 7);
        // A negative factor scales each channel by 1 + factor: 200 × 0.75 = 150. A positive one
        // moves toward 255 and truncates: 100 + 155 × 0.5 = 177.5 → 177. Alpha 7 is kept.
        Assert.Equal(new Color32(50, 100, 20, 7), colour.ChangeColorBrightness(-0.5f));
        Assert.Equal(new Color32(75, 150, 30, 7), colour.ChangeColorBrightness(-0.25f));
        Assert.Equal(new Color32(177, 227, 147, 7), colour.ChangeColorBrightness(0.5f));
    }

    [Fact]
    public void RocketIndicatorShowsMultiplierAndLitIconsAndHidesAtZero()
    {
        StartRun();
        Ui.ShowRocketIndicator();
        Ui.UpdateRocketIndicator(12);
        // A count of 12 shows "x3" with two icons lit; 5 lights five icons, and 0 hides the whole
        // panel.
        Assert.Equal("x3", Ui.RocketMultiplierText.text);
        Assert.Equal(2, Ui.RocketIndicators.Count(i => i.enabled));
        Assert.True(Ui.RocketIndicatorPanel.activeSelf);
        Ui.UpdateRocketIndicator(5);
        Assert.Equal(5, Ui.RocketIndicators.Count(i => i.enabled));
        Ui.UpdateRocketIndicator(0);
        Assert.False(Ui.RocketIndicatorPanel.activeSelf);
    }

    [Fact]
    public void TileColourBlendsPaletteColoursByNumberAndWraps()
    {
        Launch();
        var c = ColorManager.instance;
        // Nineteen growth steps make sure tiles up to 39 exist; otherwise First in Top would
        // throw.
        for (int i = 0; i < 19; i++) PathManager.instance.ContinuePath();
        Color32 Top(int id) => Object.FindObjectsOfType<PlatformActor>().First(a => a.platform == Tile(id)).topSprite.material.color;
        Assert.Equal(c.CalculateColor(c.colors[2], c.colors[3], 0.3f), Top(23));
        // Tile 39 blends colour 3 into colour 0, so the palette wraps from its last entry used
        // here back to the first.
        Assert.Equal(c.CalculateColor(c.colors[3], c.colors[0], 0.9f), Top(39));
    }

    [Fact]
    public void ShopCyclesAroundBothEndsAndNoticesTooFewCoins()
    {
        Launch();
        var shop = CharacterMenuManager.instance;
        Do("shop");
        Do("prev");
        // Going back from the first character wraps to the last one, which is unbought and shows
        // BUY. Going forward from there returns to 0, which shows USE.
        Assert.Equal(shop.characters.Count - 1, shop.currentCharacterId);
        Assert.Equal("BUY", Ui.shopMenuPurchaseButtonText.text);
        Do("next");
        Assert.Equal(0, shop.currentCharacterId);
        Assert.Equal("USE", Ui.shopMenuPurchaseButtonText.text);
        Do("pick 1 buy");
        // Buying with zero coins shows the notice, leaves character 1 unbought and keeps the coins
        // at 0. A second later the notice has faded to alpha 0.
        Assert.True(shop.notEnoughPanel.GetComponent<CanvasGroup>().alpha > 0.5f);
        Assert.False(shop.characters.First(ch => ch.Id == 1).IsPurchased);
        Assert.Equal(0, ObscuredPrefs.GetInt(Prefs.PLAYER_COIN, 0));
        Run(1);
        Assert.Equal(0f, shop.notEnoughPanel.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void DailyStreakStaysAtSevenAfterTheSeventhReward()
    {
        // Last played yesterday with the streak already at 7. After the reward shows, the streak
        // stays at 7 and the 350 shown is also the coin total.
        ObscuredPrefs.SetString(Prefs.PLAY_DATE, Convert.ToString(DateTime.Now.AddDays(-1)));
        ObscuredPrefs.SetInt(Prefs.DAY_STREAK, 7);
        Launch();
        Run(3.5f);
        Assert.Equal("350", Object.FindObjectOfType<DailyRewardManager>().rewardText.text);
        Assert.Equal(7, ObscuredPrefs.GetInt(Prefs.DAY_STREAK));
        Assert.Equal(350, ObscuredPrefs.GetInt(Prefs.PLAYER_COIN));
    }

    [Fact]
    public void InterstitialShowsEveryThirdGameAndOnTheRejectionAfterAFailedShow()
    {
        Launch();
        int Shown() => Regex.Matches(Log, "InterstitialAd: interstitial .* shown").Count;
        // Sets the game count and then rejects the video offer. The count 0 → 1, 2 (none) → 3
        // sequence shows an interstitial on every multiple of three.
        void Reject(int games) { AnalyticsManager.instance.GameCount = games; Do("novideo"); }
        Reject(0);
        Assert.Equal(1, Shown());
        Reject(1);
        Reject(2);
        Assert.Equal(1, Shown());
        Reject(3);
        Assert.Equal(2, Shown());
        // Swaps the private field for an ad named "unloaded". The rejection at 6 then adds no
        // show. The next rejection at 1 shows one anyway, and the one after it does not.
        typeof(AdManager).GetField("interstitial", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AdManager.instance, new InterstitialAd("unloaded"));
        Reject(6);
        Assert.Equal(2, Shown());
        Reject(1);
        Assert.Equal(3, Shown());
        Reject(1);
        Assert.Equal(3, Shown());
    }

    [Fact]
    public void AnvilsStackAndUnwindAfterTheirMoves()
    {
        StartRun();
        NoPowerUps();
        var used = new[] { 1, 2 }.Select(id => ObjectPoolManager.Instance.GetObjectFromPool(PrefabNames.ANVIL, Tile(id).order, Quaternion.identity)).ToList();
        Moves(2);
        Run(0.5f);
        // Each anvil subtracts 0.2: two stacked give 1 − 0.2 − 0.2 = 0.6, not a product. After
        // eleven moves one has worn off, and one move later both are gone and modifierList is
        // empty.
        Assert.Equal(0.6f, Game.PlayerSpeedMultiplier, 3);
        Moves(9);
        Run(0.5f);
        Assert.Equal(0.8f, Game.PlayerSpeedMultiplier, 3);
        Moves(1);
        Assert.Equal(1f, Game.PlayerSpeedMultiplier, 3);
        Assert.Empty(Game.modifierList);

        // The pool hands back one of the two anvils used earlier, so landed anvils were returned.
        // Landing is the first of the next ten moves; the slowdown still holds after them and is
        // gone one move later.
        Assert.Contains(ObjectPoolManager.Instance.GetObjectFromPool(PrefabNames.ANVIL, Tile(Cube.currentId + 1).order, Quaternion.identity), used);
        Moves(10);
        Run(0.5f);
        Assert.Equal(0.8f, Game.PlayerSpeedMultiplier, 3);
        Moves(1);
        Assert.Equal(1f, Game.PlayerSpeedMultiplier, 3);
    }

    [Fact]
    public void ComboPraiseAtTenEighteenAndTwentyFiveQuickMovesAndResetBySlowOne()
    {
        StartRun();
        NoPowerUps();
        Moves(1, 1);
        Moves(9);
        Moves(1, 1);
        Moves(9);
        // A slow move neither counts toward nor keeps a streak: slow, nine quick, slow, nine quick
        // gives no praise, and the tenth quick move brings "nice".
        Assert.Null(Ui.niceCombo.currentState);
        Moves(1);
        Assert.Equal("nice", Ui.niceCombo.currentState);
        // Marking nice as ended shows it is not replayed before COOL arrives at the eighteenth
        // quick move. greatglow follows at the twenty-fifth.
        Ui.niceCombo.Play("ended");
        Moves(7);
        Assert.Equal("ended", Ui.niceCombo.currentState);
        Assert.Null(Ui.coolCombo.currentState);
        Moves(1);
        Assert.Equal("COOL", Ui.coolCombo.currentState);
        Moves(6);
        Assert.Null(Ui.greatCombo.currentState);
        Moves(1);
        Assert.Equal("greatglow", Ui.greatCombo.currentState);
    }
}
