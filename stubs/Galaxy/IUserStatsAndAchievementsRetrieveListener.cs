// Stand-in for the GOG Galaxy SDK achievements retrieve listener (GOG Galaxy SDK): called only from GalaxyInstance.ProcessData.
namespace Galaxy.Api
{
    public abstract class IUserStatsAndAchievementsRetrieveListener
    {
        public abstract void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID);

        public abstract void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason);
    }
}
