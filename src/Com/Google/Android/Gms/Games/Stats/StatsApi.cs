/*
 * Interfaces for player statistics: loadPlayerStats takes a client and a flag and returns a
 * PendingResult of Stats_LoadPlayerStatsResultObject, while Stats_LoadPlayerStatsResult extends
 * Result to expose PlayerStats.
 */
using System.Runtime.CompilerServices;

namespace Com.Google.Android.Gms.Games.Stats {
public interface Stats {
Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
}
public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result {
Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
}
/// <summary>
/// Days and the session and purchase counts are ints; average session length and both percentiles
/// are floats.
/// </summary>
public interface PlayerStats {
float getAverageSessionLength();
int getDaysSinceLastPlayed();
int getNumberOfPurchases();
int getNumberOfSessions();
float getSessionPercentile();
float getSpendPercentile();
}
}
