// Stand-in for the GOG Galaxy SDK init parameters (GOG Galaxy SDK): the credentials are never checked.
namespace Galaxy.Api
{
    public class InitParams
    {
        public InitParams(string clientID, string clientSecret)
        {
        }
    }
}
