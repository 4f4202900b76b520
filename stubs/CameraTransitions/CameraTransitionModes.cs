// Stand-in for the modes of three Camera Transitions effects (flip, fold, warp wave), which the
// game passes as a transition's parameter.
namespace CameraTransitions
{
    public class CameraTransitionFlip
    {
        public enum Modes { HorizontalLeft, HorizontalRight, VerticalUp, VerticalDown }
    }

    public class CameraTransitionFold
    {
        public enum Modes { HorizontalLeft, HorizontalRight, VerticalUp, VerticalDown }
    }

    public class CameraTransitionWarpWave
    {
        public enum Modes { k90DegreeRotate, kZoomRotateFade }
    }
}
