/*
 * A Result exposes getStatus; a ResultCallback, generic over any Result type, receives one in
 * onResult.
 */
using System.Runtime.CompilerServices;

namespace Com.Google.Android.Gms.Common.Api {
public interface Result {
Com.Google.Android.Gms.Common.Api.Status getStatus();
}
public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result {
void onResult(R arg_Result_1);
}
}
