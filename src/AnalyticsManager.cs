/*
 * Sends Unity Analytics custom events for hits, game ends and game resets, each tagged with a
 * session id made at launch, the device id, the time since startup and the stored total game
 * count. GameCount is read from prefs in Awake and is raised and saved after each reset event. A
 * reset therefore reports the count from before that game, and AdManager reads the same field to
 * pace interstitials. GameAnalytics is initialised separately in Start.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance;

    public int GameCount;

    public string SessionID;
    public string UserID;
    private void Awake()
    {
        instance = this;
        // A new GUID is made on each Awake, so every launch gets a different session id.
        System.Guid guid = System.Guid.NewGuid();
        SessionID = guid.ToString();
        // Device identifier from Unity; it stays the same across sessions.
        UserID = SystemInfo.deviceUniqueIdentifier;
        GameCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(Prefs.TOTAL_GAME_COUNT, 0);
    }

    private void OnEnable()
    {
        EventManager.Subscribe(Events.HIT, OnHit, 0);
        EventManager.Subscribe(Events.END_GAME, OnEndGame, 0);
        EventManager.Subscribe(Events.RESET_GAME, OnResetGame, 0);
    }

    private void OnDisable()
    {
        EventManager.Unsubscribe(Events.HIT, OnHit);
        EventManager.Unsubscribe(Events.END_GAME, OnEndGame);
        EventManager.Unsubscribe(Events.RESET_GAME, OnResetGame);
    }

    private void Start()
    {
        GameAnalytics.Initialize();
    }

    void OnResetGame(Model obj)
    {
        string eventName = "resetGame";

        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("sessionID", SessionID);
        eventParameters.Add("userID", UserID);
        // Time.time is seconds since the game started, not since this game round.
        eventParameters.Add("sessionTime", Time.time);
        eventParameters.Add("totalGameCount", GameCount);
        Analytics.CustomEvent(eventName, eventParameters);
        // Raised after the event is sent: on a fresh install the first reset reports 0 and stores
        // 1.
        GameCount++;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(Prefs.TOTAL_GAME_COUNT, GameCount);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
    }

    void OnHit(Model obj)
    {
        // The HIT event must carry an OnHitModel, otherwise this cast throws.
        OnHitModel hitModel = (OnHitModel)obj;
        string eventName = "hit";

        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("sessionID", SessionID);
        eventParameters.Add("userID", UserID);
        eventParameters.Add("sessionTime", Time.time);
        eventParameters.Add("reason", hitModel.hit);
        eventParameters.Add("score", GameManager.instance.Score);
        // Read from prefs when the event fires, so it reflects whatever highscore is stored at
        // that moment.
        eventParameters.Add("highscore", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(Prefs.PLAYER_HIGHSCORE, 0));
        eventParameters.Add("playerSpeed", GameManager.instance.PlayerSpeed);
        eventParameters.Add("enemySpeed", GameManager.instance.EnemySpeed);
        eventParameters.Add("totalGameCount", GameCount);
        Analytics.CustomEvent(eventName, eventParameters);
    }

    void OnEndGame(Model obj)
    {
        string eventName = "endGame";

        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("sessionID", SessionID);
        eventParameters.Add("userID", UserID);
        eventParameters.Add("sessionTime", Time.time);
        eventParameters.Add("score", GameManager.instance.Score);
        eventParameters.Add("highscore", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(Prefs.PLAYER_HIGHSCORE, 0));
        eventParameters.Add("playerSpeed", GameManager.instance.PlayerSpeed);
        eventParameters.Add("enemySpeed", GameManager.instance.EnemySpeed);
        eventParameters.Add("totalGameCount", GameCount);
        Analytics.CustomEvent(eventName, eventParameters);
    }
}
