// Stand-in-only wiring: when the stand-in is loaded, the parts that work frame by frame are hooked
// to the host part's frame start, in this order — the input's down/up state, the FingerGestures
// recognition, the legacy animations, the particle systems, the LeanTween tweens, the rigid
// bodies' physics — and to its Reset.
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    static class Hooks
    {
#pragma warning disable CA2255 // the stand-in is the host's engine: it wires itself when loaded
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Install()
        {
            Player.FrameStarted += InputState.Sync;
            Player.FrameStarted += FingerGestures.Update;
            Player.FrameStarted += Animation.Tick;
            Player.FrameStarted += ParticleSystem.Tick;
            Player.FrameStarted += LeanTween.Update;
            Player.FrameStarted += Rigidbody.Tick;
            Player.ResetHooks += FingerGestures.Reset;
            Player.ResetHooks += LeanTween.Reset;
            Player.ResetHooks += Rigidbody.Reset;
        }
    }
}
