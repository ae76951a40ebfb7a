// Stand-in for the engine's built-in components and assets (UnityEngine): no rendering, sound or
// physics is done; each keeps what it is given so a host or test can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];

        /// <summary>
        /// Reads and writes copies, as the engine does.
        /// </summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set { meshVertices = (Vector3[])value.Clone(); }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public List<AudioClip> playedOneShots = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            playedOneShots.Add(clip);
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class Sprite : Object
    {
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static List<string> drawnIcons = new List<string>();

        public static void DrawIcon(Vector3 center, string name, bool allowScaling)
        {
            drawnIcons.Add(name);
        }
    }
}
