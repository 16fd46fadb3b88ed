// Stand-in for the Unity engine's built-in components (UnityEngine): box colliders with trigger
// contacts and raycasts, layers, cameras, and plain records of renderers, meshes, materials,
// animators and audio that draw and play nothing. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool InScene
        {
            get { return enabled && gameObject.live; }
        }

        /// <summary>
        /// World axis-aligned box around the collider's eight corners.
        /// </summary>
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }
    }

    public static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Colliders()
        {
            List<BoxCollider> list = new List<BoxCollider>();
            foreach (GameObject go in Engine.objects)
            {
                foreach (BoxCollider c in go.GetComponents<BoxCollider>())
                {
                    if (c.InScene)
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// OnTriggerEnter and OnTriggerExit on both objects when two colliders, one of them a
        /// trigger, begin or stop overlapping. A collider that is disabled or leaves the scene ends
        /// its contacts without OnTriggerExit.
        /// </summary>
        internal static void Step()
        {
            // Overlap is tested on world-aligned boxes that enclose each collider, so a rotated
            // box reaches further than its true shape. Unity tests the oriented boxes, and it also
            // sends trigger messages only when one of the two objects has a Rigidbody, which this
            // stub never asks for.
            List<BoxCollider> colliders = Colliders();
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            Vector3[] min = new Vector3[colliders.Count];
            Vector3[] max = new Vector3[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                colliders[i].Bounds(out min[i], out max[i]);
            }
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].gameObject != colliders[j].gameObject
                        && min[i].x <= max[j].x && min[j].x <= max[i].x && min[i].y <= max[j].y && min[j].y <= max[i].y && min[i].z <= max[j].z && min[j].z <= max[i].z)
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in now)
            {
                if (!contacts.Contains((a, b)))
                {
                    Notify(a, b, "OnTriggerEnter");
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in contacts)
            {
                if (!now.Contains((a, b)) && a.InScene && b.InScene)
                {
                    Notify(a, b, "OnTriggerExit");
                }
            }
            contacts = now;
        }

        static void Notify(BoxCollider a, BoxCollider b, string message)
        {
            foreach (Component c in a.gameObject.components.ToArray())
            {
                Engine.Send(c, message, b);
            }
            foreach (Component c in b.gameObject.components.ToArray())
            {
                Engine.Send(c, message, a);
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest box collider on the mask's layers within maxDistance; a ray starting inside
        /// a box does not hit it.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 d = direction.normalized;
            // Hits are tested against the same enclosing world-aligned boxes, not the rotated
            // boxes that Unity casts against.
            foreach (BoxCollider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                c.Bounds(out Vector3 min, out Vector3 max);
                float near = float.MinValue;
                float far = float.MaxValue;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                    float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                    if (Math.Abs(v) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / v;
                    float t2 = (hi - o) / v;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!miss && near >= 0 && near <= far && near <= maxDistance && near < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { distance = near, collider = c };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// The project's layer names by number, as the host's settings give them.
        /// </summary>
        public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Engine.behaviours.Find(b => b is Camera && b.live && b.CompareTag("MainCamera")) as Camera; }
        }

        /// <summary>
        /// Perspective projection from the camera's pose and vertical field of view; z is the depth.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(Screen.width / 2f + p.x / p.z * f, Screen.height / 2f + p.y / p.z * f, p.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Plain: the rectangle is taken as the full-screen canvas, so the point is relative to the
        /// screen's centre.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - new Vector2(Screen.width / 2f, Screen.height / 2f);
            return true;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        Material ownMaterial;

        /// <summary>
        /// The first read gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (ownMaterial == null)
                {
                    ownMaterial = sharedMaterial == null ? new Material() : Object.Instantiate(sharedMaterial);
                    sharedMaterial = ownMaterial;
                }
                return ownMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        Vector3[] positions = new Vector3[0];

        public void SetPositions(Vector3[] positions)
        {
            // The whole array is kept whatever positionCount is; Unity stores only the first
            // positionCount points.
            this.positions = (Vector3[])positions.Clone();
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;

        /// <summary>
        /// Does nothing here; Unity computes the mesh's normals from its triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        /// <summary>
        /// Does nothing here; Unity recomputes the mesh's bounding box from its vertices.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        /// <summary>
        /// Only records the name: no state runs and the bool parameters drive nothing, unlike
        /// Unity's Animator.
        /// </summary>
        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Pause, even for a clip that would have ended; in Unity a
            // non-looping clip stops when it finishes.
            isPlaying = clip != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Plays nothing here; in Unity the clip is played once through this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
