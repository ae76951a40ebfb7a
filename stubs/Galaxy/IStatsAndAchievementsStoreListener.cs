// Stand-in for the GOG Galaxy SDK achievements store listener (GOG Galaxy SDK): called only from GalaxyInstance.ProcessData.
namespace Galaxy.Api
{
    public abstract class IStatsAndAchievementsStoreListener
    {
        public abstract void OnUserStatsAndAchievementsStoreSuccess();

        public abstract void OnUserStatsAndAchievementsStoreFailure(FailureReason failureReason);
    }
}
