// Stand-in for the publisher SDK's (TabTale PSDK) rewarded-video part. There is no ad network, so
// no video is loaded and none plays; only a test's own call (SetAdReady) makes one ready.
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkRewardedAds
    {
        bool IsAdReady();
    }

    public class PsdkRewardedAds : IPsdkRewardedAds
    {
        bool ready;

        public bool IsAdReady() { return ready; }

        /// <summary>Stand-in only: whether a video counts as loaded.</summary>
        public void SetAdReady(bool value)
        {
            ready = value;
            Debug.Log("publisher sdk: rewarded video ready " + value);
        }
    }
}
