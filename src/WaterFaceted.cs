/*
 * Start gives each vertex a random limit between range.x and range.y, and Update ping-pongs each
 * vertex's y between 0 and that limit, with time scaled by speed.
 */
using UnityEngine;

public class WaterFaceted : MonoBehaviour
{
    public Vector2 range = new Vector2(0.1f, 1f);
    public float speed = 1;

    float[] randomTimes;
    Mesh mesh;

    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;

        int i = 0;

        randomTimes = new float[mesh.vertices.Length];

        for (; i < mesh.vertices.Length; i++)
        {
            randomTimes[i] = Random.Range(range.x, range.y);
        }
    }

    void Update()
    {
        mesh = GetComponent<MeshFilter>().mesh;

        Vector3[] vertices = mesh.vertices;

        for (int i = 0; i < vertices.Length; i++)
        {
            // With a limit of 0.4 and speed 1, at time 0.6 the height is PingPong(0.6, 0.4) = 0.2;
            // x and z are kept.
            vertices[i].y = 1 * Mathf.PingPong(Time.time * speed, randomTimes[i]);
        }

        mesh.vertices = vertices;
    }
}
