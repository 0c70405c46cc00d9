/*
 * Runs one game session as a singleton. It resets tuning values, spawns the player and enemy from
 * the object pool, and reacts to events raised elsewhere through EventManager. Update advances a
 * difficulty clock and emits a TICK event roughly every tenth of a second, while move events
 * update the score, enemy speed and modifier counters. Ending a game saves coins and the best
 * score, returns pooled objects and calls ResetGame again, so the same manager object drives every
 * session.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using TMPro;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other classes read gameState and the tuning values through it.
    /// </summary>
    public static GameManager instance;
    public GameStates gameState;
    public Player Player;
    public Enemy Enemy;
    public ObscuredInt Score;
    public ObscuredFloat timer;
    public ObscuredFloat tickTimer;
    public ObscuredFloat difficultyTimer;
    public ObscuredFloat PlayerSpeed;
    public ObscuredFloat PlayerSpeedMultiplier;
    public ObscuredFloat EnemySpeed;
    public ObscuredFloat SidePathTimer;
    public ObscuredFloat PickupChance;
    public ObscuredFloat CoinChance;
    public ObscuredFloat LeapPlatformChance;
    public ObscuredFloat SwipeDistance;
    public ObscuredInt PlayerCoin;
    public ObscuredBool IsVideoWatched;
    public string PlayerCharacterName;
    public string EnemyCharacterName;
    public List<Modifier> modifierList;

    public int difficultyLevel;

    void Awake()
    {
        instance = this;
        Application.targetFrameRate = 60;
        PlayerCharacterName = ObscuredPrefs.GetString(Prefs.PLAYER_CHARACTER_NAME, "basicCube");
        timer = 0f;
    }
    private void OnEnable()
    {
        EventManager.Subscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Subscribe(Events.ENEMY_MOVE, OnEnemyMove);
        EventManager.Subscribe(Events.END_GAME, OnEndGame);
        EventManager.Subscribe(Events.GAME_START, OnGameStart);
        EventManager.Subscribe(Events.HIT, OnHit);
    }
    private void OnDisable()
    {
        EventManager.Unsubscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Unsubscribe(Events.ENEMY_MOVE, OnEnemyMove);
        EventManager.Unsubscribe(Events.END_GAME, OnEndGame);
        EventManager.Unsubscribe(Events.GAME_START, OnGameStart);
        EventManager.Unsubscribe(Events.HIT, OnHit);
    }
    void Update()
    {
        // The check comes before the increment, so difficulty rises on the frame after timer
        // passes difficultyTimer. With the reset value of 20 that is about every 20 seconds of
        // Ongoing or AI play; time in other states does not count.
        if ((gameState == GameStates.Ongoing || gameState == GameStates.AI) && timer > difficultyTimer)
        {
            IncreaseDifficulty();
            timer = 0f;
        }
        if (gameState == GameStates.Ongoing || gameState == GameStates.AI)
        {
            timer += Time.deltaTime;
        }

        // TICK keeps firing during Hit so listeners still advance while the hit plays out, even
        // though the difficulty clock is paused.
        if (gameState == GameStates.Ongoing || gameState == GameStates.AI || gameState == GameStates.Hit)
        {
            if (tickTimer > 0.1f)
            {
                EventManager.TriggerEvent(Events.TICK, new Model());
                tickTimer = 0f;
            }
            tickTimer += Time.deltaTime;
        }
    }

    private void OnHit(Model obj)
    {
        DOVirtual.DelayedCall(2f, () => {
            Time.timeScale = 0f;
        });
    }

    private void OnPlayerMove(Model obj)
    {
        OnPlayerMoveModel model = (OnPlayerMoveModel)obj;
        // Score is the platform id reached by the player's latest move, not a running total.
        Score = model.platformId;
        CheckModifiers();
    }

    private void OnEnemyMove(Model obj)
    {
        // Enemy speed tracks the gap in platform ids. Below 10 it is 0.75 of PlayerSpeed, and from
        // there it scales linearly up to 1.5 times at a gap of 100 or more. With PlayerSpeed 3 and
        // a gap of 55, InverseLerp gives 0.5 and EnemySpeed becomes 3.375.
        float dist = Mathf.Abs(Player.currentId - Enemy.currentId);
        if (dist < 10)
        {
            EnemySpeed = PlayerSpeed * 0.75f;
        } else
        {
            EnemySpeed = Mathf.Lerp(PlayerSpeed * 0.75f, PlayerSpeed * 1.5f, Mathf.InverseLerp(10, 100, dist));
        }
    }

    private void OnGameStart(Model obj)
    {
        ResetGame();
        // ResetGame sets Menu; this overrides it so a game start lands in MainMenu.
        gameState = GameStates.MainMenu;
    }

    private void OnEndGame(Model obj)
    {
        // Coins are saved, the stored high score is only ever raised, and then Restart prepares
        // the next session.
        ObscuredPrefs.SetInt(Prefs.PLAYER_COIN, PlayerCoin);

        ObscuredPrefs.SetInt(Prefs.PLAYER_HIGHSCORE, Math.Max(Score, ObscuredPrefs.GetInt(Prefs.PLAYER_HIGHSCORE, 0)));
        ObscuredPrefs.Save();

        Restart();
    }

    private void ResetGame()
    {
        timer = 0f;
        tickTimer = 0f;

        gameState = GameStates.Menu;

        // Baseline tuning for a new session; IncreaseDifficulty scales PlayerSpeed, SidePathTimer
        // and LeapPlatformChance from here.
        difficultyTimer = 20f;
        difficultyLevel = 0;
        PlayerSpeed = 3f;
        PlayerSpeedMultiplier = 1;
        EnemySpeed = 2.5f;
        SidePathTimer = 10f;
        Score = 0;
        PickupChance = 1.5f;
        CoinChance = 10f;
        LeapPlatformChance = 0f;

        // Screen.height is an int, so this is integer division: a 1920-pixel screen gives 48, a
        // 1919-pixel one 47.
        SwipeDistance = Screen.height / 40;

        IsVideoWatched = false;

        modifierList = new List<Modifier>();

        PlayerCoin = ObscuredPrefs.GetInt(Prefs.PLAYER_COIN, 0);

        // When reached through Restart, the previous objects have already been returned, so these
        // can be reused from the pool.
        Player = MonoSingleton<ObjectPoolManager>.Instance.GetObjectFromPool("player", new Vector3(0, 0.45f, 0), Quaternion.identity).GetComponent<Player>();
        Enemy = MonoSingleton<ObjectPoolManager>.Instance.GetObjectFromPool("enemy", new Vector3(0, 4f, 0), Quaternion.identity).GetComponent<Enemy>();


        var res = CharacterMenuManager.instance.characters.Where(x => x.PlayerName == ObscuredPrefs.GetString(Prefs.PLAYER_CHARACTER_NAME, "basicCube")).FirstOrDefault();

        CharacterMenuManager.instance.SwapCharacter(res);

        CameraRig.instance.target = Player.transform;

        // When a tutorial manager exists, pickups and coins are switched off.
        if(TutorialManager.instance)
        {
            PickupChance = 0f;
            CoinChance = 0f;
        }

        // Listeners get RESET_GAME only after all fields, the new player, the new enemy and the
        // camera target are set.
        EventManager.TriggerEvent(Events.RESET_GAME, new Model());
    }

    public void Restart()
    {
        // Tweens tagged with these ids are killed without completing, so none keeps moving pooled
        // objects after they are returned.
        DOTween.Kill("Enemy", false);
        DOTween.Kill("Player", false);
        DOTween.Kill("Cloud", false);
        DOTween.Kill("Slider", false);
        DOTween.Kill("Danger", false);

        var list = FindObjectsOfType<PoolObject>();
        foreach (var item in list)
        {
            MonoSingleton<ObjectPoolManager>.Instance.ReturnObjectToPool(item.gameObject);
        }

        ResetGame();
    }

    void IncreaseDifficulty()
    {
        // From the reset value 3, speed goes to 3.6, then would reach 4.32 and is capped at 4.2.
        // SidePathTimer goes 10, 9, 8.1 and 7.29, then holds at 7.
        PlayerSpeed = Mathf.Min(PlayerSpeed * 1.2f, 4.2f);
        SidePathTimer = Mathf.Max(SidePathTimer * 0.9f, 7f);
        difficultyLevel++;

        // Leap platforms first get a chance of 5 at level 4 and 10 at level 8; all other levels
        // keep the current chance.
        if(difficultyLevel == 4)
        {
            LeapPlatformChance = 5f;
        } else if(difficultyLevel == 8)
        {
            LeapPlatformChance = 10f;
        }

        EventManager.TriggerEvent(Events.DIFFICULTY_CHANGED, new OnDifficultyChangeModel(difficultyLevel));
    }

    public void DecreaseDifficulty()
    {
        EnemySpeed *= 0.9f;
    }

    public void CheckModifiers()
    {
        // Iterating a copy lets modifierList change inside the loop, for example during
        // Deactivate, without breaking the enumerator.
        List<Modifier> list = new List<Modifier>();
        list.AddRange(modifierList);
        foreach (var item in list)
        {
            item.moveCount--;
            // A modifier with moveCount 1 is deactivated on the next player move, since its count
            // drops to 0.
            if(item.moveCount < 1)
            {
                item.Deactivate();
            }
        }
    }

    /*
     * PAUSE
     */

    void OnApplicationPause(bool pauseStatus)
    {
        // Only going to the background opens the pause UI; resuming does nothing here.
        if (pauseStatus)
        {
            UiManager.instance.OnPauseButtonClick();
        } 
    }
    void OnApplicationQuit()
    {
        // Only coins are saved on quit; the high score is written only in OnEndGame.
        ObscuredPrefs.SetInt(Prefs.PLAYER_COIN, PlayerCoin);
        ObscuredPrefs.Save();
    }
}
