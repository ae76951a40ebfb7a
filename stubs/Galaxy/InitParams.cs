// Stand-in for the GOG Galaxy SDK init parameters (GOG Galaxy SDK): the credentials are kept but never checked.
namespace Galaxy.Api
{
    public class InitParams
    {
        public string clientID { get; private set; }

        public string clientSecret { get; private set; }

        public InitParams(string clientID, string clientSecret)
        {
            this.clientID = clientID;
            this.clientSecret = clientSecret;
        }
    }
}
