// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): sign-in and leaderboards. The service
// is not rebuilt: a local player is signed in at once, and each board's best score is kept in this process.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated;
    }

    public class PlayGamesPlatform
    {
        // One per process; tests reset it by reflection.
        private static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();

        // Best score reported to each board, by board id.
        public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        private PlayGamesPlatform()
        {
        }

        public void Authenticate(Action<bool> callback)
        {
            localUser.authenticated = true;
            Debug.Log("PlayGames: local player signed in");
            if (callback != null) callback(true);
        }

        public void ReportScore(long score, string boardId, Action<bool> callback)
        {
            long best;
            if (!bestScores.TryGetValue(boardId, out best) || score > best)
                bestScores[boardId] = score;
            Debug.Log("PlayGames: score " + score + " reported to " + boardId + " (best " + bestScores[boardId] + ")");
            if (callback != null) callback(true);
        }

        public void ShowLeaderboardUI(string boardId)
        {
            long best;
            if (bestScores.TryGetValue(boardId, out best))
                Debug.Log("PlayGames: leaderboard " + boardId + ": best score " + best);
            else
                Debug.Log("PlayGames: leaderboard " + boardId + ": no score yet");
        }
    }
}
