/*
 * Drives the game from console input. Main launches it with saves in a data folder, then reads
 * lines until input ends, hands each line to Execute and prints the StatusLine that follows.
 * Execute splits a line into words and gathers the numbers each word needs. Apply then turns the
 * word into a key press, a mouse gesture, a skin choice, a handler call from the Buttons table, or
 * a timed wait on EngineHost. StatusLine reads the live GameManager, UiManager and related objects
 * to summarize state, visible panels, cube position and the suggested next key. Launch has to run
 * before any command, because the commands reach for objects that the loaded scenes create.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity's part: launches the game on the stand-in engine and plays it from typed commands, one line at a
/// time; after each line it prints one line of what the screen shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// Environment variable that DataFolder reads first; when it is unset or empty, the default
    /// folder under local application data is used.
    /// </summary>
    public const string DataVariable = "CUBE_DATA";

    /// <summary>
    /// Words that become a single key press through EngineHost.PressKey; Execute lowercases each
    /// word first, so 'UP' and 'up' both match.
    /// </summary>
    static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode>
    {
        ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow,
        ["right"] = KeyCode.RightArrow, ["space"] = KeyCode.Space
    };

    /// <summary>
    /// Words that call a handler directly instead of simulating a click on a control. Each lambda
    /// looks up its instance when it runs, not when the table is built, so it reaches whatever
    /// scene is loaded at that moment. 'reward' searches the scene on each call, and 'background'
    /// pauses the application rather than pressing a button.
    /// </summary>
    static readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>
    {
        ["play"] = () => UiManager.instance.OnPlayButtonClick(),
        ["pause"] = () => UiManager.instance.OnPauseButtonClick(),
        ["resume"] = () => UiManager.instance.OnResumeButtonClick(),
        ["home"] = () => UiManager.instance.OnHomeButtonClick(),
        ["retry"] = () => UiManager.instance.OnRetryButtonClick(),
        ["video"] = () => UiManager.instance.OnWatchVideoButtonClick(),
        ["novideo"] = () => UiManager.instance.OnRejectVideoButtonClick(),
        ["sound"] = () => UiManager.instance.OnSoundButtonClick(),
        ["leaderboard"] = () => UiManager.instance.OnLeaderboardButtonClick(),
        ["shop"] = () => UiManager.instance.OnShopMenuButtonClick(),
        ["next"] = () => UiManager.instance.OnShopNextButtonClick(),
        ["prev"] = () => UiManager.instance.OnShopPreviousButtonClick(),
        ["buy"] = () => UiManager.instance.OnShopPurchaseButtonOnClick(),
        ["close"] = () => UiManager.instance.OnShopMenuCloseButtonClick(),
        ["removeads"] = () => IAPManager.instance.RemoveAds(),
        ["restore"] = () => IAPManager.instance.RestorePurchases(),
        ["reward"] = () => UnityEngine.Object.FindObjectOfType<DailyRewardManager>().EndAnim(),
        ["background"] = () => EngineHost.ApplicationPause(true)
    };

    public static int Main()
    {
        Launch(DataFolder());
        // Prints the state right after launch, before any command, so the first status line shows
        // where the game started.
        Console.WriteLine(StatusLine());
        string line;
        // ReadLine returns null at end of input, which ends the session.
        while ((line = Console.ReadLine()) != null)
        {
            // Echoes the command only when input comes from a file or pipe, so a transcript shows
            // each command next to its result; typed input is already on screen.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            Console.WriteLine(Execute(line));
        }
        // Runs once input is exhausted; the exit code is 0 whether or not commands failed.
        EngineHost.Quit();
        return 0;
    }

    /// <summary>The folder of the saved values: $CUBE_DATA, or CubeGame in the user's local data folder.</summary>
    public static string DataFolder()
    {
        var folder = Environment.GetEnvironmentVariable(DataVariable);
        if (string.IsNullOrEmpty(folder))
        {
            folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CubeGame");
        }
        return folder;
    }

    /// <summary>
    /// A fresh launch: everything live is dropped, saves come from dataFolder, "Loading" is loaded and half a
    /// second of frames runs, so the game scene it picks is up.
    /// </summary>
    public static void Launch(string dataFolder)
    {
        // Drops every live object from an earlier launch, so calling Launch again in the same
        // process starts fresh.
        EngineHost.Reset();
        // Created before saves are pointed at it, so they have a folder to go to; CreateDirectory
        // does nothing if the folder exists.
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = dataFolder;
        // Registration has to come before LoadScene, so the name 'Loading' already has a builder.
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        // Half a second of frames gives Loading time to pick and load the game scene before the
        // first status line.
        EngineHost.Run(0.5f);
    }

    /// <summary>
    /// Applies the words of one input line, each on a frame of its own, then runs half a second of frames
    /// (or the seconds of its `wait` words instead) and returns the status line.
    /// </summary>
    public static string Execute(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs of
        // spaces. A blank line therefore yields no words and only runs the default half second.
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        bool waited = false;
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i].ToLowerInvariant();
            // How many numbers a word consumes: swipe takes x1 y1 x2 y2, tap takes x y, pick takes
            // a skin id and wait takes seconds. Every other word takes none.
            int count = word == "swipe" ? 4 : word == "tap" ? 2 : word == "pick" || word == "wait" ? 1 : 0;
            var args = new List<float>();
            // Takes numbers greedily, up to count, parsed with the invariant culture, so '0.5'
            // parses and '0,5' does not. A word that is not a number stops the gathering and
            // becomes the next command. Example: 'tap 100 200 up' takes 100 and 200, then 'up'
            // runs on its own.
            while (args.Count < count && i + 1 < words.Length && float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                args.Add(value);
                i++;
            }
            // The numbers a short word did take are still consumed: 'swipe 1 2 up' drops 1 and 2,
            // reports the swipe, then presses up.
            if (args.Count < count)
            {
                Console.WriteLine($"'{word}' needs {count} number(s), skipped");
                continue;
            }
            // count == 0 lets the four number-taking words through without a table entry. The
            // message shows the word as typed, before lowercasing.
            if (!Keys.ContainsKey(word) && !Buttons.ContainsKey(word) && count == 0)
            {
                Console.WriteLine($"unknown command '{words[i]}', skipped");
                continue;
            }
            // A failing command is reported and the loop moves on, so one bad word does not lose
            // the rest of the line.
            try
            {
                // Only wait returns true. Once any wait has run, the closing half second is left
                // out, so time advances by the waits plus one frame per other word.
                waited |= Apply(word, args);
            }
            catch (Exception e)
            {
                Console.WriteLine($"'{word}' failed: {e}");
            }
        }
        if (!waited)
        {
            EngineHost.Run(0.5f);
        }
        return StatusLine();
    }

    /// <summary>
    /// Performs one command and then runs a frame so the game reacts before the next word. wait
    /// runs its own time instead, and an unknown skin id returns without a frame.
    /// </summary>
    static bool Apply(string word, List<float> args)
    {
        switch (word)
        {
            case "wait":
                EngineHost.Run(args[0]);
                return true;
            case "swipe":
                // Press and release fall on separate frames, at the first and second points.
                EngineHost.MouseDown(new Vector3(args[0], args[1], 0));
                Frame();
                EngineHost.MouseUp(new Vector3(args[2], args[3], 0));
                break;
            case "tap":
                // A tap is a swipe whose start and end are the same point.
                EngineHost.MouseDown(new Vector3(args[0], args[1], 0));
                Frame();
                EngineHost.MouseUp(new Vector3(args[0], args[1], 0));
                break;
            case "pick":
                // The id is truncated toward zero, so 'pick 2.9' selects skin 2.
                var button = CharacterMenuManager.instance.characters.FirstOrDefault(c => c.Id == (int)args[0]);
                if (button == null)
                {
                    Console.WriteLine($"no skin {args[0]}");
                    return false;
                }
                button.OnButtonClick();
                break;
            default:
                if (Keys.TryGetValue(word, out KeyCode key))
                {
                    EngineHost.PressKey(key);
                }
                else
                {
                    // Reached only for words in Buttons, because Execute has already skipped
                    // number-free words that are in neither table.
                    Buttons[word]();
                }
                break;
        }
        Frame();
        return false;
    }

    static void Frame()
    {
        // One frame at the game's target rate, or 1/60 s when none is set; a target of 30 gives a
        // step of about 0.033 s.
        EngineHost.Frame(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
    }

    /// <summary>One line of what the screen shows, read from the game's objects.</summary>
    public static string StatusLine()
    {
        var game = GameManager.instance;
        var ui = UiManager.instance;
        // Unity's bool conversion treats missing or destroyed objects as false, so the line reads
        // 'loading' until the game scene's managers exist.
        if (!game || !ui)
        {
            return "loading";
        }
        var parts = new List<string>
        {
            game.gameState.ToString(),
            $"score {ui.scoreText.text} best {ui.highScoreText.text} coins {ui.coinText.text}"
        };
        // Names of the visible panels, in this fixed order. activeInHierarchy also treats a panel
        // as hidden when its parent is inactive.
        var panels = new[] { ui.MainMenu, ui.PauseMenu, ui.GameOverMenu, ui.InGameMenu, ui.WatchVideoMenu, ui.ShopMenu, ui.DailyRewardMenu }
            .Where(panel => panel.activeInHierarchy).Select(panel => panel.name).ToList();
        parts.Add("panels " + (panels.Count > 0 ? string.Join(",", panels) : "none"));
        if (game.Player)
        {
            var order = game.Player.currentOrder;
            // Invariant formatting with no decimals, so a cube at x 2.0004 prints 2 whatever the
            // machine's culture.
            parts.Add(FormattableString.Invariant($"cube {order.x:0},{order.z:0} tile {game.Player.currentId} next {NextMove(game.Player)}"));
        }
        if (game.Enemy)
        {
            parts.Add("enemy " + game.Enemy.currentId);
        }
        if (ui.ShopMenu.activeInHierarchy)
        {
            var shop = CharacterMenuManager.instance;
            var skin = shop.characters.FirstOrDefault(c => c.Id == shop.currentCharacterId);
            parts.Add($"shop {(skin != null ? skin.name : "?")} price {ui.shopMenuPriceText.text} button {ui.shopMenuPurchaseButtonText.text} coins {ui.shopMenuPlayerCoinText.text}");
            // The panel stays in place but faded; an alpha above zero means its message is
            // showing.
            if (shop.notEnoughPanel.GetComponent<CanvasGroup>().alpha > 0)
            {
                parts.Add("not enough diamonds");
            }
        }
        if (ui.GameOverMenu.activeInHierarchy)
        {
            parts.Add($"game over: score {ui.endGameScoreText.text} best {ui.endGameHighscoreText.text}");
        }
        var reward = UnityEngine.Object.FindObjectOfType<DailyRewardManager>();
        if (ui.DailyRewardMenu.activeInHierarchy && reward)
        {
            parts.Add($"daily reward {reward.rewardText.text} coins {reward.totalCoinText.text}");
        }
        if (ui.RocketIndicatorPanel.activeInHierarchy)
        {
            // Counts the enabled rocket images out of all of them. With an empty multiplier text,
            // 'rocket  3/5' has its double space collapsed to 'rocket 3/5'.
            parts.Add($"rocket {ui.RocketMultiplierText.text} {ui.RocketIndicators.Count(image => image.enabled)}/{ui.RocketIndicators.Length}".Replace("  ", " "));
        }
        if (ui.JumpAnimation.activeInHierarchy)
        {
            parts.Add("jump ready");
        }
        if (SoundManager.Instance)
        {
            parts.Add(SoundManager.Instance.IsSoundsMuted ? "sound off" : "sound on");
        }
        if (!string.IsNullOrEmpty(GUI.lastLabel))
        {
            parts.Add(GUI.lastLabel);
        }
        return string.Join(" | ", parts);
    }

    /// <summary>
    /// The key that leads on: in the tutorial the step's scripted move, otherwise the direction of the
    /// main-path tile numbered one more than the cube's.
    /// </summary>
    static string NextMove(Player player)
    {
        // A TutorialManager in the scene switches to its scripted route instead of the generated
        // path.
        var tutorial = TutorialManager.instance;
        if (tutorial)
        {
            int step = tutorial.tutorialStatus;
            if (step == 7)
            {
                return "space";
            }
            // The tutorial never shows jumps, and a step past the end of the route gives '?'.
            return step < tutorial.platformOrders.Length ? Direction(player.currentOrder, tutorial.platformOrders[step], false) : "?";
        }
        if (!PathManager.instance)
        {
            return "?";
        }
        // Only main-path tiles count, so a side tile with the wanted number is ignored; when no
        // tile matches, the answer is '?'.
        var next = PathManager.instance.platformList.FirstOrDefault(p => p.line.isMainPath && p.id == player.currentId + 1);
        return next == null ? "?" : Direction(player.currentOrder, next.order, true);
    }

    static string Direction(Vector3 from, Vector3 to, bool showJump)
    {
        int dx = (int)Math.Round(to.x - from.x);
        int dz = (int)Math.Round(to.z - from.z);
        // A move has to run along one axis and cover one or two tiles; diagonal, zero-length or
        // longer moves are off path. Example: from (0,0,0) to (0,0,2), dx is 0 and dz is 2, giving
        // 'jump up' with showJump or 'up' without. A move to (1,0,1) is off path.
        if ((dx != 0 && dz != 0) || Math.Abs(dx + dz) < 1 || Math.Abs(dx + dz) > 2)
        {
            return "off path";
        }
        // Positive z is up and negative z is down; otherwise negative x is left and positive x is
        // right.
        string name = dz > 0 ? "up" : dz < 0 ? "down" : dx < 0 ? "left" : "right";
        return Math.Abs(dx + dz) == 2 && showJump ? "jump " + name : name;
    }
}
