// Stand-in for the Java binding of Google Play games' player-stats result object
// (com.google.android.gms.games.stats). Only named as a type by the game's binding interfaces.
namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
