// Stand-in for Google Play services' Java binding types that the files under src/Com/Google/ name but do
// not hold (Com.Google.Android.Gms.Common.Api and Com.Google.Android.Gms.Games.Stats). Plain types so that
// those files compile; nothing calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
