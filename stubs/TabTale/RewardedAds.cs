// Stand-in for the publisher framework's rewarded videos: the request signal, the result signal and
// the element data they carry. A request is answered at once and answers not rewarded; only a
// test's own call (AnswerNextRewarded) makes the next answer rewarded.
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    public enum GameElementType
    {
        State,
        Currency,
        Item
    }

    /// <summary>What a rewarded video is watched for.</summary>
    public class GameElementData
    {
        public GameElementType type;
        public string key;
        public int value;

        public GameElementData(GameElementType type, string key, int value)
        {
            this.type = type;
            this.key = key;
            this.value = value;
        }
    }

    /// <summary>The answer: whether the video was watched to the end, and what it was for.</summary>
    public class RewardedAdResultSignal : Signal<bool, GameElementData>
    {
    }

    /// <summary>Asks for a rewarded video; the answer comes on RewardedAdResultSignal.</summary>
    public class RequestRewardedAdsSignal : Signal<GameElementData>
    {
        [Inject]
        public RewardedAdResultSignal resultSignal { get; set; }

        bool rewardNext;

        public RequestRewardedAdsSignal()
        {
            AddListener(Answer);
        }

        /// <summary>A test's own call: the next video answers rewarded.</summary>
        public void AnswerNextRewarded() { rewardNext = true; }

        void Answer(GameElementData data)
        {
            bool rewarded = rewardNext;
            rewardNext = false;
            Debug.Log("rewarded video: " + data.key + (rewarded ? " rewarded" : " not rewarded"));
            resultSignal.Dispatch(rewarded, data);
        }
    }
}
