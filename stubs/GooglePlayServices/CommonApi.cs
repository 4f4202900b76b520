// Stand-in for the Java bindings of Google Play services' common API (com.google.android.gms.common.api):
// a call's status, a result still pending, and the API client. Only named as types by the game's
// binding interfaces; nothing reaches a service.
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
