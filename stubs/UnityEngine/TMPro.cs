// Stand-in for the engine's text package (TMPro): the scripts import it and use none of it.
namespace TMPro
{
    public class TMP_Text
    {
    }
}
