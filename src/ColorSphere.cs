using UnityEngine;
using CjLib;

# if UNITY_EDITOR
using UnityEditor;

#endif

[ExecuteInEditMode]
public class ColorSphere : MonoBehaviour
{
    public bool sameAsSphereCollider;
    public bool showSphere = true;
    public Color wireColor = Color.white;
    public Color solidColor = new Color(0, 1, 0, 0.25f);

    public Vector3 center = Vector3.zero;
    [Range(0.1f, 100f)]
    public float radius = 5.0f;

    int segments = 16;

    void OnDrawGizmos()
    {
        if (showSphere)
        {
            if (sameAsSphereCollider)
            {
                center = GetComponent<SphereCollider>().center;
                radius = GetComponent<SphereCollider>().radius;
            }

            Gizmos.matrix = transform.localToWorldMatrix;
            GizmosUtil.DrawSphere(center, radius, segments, segments, solidColor, GizmosUtil.Style.SmoothShaded);
            GizmosUtil.DrawSphere(center, radius, segments, segments, wireColor, GizmosUtil.Style.Wireframe);
        }
    }
}
