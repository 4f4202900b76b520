// Stand-in for the publisher framework's rewarded-video service: a video is asked for with a
// placement and answers whether the player watched it to the end. Nothing is shown: a video
// answers not rewarded (only a test's own AnswerNextRewarded makes the next one rewarded).
using System;
using UnityEngine;

namespace TabTale
{
    public interface IRewardedAdsService
    {
        void ShowRewardedAd(string placement, Action<bool> onDone);
    }

    public class RewardedAdsService : IRewardedAdsService
    {
        bool rewardNext;

        /// <summary>A test's own call: the next video answers rewarded.</summary>
        public void AnswerNextRewarded() { rewardNext = true; }

        public void ShowRewardedAd(string placement, Action<bool> onDone)
        {
            bool rewarded = rewardNext;
            rewardNext = false;
            Debug.Log("rewarded video: " + placement + (rewarded ? " rewarded" : " not rewarded"));
            if (onDone != null) onDone(rewarded);
        }
    }
}
