// Stand-in for the GOG Galaxy SDK failure reasons (GOG Galaxy SDK).
namespace Galaxy.Api
{
    public enum FailureReason
    {
        FAILURE_REASON_UNDEFINED
    }
}
