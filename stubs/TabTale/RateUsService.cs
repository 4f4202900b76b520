// Stand-in for the publisher framework's rate-us service: it says whether the rate-us prompt may be
// shown now. It reaches no store page and keeps no settings; it answers as set (yes by default).
namespace TabTale
{
    public interface IRateUsService
    {
        bool ShouldShowRateUs();
    }

    public class RateUsService : IRateUsService
    {
        /// <summary>What ShouldShowRateUs answers.</summary>
        public bool Answer = true;

        public bool ShouldShowRateUs() { return Answer; }
    }
}
