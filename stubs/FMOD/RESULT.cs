// Stand-in for the FMOD result codes (FMOD middleware): only the few codes the stand-ins return.
namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM,
        ERR_NOTREADY,
        ERR_EVENT_NOTFOUND
    }
}
