/*
 * Drives the game's menus and HUD: it listens to game events through EventManager to update score,
 * coin, jump, danger and proximity displays, and exposes click handlers that switch panels, change
 * GameManager.instance.gameState, adjust Time.timeScale and fire events of their own. Most panel
 * switches go through ShowAndHidePanels, a half-second fade on unscaled time, and several handlers
 * delay their state change by the same 0.5 s so it lands when the fade ends. Stored high score and
 * coins come from ObscuredPrefs, while HighScore tracks the best platform id between resets.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Prefs;

public class UiManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake without checks, so the last UiManager to wake replaces any earlier one.
    /// </summary>
    public static UiManager instance;

    /// <summary>
    /// Faded out and made non-interactive by ShowAndHidePanels while panels are swapped.
    /// </summary>
    [SerializeField] public CanvasGroup canvasGroup;

    [SerializeField] public Sprite soundOffSprite;
    [SerializeField] public Sprite soundOnSprite;
    [SerializeField] public Sprite pauseMenuSoundOffSprite;
    [SerializeField] public Sprite pauseMenuSoundOnSprite;

    public GameObject RocketIndicatorPanel;
    public Image[] RocketIndicators;
    public Text RocketMultiplierText;


    public Image MainMenuSoundImage;
    public Image PauseMenuSoundImage;
    public Image ShopMenuCoinIcon;

    /// <summary>
    /// Pulsed by CheckDangerIndicator while the enemy is close, and faded out on a hit or once the
    /// gap reaches ten platforms.
    /// </summary>
    public Image DangerIndicatorImage;
    public Slider ProximitySlider;
    public Image EnemyKnob;
    public Image PlayerKnob;
    public Image ProximityInside;

    public GameObject JumpAnimation;

    public Text scoreText;
    public Text highScoreText;
    public Text coinText;

    public Text mainMenuHighscoreText;

    public Text endGameHighscoreText;
    public Text endGameScoreText;

    public Text shopMenuPlayerCoinText;
    public Text shopMenuPriceText;
    public Text shopMenuPurchaseButtonText;
    public Text rollTheCubeText;

    public GameObject MainMenu, PauseMenu, GameOverMenu, InGameMenu, WatchVideoMenu, ShopMenu, DailyRewardMenu;
    public Animator niceCombo, coolCombo, greatCombo;


    private GameStates previousGameState;
    /// <summary>
    /// Best platform id seen; loaded from ObscuredPrefs on wake and reset and raised in
    /// OnPlayerMove, but this class never writes it back.
    /// </summary>
    public int HighScore = 0;
    private bool playButtonClicked = false;
    private Tween jumpTween;
    /// <summary>
    /// The running danger pulse; CheckDangerIndicator starts a new one only when this is null or
    /// not playing.
    /// </summary>
    private Tween dangerTween;

    private void Awake()
    {
        instance = this;
        HighScore = ObscuredPrefs.GetInt(PLAYER_HIGHSCORE, 0);
        highScoreText.text = HighScore.ToString();
        // Reads GameManager.instance, so GameManager must be assigned before this Awake runs.
        coinText.text = GameManager.instance.PlayerCoin.ToString();
        mainMenuHighscoreText.text = HighScore.ToString();
    }

    private void OnEnable()
    {
        // Each subscription has a matching unsubscribe in OnDisable, so a disabled UI receives no
        // events.
        EventManager.Subscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Subscribe(Events.ENEMY_MOVE, OnEnemyMove);
        EventManager.Subscribe(Events.JUMP_TOGGLE, OnJumpToggle);
        EventManager.Subscribe(Events.JUMP, OnJump);
        EventManager.Subscribe(Events.RESET_GAME, OnResetGame);
        EventManager.Subscribe(Events.COIN_PICKUP, OnCoinPickup);
        EventManager.Subscribe(Events.HIT, OnHit);
    }

    private void OnDisable()
    {
        EventManager.Unsubscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Unsubscribe(Events.ENEMY_MOVE, OnEnemyMove);
        EventManager.Unsubscribe(Events.JUMP_TOGGLE, OnJumpToggle);
        EventManager.Unsubscribe(Events.JUMP, OnJump);
        EventManager.Unsubscribe(Events.RESET_GAME, OnResetGame);
        EventManager.Unsubscribe(Events.COIN_PICKUP, OnCoinPickup);
        EventManager.Unsubscribe(Events.HIT, OnHit);
    }

    private void Start()
    {
        // Deferred to DOTween's next update, so GAME_START fires after this Start returns rather
        // than inside it.
        DOVirtual.DelayedCall(0f, () => EventManager.TriggerEvent(Events.GAME_START, new Model()));
        // Fades the prompt from full to zero alpha over one second and back, repeating forever.
        rollTheCubeText.DOFade(0f, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnHit(Model obj)
    {
        // Above a score of 10, and only while IsVideoWatched is false, the video offer appears two
        // seconds after the hit; otherwise the game-over panel follows after the same delay.
        if (GameManager.instance.Score > 10 && !GameManager.instance.IsVideoWatched)
        {
            DOVirtual.DelayedCall(2f, () =>
            {
                WatchVideoMenu.SetActive(true);
            });
        }
        else
        {
            DOVirtual.DelayedCall(2f, () => OnRejectVideoButtonClick());
        }

        // Kills every tween with id Danger, including the pulse, then fades the indicator on
        // unscaled time so the fade does not depend on Time.timeScale.
        DOTween.Kill("Danger");
        DangerIndicatorImage.DOFade(0f, 0.2f).SetUpdate(true);
    }

    private void OnCoinPickup(Model obj)
    {
        coinText.text = GameManager.instance.PlayerCoin.ToString();
    }

    private void OnResetGame(Model obj)
    {
        playButtonClicked = false;
        ProximitySlider.value = 0;
        // A zero-duration blend to transparent white clears any leftover danger tint.
        DangerIndicatorImage.DOBlendableColor(new Color32(255, 255, 255, 0), 0f);
        highScoreText.text = HighScore.ToString();
        HighScore = ObscuredPrefs.GetInt(PLAYER_HIGHSCORE, 0);
        mainMenuHighscoreText.text = ObscuredPrefs.GetInt(PLAYER_HIGHSCORE, 0).ToString();
        coinText.text = GameManager.instance.PlayerCoin.ToString();
        scoreText.text = "0";
        RocketIndicatorPanel.SetActive(false);
        JumpAnimation.SetActive(false);
    }

    private void OnJump(Model obj)
    {
        JumpAnimation.SetActive(false);
    }

    private void OnJumpToggle(Model obj)
    {
        // The cast requires JUMP_TOGGLE to carry an OnJumpToggleModel; any other model throws
        // InvalidCastException.
        OnJumpToggleModel model = (OnJumpToggleModel)obj;
        jumpTween.Complete();
        if (model.isActivated)
        {
            JumpAnimation.SetActive(true);
            // Layer -1 and normalized time 0 restart the JUMP state from its start even if it is
            // already playing.
            JumpAnimation.GetComponent<Animator>().Play("JUMP", -1, 0f);
        }
        else
        {
            JumpAnimation.SetActive(false);
        }
    }

    private void OnEnemyMove(Model obj)
    {
        UpdateProximitySlider();
        CheckDangerIndicator();
    }

    private void OnPlayerMove(Model obj)
    {
        OnPlayerMoveModel model = (OnPlayerMoveModel)obj;
        // HighScore only grows: reaching platform 42 with HighScore 30 makes it 42.
        HighScore = model.platformId > HighScore ? model.platformId : HighScore;

        scoreText.text = model.platformId.ToString();
        highScoreText.text = HighScore.ToString();

        UpdateProximitySlider();
        CheckDangerIndicator();
    }

    private void CheckDangerIndicator()
    {
        // diff is 10 minus the gap between player and enemy ids, floored at 0: ids 25 and 20 give
        // 5, and a gap of 10 or more gives 0.
        var diff = Math.Max(0, 10 - Math.Abs(GameManager.instance.Player.currentId - GameManager.instance.Enemy.currentId));
        var isPassedTutorial = GameManager.instance.Player.currentId > 10;
        var isEnjoying = GameManager.instance.gameState == GameStates.Ongoing;

        if (diff == 0)
        {
            dangerTween.Kill();
            DangerIndicatorImage.DOFade(0f, 0.2f).SetId("Danger");
        }
        else if (diff < 10 && isPassedTutorial && isEnjoying)
        {
            // A diff below 10 means the ids differ; the pulse starts only after the player passes
            // platform 10 during Ongoing play, and a pulse already playing is left alone.
            if (dangerTween == null || !dangerTween.IsPlaying())
            {
                // Blends toward the first danger color over half a second and back, looping until
                // killed by id Danger.
                dangerTween = DangerIndicatorImage.DOBlendableColor(ColorManager.instance.dangerColors[0], 0.5f).SetId("Danger").SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }
        }
    }

    public void UpdateProximitySlider()
    {
        // Positive when the player is ahead; each platform of lead moves the slider by 0.01.
        var diff = GameManager.instance.Player.currentId - GameManager.instance.Enemy.currentId;
        var distance = 0.01f * diff;
        // One color band's share of the slider: with five colors, 1 / 4 = 0.25.
        var step = 1f / (ColorManager.instance.sliderColors.Count() - 1f);

        // How far distance reaches into its band: with five colors, a lead of 30 gives distance
        // 0.3, band 1 and mod 0.05.
        var mod = distance % step;
        // A lead of 100 or more stays on the last color.
        var colorId = Math.Min((int)(distance / step), ColorManager.instance.sliderColors.Count() - 1);

        // Killing id Slider stops both the previous value tween and the knob color tween, so each
        // move restarts them from current values.
        DOTween.Kill("Slider");
        DOVirtual.Float(ProximitySlider.value, distance, 0.2f, (val) => ProximitySlider.value = val).SetId("Slider");

        // With five colors mod * 4 runs from 0 to 1 across a band, so the example above blends 0.2
        // of the way from color 1 to color 2; the next index is clamped to the last color.
        var newColors = Extentions.CalculateColor(ColorManager.instance.sliderColors[colorId], ColorManager.instance.sliderColors[Math.Min(colorId + 1, ColorManager.instance.sliderColors.Count() - 1)], mod * 4f);

        PlayerKnob.DOBlendableColor(newColors, 0.2f).SetId("Slider");
    }

    public void OnPlayButtonClick()
    {
        // Ignores clicks during the fade, so EXIT_HOME_MENU fires once per visit to the main menu;
        // its subscribers receive a null model.
        if (!playButtonClicked)
        {
            playButtonClicked = true;
            ShowAndHidePanels(InGameMenu, MainMenu);
            GameManager.instance.gameState = GameStates.Ongoing;
            EventManager.TriggerEvent(Events.EXIT_HOME_MENU, null);
        }
    }

    public void OnResumeButtonClick()
    {
        PauseMenu.SetActive(false);
        // Ramps Time.timeScale from 0 to 1 over one second on unscaled time, since a scaled tween
        // would not advance at scale 0; its id lets a new pause cancel the ramp.
        DOVirtual.Float(0, 1, 1, (val) => Time.timeScale = val).SetUpdate(true).SetId("Resume");
        Debug.Log(previousGameState);
        // The saved state returns after 0.05 s of real time, while the scale is still ramping up.
        DOVirtual.DelayedCall(0.05f, () => GameManager.instance.gameState = previousGameState).SetUpdate(true);
    }

    public void OnPauseButtonClick()
    {
        // Pausing is only possible during Ongoing play, so previousGameState always holds Ongoing
        // for the resume.
        if (GameManager.instance.gameState == GameStates.Ongoing)
        {
            // Cancels a resume ramp still running, so it cannot raise Time.timeScale after this
            // sets it to 0.
            DOTween.Kill("Resume");
            MainMenu.SetActive(false);
            PauseMenu.SetActive(true);

            Time.timeScale = 0;
            previousGameState = GameManager.instance.gameState;
            GameManager.instance.gameState = GameStates.Menu;
        }
    }

    public void OnHomeButtonClick()
    {
        ShowAndHidePanels(MainMenu, PauseMenu, GameOverMenu, InGameMenu);
        playButtonClicked = false;

        // Every active pooled object in the scene goes back to the pool before the home menu is
        // entered.
        foreach (var obj in GameObject.FindObjectsOfType<PoolObject>())
        {
            ObjectPoolManager.Instance.ReturnObjectToPool(obj.gameObject);
        }

        // Restores normal time, since this can run from the pause menu with Time.timeScale at 0.
        Time.timeScale = 1f;

        // ENTER_HOME_MENU fires now, END_GAME on the next DOTween update, and the MainMenu state
        // follows after 0.5 s, when the panel swap ends.
        EventManager.TriggerEvent(Events.ENTER_HOME_MENU, new Model());

        DOVirtual.DelayedCall(0f, () => EventManager.TriggerEvent(Events.END_GAME, new Model()));
        DOVirtual.DelayedCall(0.5f, () => GameManager.instance.gameState = GameStates.MainMenu);
    }

    public void OnWatchVideoButtonClick()
    {
        EventManager.TriggerEvent(Events.WATCH_VIDEO, new Model());
    }

    public void OnRetryButtonClick()
    {
        ShowAndHidePanels(InGameMenu, GameOverMenu, MainMenu);
        EventManager.TriggerEvent(Events.END_GAME, new Model());
        // Play resumes in the Ongoing state once the 0.5 s swap has finished.
        DOVirtual.DelayedCall(0.5f, () => GameManager.instance.gameState = GameStates.Ongoing);
        Time.timeScale = 1;
    }

    public void OnRejectVideoButtonClick()
    {
        ShowAndHidePanels(GameOverMenu, WatchVideoMenu, InGameMenu);
        // Shows the stored high score from ObscuredPrefs, not the in-memory HighScore.
        endGameHighscoreText.text = ObscuredPrefs.GetInt(PLAYER_HIGHSCORE, 0).ToString();
        endGameScoreText.text = GameManager.instance.Score.ToString();
        EventManager.TriggerEvent(Events.REJECT_VIDEO, new Model());
    }

    public void OnShopMenuButtonClick()
    {
        GameManager.instance.gameState = GameStates.Menu;
        shopMenuPlayerCoinText.text = ObscuredPrefs.GetInt(PLAYER_COIN, 0).ToString();

        // The current id must match one character; otherwise FirstOrDefault returns null and the
        // next line throws.
        var currentCharacter = CharacterMenuManager.instance.characters.Where(x => x.Id == CharacterMenuManager.instance.currentCharacterId).FirstOrDefault();

        // Real-money characters never show the coin icon; the label is USE once purchased,
        // otherwise the store price.
        if (currentCharacter.IsRealMoney)
        {
            ShopMenuCoinIcon.enabled = false;
            shopMenuPriceText.text = currentCharacter.IsPurchased ? "USE" : IAPManager.instance.GetDonaldPrice();
        }
        else
        {
            // Coin characters show the icon only while unpurchased, labelled with their coin
            // price.
            ShopMenuCoinIcon.enabled = !currentCharacter.IsPurchased;
            shopMenuPriceText.text = currentCharacter.IsPurchased ? "USE" : currentCharacter.Price.ToString();
        }

        ShowAndHidePanels(ShopMenu, MainMenu);
    }
    public void OnSoundButtonClick()
    {
        SoundManager.Instance.ToggleSound();
        // Both icons follow the muted state after the toggle, with separate sprites for the main
        // and pause menus.
        MainMenuSoundImage.sprite = SoundManager.Instance.IsSoundsMuted ? soundOffSprite : soundOnSprite;
        PauseMenuSoundImage.sprite = SoundManager.Instance.IsSoundsMuted ? pauseMenuSoundOffSprite : pauseMenuSoundOnSprite;
    }

    public void OnShopMenuCloseButtonClick()
    {
        ShowAndHidePanels(MainMenu, ShopMenu);
        // Returns to the MainMenu state after 0.5 s, the length of the panel swap.
        DOVirtual.DelayedCall(0.5f, () => GameManager.instance.gameState = GameStates.MainMenu);
        CharacterMenuManager.instance.OnShopClose();
    }

    public void OnShopNextButtonClick()
    {
        CharacterMenuManager.instance.CycleCharacter(1);
    }

    public void OnShopPreviousButtonClick()
    {
        CharacterMenuManager.instance.CycleCharacter(-1);
    }

    public void OnShopPurchaseButtonOnClick()
    {
        CharacterMenuManager.instance.PurchaseOrActivate();
    }

    public void OnLeaderboardButtonClick()
    {
        LeaderboardManager.instance.ShowLeaderboard();
    }

    public void ShowCombo(string combo)
    {
        // Any string other than NICE, COOL or GREAT shows nothing; a match restarts its animation
        // from the beginning.
        if (combo == "NICE")
        {
            niceCombo.Play("nice", -1, 0f);
        }
        else if (combo == "COOL")
        {
            coolCombo.Play("COOL", -1, 0f);
        }
        else if (combo == "GREAT")
        {
            greatCombo.Play("greatglow", -1, 0f);
        }
    }

    public void ShowAndHidePanels(GameObject open, params GameObject[] close)
    {
        // Steps run in order: block input, fade out over 0.25 s, hide each closing panel, show the
        // opening one while invisible, fade in over 0.25 s, then allow input again, 0.5 s in
        // total.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(() => canvasGroup.interactable = false);
        sequence.Append(canvasGroup.DOFade(0f, 0.25f));
        foreach (var item in close)
        {
            // Each iteration captures its own item, so each callback hides a different panel.
            sequence.AppendCallback(() => item.SetActive(false));
        }
        sequence.AppendCallback(() => open.SetActive(true));
        sequence.Append(canvasGroup.DOFade(1f, 0.25f));
        sequence.AppendCallback(() => canvasGroup.interactable = true);
        // Unscaled updates let the swap finish while Time.timeScale is 0, as from the pause menu.
        sequence.SetUpdate(true);
    }

    public void UpdateRocketIndicator(int countLeft)
    {
        // Each five rockets make one multiplier step. For example, countLeft 12 gives 2.4, the
        // label "x3", and 2 icons lit; countLeft 10 gives "x2" and all 5 lit.
        float multiplier = countLeft / 5f;
        // A label appears only above one full group: countLeft 5 gives 1 and no label, while 6
        // gives x2.
        if (multiplier > 1)
        {
            RocketMultiplierText.text = "x" + Mathf.CeilToInt(multiplier).ToString();
        }
        else
        {
            RocketMultiplierText.text = string.Empty;
        }
        // Position within the current group of five, from 1 to 5: countLeft 5 lights all five and
        // 6 lights one. At 0 the C# remainder -1 % 5 is -1, giving 0.
        float litIcons = (countLeft - 1) % 5 + 1;

        for (int i = 0; i < RocketIndicators.Length; i++)
        {
            // Icon i lights only when i + 1 is within litIcons, so the lit icons are always the
            // first ones.
            if (i + 1 > litIcons)
            {
                RocketIndicators[i].enabled = false;
            }
            else
            {
                RocketIndicators[i].enabled = true;
            }
        }
        // Only an empty count hides the panel; ShowRocketIndicator brings it back.
        if (litIcons == 0 && countLeft == 0)
        {
            RocketIndicatorPanel.SetActive(false);
        }
    }

    public void ShowRocketIndicator()
    {
        // Acts only while hidden, so a call with the panel already shown keeps the icons set by
        // UpdateRocketIndicator.
        if (RocketIndicatorPanel.activeSelf == false)
        {
            RocketIndicatorPanel.SetActive(true);
            for (int i = 0; i < RocketIndicators.Length; i++)
            {
                RocketIndicators[i].enabled = true;
            }
        }
    }
}
