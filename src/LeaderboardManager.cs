/*
 * Signs in to Google Play Games at Start and reports UiManager's high score to one leaderboard
 * when a game ends. It shows that leaderboard on request, signing in first if needed.
 */
using UnityEngine;
using GooglePlayGames;

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager instance;
    public string leaderboardId;

    void Awake()
    {
        instance = this;
    }    

    void Start()
    {
        Init();

        Login();
    }

    void Init()
    {
        // Set in Start before the first sign-in, so reporting and showing rely on Start having
        // run.
        leaderboardId = GPGSIds.leaderboard_leaderboard;
    }

    void Login(System.Action onSignedIn = null)
    {
        // The callback runs only after a successful sign-in; a failure just logs.
        PlayGamesPlatform.Instance.Authenticate((bool success) => {
            Debug.Log("LOGIN " + success);
            if (success && onSignedIn != null)
                onSignedIn();
        });
    }

    void OnEnable()
    {
        EventManager.Subscribe(Events.END_GAME, OnEndGame, 0);
    }
    void OnDisable()
    {
        EventManager.Unsubscribe(Events.END_GAME, OnEndGame);
    }

    void OnEndGame(Model obj)
    {
        // The report's result is ignored.
        PlayGamesPlatform.Instance.ReportScore(UiManager.instance.HighScore, leaderboardId, (success) => {
        });
    }

    public void ShowLeaderboard()
    {
        if(!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            Debug.Log("NOT AUTHENTICATED");
            // The board is shown once the asynchronous sign-in succeeds.
            Login(() => PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId));
            return;
        }

        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
    }
}
