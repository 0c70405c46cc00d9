/*
 * Interfaces for player statistics: Stats loads a pending result through a GoogleApiClient, and
 * the loaded result yields a PlayerStats with session, spend, purchase and churn figures. Only
 * signatures are declared here.
 */
namespace Com.Google.Android.Gms.Games.Stats {
    using Com.Google.Android.Gms.Common.Api;

    public interface PlayerStats {
        float getAverageSessionLength();

        float getChurnProbability();

        int getDaysSinceLastPlayed();

        int getNumberOfPurchases();

        int getNumberOfSessions();

        float getSessionPercentile();

        float getSpendPercentile();

        float getSpendProbability();

        float getHighSpenderProbability();

        float getTotalSpendNext28Days();
    }

    public interface Stats {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats (GoogleApiClient client, bool forceReload);
    }

    public interface Stats_LoadPlayerStatsResult : Result {
        PlayerStats getPlayerStats();
    }
}
