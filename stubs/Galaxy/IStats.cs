// Stand-in for the GOG Galaxy SDK stats interface (GOG Galaxy SDK): achievements are kept in memory per user id.
using System;
using System.Collections.Generic;

namespace Galaxy.Api
{
    public class IStats
    {
        internal IStats()
        {
        }

        /// <summary>
        /// In this stub the answer ignores userID and depends only on the sign-in state at the time
        /// of the call, whereas the real SDK fetches the given user's data.
        /// </summary>
        public void RequestUserStatsAndAchievements(GalaxyID userID, IUserStatsAndAchievementsRetrieveListener listener)
        {
            if (GalaxyInstance.signedIn)
            {
                GalaxyInstance.Queue(() => listener.OnUserStatsAndAchievementsRetrieveSuccess(userID));
            }
            else
            {
                GalaxyInstance.Queue(() => listener.OnUserStatsAndAchievementsRetrieveFailure(userID, FailureReason.FAILURE_REASON_UNDEFINED));
            }
        }

        // Unlocks for the signed-in user at the current Unix time; ignored while signed out, and an unlocked
        // achievement keeps its first time.
        public void SetAchievement(string name)
        {
            if (!GalaxyInstance.signedIn)
            {
                return;
            }
            ulong user = GalaxyInstance.userId.Value;
            if (!GalaxyInstance.achievements.ContainsKey(user))
            {
                GalaxyInstance.achievements[user] = new Dictionary<string, uint>();
            }
            if (!GalaxyInstance.achievements[user].ContainsKey(name))
            {
                GalaxyInstance.achievements[user][name] = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
        }

        public void GetAchievement(string name, ref bool unlocked, ref uint unlockTime, GalaxyID userID)
        {
            unlocked = false;
            unlockTime = 0U;
            if (userID == null || name == null || !GalaxyInstance.achievements.ContainsKey(userID.GetRealID()))
            {
                return;
            }
            uint time;
            if (GalaxyInstance.achievements[userID.GetRealID()].TryGetValue(name, out time))
            {
                unlocked = true;
                unlockTime = time;
            }
        }

        public void StoreStatsAndAchievements(IStatsAndAchievementsStoreListener listener)
        {
            if (GalaxyInstance.signedIn)
            {
                GalaxyInstance.Queue(() => listener.OnUserStatsAndAchievementsStoreSuccess());
            }
            else
            {
                GalaxyInstance.Queue(() => listener.OnUserStatsAndAchievementsStoreFailure(FailureReason.FAILURE_REASON_UNDEFINED));
            }
        }
    }
}
