// Stand-in for the GOG Galaxy SDK sign-in listener (GOG Galaxy SDK): called only from GalaxyInstance.ProcessData.
namespace Galaxy.Api
{
    public abstract class IAuthListener
    {
        public abstract void OnAuthSuccess();

        public abstract void OnAuthFailure(FailureReason failureReason);

        public abstract void OnAuthLost();
    }
}
