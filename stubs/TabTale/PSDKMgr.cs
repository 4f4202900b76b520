// Stand-in for the publisher's SDK (TabTale PSDK): its manager, the audience part that is told
// the player's birth year for age-appropriate ads, and the rewarded-video part (PsdkRewardedAds). It keeps what it is told and reaches no service.
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkAudience
    {
        void SetBirthYear(int year);
    }

    public class PsdkAudience : IPsdkAudience
    {
        /// <summary>The year last set, or null while none was.</summary>
        public int? BirthYear { get; private set; }

        public void SetBirthYear(int year)
        {
            BirthYear = year;
            Debug.Log("publisher sdk: birth year " + year);
        }
    }

    public class PSDKMgr
    {
        static PSDKMgr instance;

        public static PSDKMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PSDKMgr();
                    UnityEngine.StandIn.Player.ResetHooks += () => instance = null;
                }
                return instance;
            }
        }

        readonly PsdkAudience audience = new PsdkAudience();

        public IPsdkAudience GetAudience() { return audience; }

        readonly PsdkRewardedAds rewardedAds = new PsdkRewardedAds();

        public PsdkRewardedAds GetRewardedAdsService() { return rewardedAds; }
    }
}
