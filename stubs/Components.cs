// Stand-in for Unity's animation, audio, camera, light and mesh components and assets: plain data
// holders with the little behaviour the game reads back (no rendering, no sound output).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        // A stable hash of the parameter name.
        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = 17;
                foreach (char ch in name)
                {
                    hash = hash * 31 + ch;
                }
                return hash;
            }
        }

        // A trigger is a bool parameter that stays set.
        public void SetTrigger(string name)
        {
            SetBool(name, true);
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            parameters[id] = value;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            parameters[id] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(StringToHash(name), out var v) && (bool)v;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(StringToHash(name), out var v) ? (float)v : 0f;
        }
    }

    public class Animation : Behaviour
    {
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Plays nothing aloud; it keeps the playing state for the clip's length (in real time) or until stopped.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private float played = -1f;

        public bool isPlaying => played >= 0f;

        public void Play()
        {
            played = 0f;
        }

        public void Stop()
        {
            played = -1f;
        }

        internal override void Tick()
        {
            if (isPlaying)
            {
                played += Time.unscaledDeltaTime;
                if (!loop && (clip == null || played >= clip.length))
                {
                    Stop();
                }
            }
        }
    }

    public class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera".
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public int subMeshCount => 1;

        public int[] GetTriangles(int submesh)
        {
            // The submesh argument is ignored and the whole triangle list comes back, with
            // subMeshCount fixed at 1, whereas Unity returns only the triangles of the given
            // submesh.
            return triangles;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];

        public Material material
        {
            // Returns the first material as it is, whereas Unity's renderer.material hands back a
            // copy made for this renderer.
            get => materials.FirstOrDefault();
            set => materials = new[] { value };
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }
}
