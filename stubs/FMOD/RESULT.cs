// Stand-in for the FMOD result codes (FMOD middleware): the stand-in always succeeds.
namespace FMOD
{
    public enum RESULT
    {
        OK
    }
}
