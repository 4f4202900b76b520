// Stand-in for the platform's game services (achievements, leaderboards, the age-gate age): it keeps
// the progress, scores and age it is given and reaches no service.
using System.Collections.Generic;
using UnityEngine;

namespace ZenmeNia
{
    public class TallenorGcGpgsService
    {
        static TallenorGcGpgsService instance;

        public static TallenorGcGpgsService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TallenorGcGpgsService();
                    UnityEngine.StandIn.Player.ResetHooks += () => instance = null;
                }
                return instance;
            }
        }

        public readonly Dictionary<string, double> AchievementProgress = new Dictionary<string, double>();
        public readonly Dictionary<string, long> LeaderboardScores = new Dictionary<string, long>();

        public void SetAchievementProgressByName(string achievementName, double progress)
        {
            AchievementProgress[achievementName] = progress;
            Debug.Log("game services: achievement " + achievementName + " " + progress);
        }

        /// <summary>The age last given by the age gate (0 while none was) and whether it was skipped.</summary>
        public int AgeGateAge { get; private set; }
        public bool AgeGateSkipped { get; private set; }

        public void SetAgeGateAge(int age, bool skipped)
        {
            AgeGateAge = age;
            AgeGateSkipped = skipped;
            Debug.Log("game services: age gate " + age + (skipped ? " (skipped)" : ""));
        }

        public void SetLeaderboardScoreByName(string leaderboardName, long score)
        {
            LeaderboardScores[leaderboardName] = score;
            Debug.Log("game services: leaderboard " + leaderboardName + " " + score);
        }
    }
}
