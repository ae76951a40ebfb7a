// Stand-in for the GOG Galaxy SDK user interface (GOG Galaxy SDK): a handle on the session kept by GalaxyInstance.
using System;

namespace Galaxy.Api
{
    public class IUser : IDisposable
    {
        internal IUser()
        {
        }

        public bool SignedIn()
        {
            return GalaxyInstance.signedIn;
        }

        // The answer is queued for ProcessData: success when Init found a user id, otherwise failure.
        public void SignInGalaxy(bool requireOnline, IAuthListener listener)
        {
            if (GalaxyInstance.initialized && GalaxyInstance.userId.HasValue)
            {
                GalaxyInstance.Queue(() =>
                {
                    GalaxyInstance.signedIn = true;
                    listener.OnAuthSuccess();
                });
            }
            else
            {
                GalaxyInstance.Queue(() => listener.OnAuthFailure(FailureReason.FAILURE_REASON_UNDEFINED));
            }
        }

        // The signed-in user's id; id 0 while signed out.
        public GalaxyID GetGalaxyID()
        {
            return new GalaxyID(GalaxyInstance.signedIn ? GalaxyInstance.userId.Value : 0UL);
        }

        // Releases only this handle; the session and its sign-in stay.
        public void Dispose()
        {
        }
    }
}
