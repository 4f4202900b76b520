// Stand-in for the platform's game services (achievements and leaderboards): it keeps the
// progress and scores it is given and reaches no service.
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

        public void SetLeaderboardScoreByName(string leaderboardName, long score)
        {
            LeaderboardScores[leaderboardName] = score;
            Debug.Log("game services: leaderboard " + leaderboardName + " " + score);
        }
    }
}
