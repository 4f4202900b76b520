/*
 * Enums for camera transitions: twenty-two effect kinds, a start mode (Manual, or OnEnable), an
 * easing curve family and an easing direction.
 */
using UnityEngine;

namespace CameraTransitions
{
    public enum CameraTransitionEffects
    {
        CrossZoom,
        Cube,
        Doom,
        FadeToColor,
        FadeToGrayscale,
        Flash,
        Flip,
        Fold,
        Gate,
        Glitch,
        LinearBlur,
        Mosaic,
        PageCurl,
        PageCurlAdvanced,
        Pixelate,
        Radial,
        RandomGrid,
        SmoothCircle,
        SmoothLine,
        Swap,
        Valentine,
        WarpWave
    }

    public enum ExecutionMethod
    {
        Manual,
        OnEnable
    }

    public enum EaseType
    {
        Linear,
        Quad,
        Cubic,
        Quart,
        Quint,
        Sine,
        Expo,
        Circ,
        Elastic,
        Back,
        Bounce
    }

    /// <summary>
    /// Used alongside EaseType; an unset pair defaults to Linear with In, both being value zero.
    /// </summary>
    public enum EaseMode
    {
        In,
        Out,
        InOut
    }

}
