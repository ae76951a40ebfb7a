// Stand-in for the GOG Galaxy SDK user id (GOG Galaxy SDK).
namespace Galaxy.Api
{
    public class GalaxyID
    {
        private readonly ulong realID;

        public GalaxyID(ulong realID)
        {
            this.realID = realID;
        }

        public ulong GetRealID()
        {
            return realID;
        }
    }
}
