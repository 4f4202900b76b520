// Stand-in for the studio's ads wrapper over the publisher's ads: whether a rewarded video is
// loaded and ready to show. None is, unless a test says so.
namespace ZenmeNia
{
    public class TallenorAdsControl
    {
        public bool RVReady { get; set; }
    }
}
