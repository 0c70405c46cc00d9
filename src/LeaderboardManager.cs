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
        leaderboardId = "YOUR_LEADERBOARD_ID";
    }

    void Login()
    {
        PlayGamesPlatform.Instance.Authenticate((bool success) => {
            Debug.Log("LOGIN " + success);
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
        PlayGamesPlatform.Instance.ReportScore(UiManager.instance.HighScore, leaderboardId, (success) => {
        });
    }

    public void ShowLeaderboard()
    {
        if(!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            Debug.Log("NOT AUTHENTICATED");
            Login();
        }

        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
    }
}
