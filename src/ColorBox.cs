using UnityEngine;
using CjLib;

# if UNITY_EDITOR
using UnityEditor;

#endif

[ExecuteInEditMode]
public class ColorBox : MonoBehaviour
{
    public bool sameAsBoxCollider;
    public bool showBox = true;
    public Color wireColor = Color.white;
    public Color solidColor = new Color(0, 1, 0, 0.25f);

    public Vector3 center = Vector3.zero;
    public Vector3 size = new Vector3(10f, 10f, 10f);

    void OnDrawGizmos()
    {
        if (showBox)
        {
            if (sameAsBoxCollider)
            {
                center = GetComponent<BoxCollider>().center;
                // The collider's size is local; the box is drawn at world size.
                size = Vector3.Scale(GetComponent<BoxCollider>().size, transform.lossyScale);
            }

            GizmosUtil.DrawBox(
                transform.TransformPoint(center),
                transform.rotation,
                size,
                solidColor,
                GizmosUtil.Style.SmoothShaded);
            GizmosUtil.DrawBox(
                transform.TransformPoint(center),
                transform.rotation,
                size,
                wireColor,
                GizmosUtil.Style.Wireframe);
        }
    }
}
