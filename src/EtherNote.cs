using CjLib;
using UnityEngine;

# if UNITY_EDITOR

using UnityEditor;

#endif

public class EtherNote : MonoBehaviour
{
    [TextArea(5, 15)]
    public string text = "Hello, this is a note.";
    public NoteColor color;

    void OnDrawGizmos()
    {
        switch (color)
        {
            case NoteColor.White:
                Gizmos.DrawIcon(transform.position, "NoteGizmo_White.png", true);
                break;
            case NoteColor.Red:
                Gizmos.DrawIcon(transform.position, "NoteGizmo_Red.png", true);
                break;
            case NoteColor.Green:
                Gizmos.DrawIcon(transform.position, "NoteGizmo_Green.png", true);
                break;
            case NoteColor.Blue:
                Gizmos.DrawIcon(transform.position, "NoteGizmo_Blue.png", true);
                break;
            case NoteColor.Yellow:
                Gizmos.DrawIcon(transform.position, "NoteGizmo_Yellow.png", true);
                break;
            case NoteColor.Black:
                Gizmos.DrawIcon(transform.position, "NoteGizmo_Black.png", true);
                break;
            default:
                Gizmos.DrawIcon(transform.position, "NoteGizmo_White.png", true);
                break;
        }
    }

    public enum NoteColor
    {
        White = 0,
        Red = 1,
        Green = 2,
        Blue = 3,
        Yellow = 4,
        Black = 5
    }
}
