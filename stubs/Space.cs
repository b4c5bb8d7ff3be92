// Stand-in for Unity's space: transforms, camera, screen, input, box colliders and ray casts, NavMeshAgent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity transforms, camera projection, input, axis-aligned box ray casts and a
    /// NavMeshAgent. Physics tests against Collider.all. Input holds values that the host sets
    /// before a frame, and EndFrame clears the key presses after it.
    /// </summary>
    public class Transform : Component
    {
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => up == null ? localPosition : up.position + up.rotation * localPosition;
            set => localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
        }

        public Quaternion rotation
        {
            get => up == null ? localRotation : up.rotation * localRotation;
            set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;
        public Transform root => up == null ? this : up.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Keeps the world position and rotation, as Unity does
        public Transform parent
        {
            get => up;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            if (worldPosition - position != Vector3.zero)
                rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed in this stub, unlike Unity, which reports the real window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor;

        static Camera found;

        public static Camera main => found && found.gameObject.activeInHierarchy && found.tag == "MainCamera" ? found
            : found = GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float Focal => Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(v.z) < 1e-5f ? 1e-5f : v.z;
            return new Vector3(Screen.width / 2f + v.x / z * Focal, Screen.height / 2f + v.y / z * Focal, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = new Vector3((position.x - Screen.width / 2f) / Focal, (position.y - Screen.height / 2f) / Focal, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public enum KeyCode { None, Space, Escape, Q, F1 }
    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // Set by the host before a frame
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static float horizontal, vertical;
        static bool mouseHeld;
        static Touch? touch;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touch.HasValue ? 1 : 0;
        public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal" ? horizontal : axisName == "Vertical" ? vertical : 0;

        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static void SetAxes(float h, float v) { horizontal = h; vertical = v; }

        public static void SetMouse(Vector2? position)
        {
            mouseHeld = position.HasValue;
            if (position.HasValue)
                mousePosition = position.Value;
        }

        public static void SetTouch(Vector2? position) =>
            touch = position.HasValue ? new Touch { phase = touch.HasValue ? TouchPhase.Moved : TouchPhase.Began, position = position.Value } : (Touch?)null;

        internal static void EndFrame()
        {
            pressed.Clear();
            if (touch.HasValue)
                touch = new Touch { phase = TouchPhase.Moved, position = touch.Value.position };
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    // A box round its object
    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        public Vector3 center, size = Vector3.one;

        public Collider() { all.Add(this); }
        internal override void Cloned() => all.Add(this);

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        internal bool Hit(Ray ray, float grow, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            // Boxes ignore the object's rotation and scale, unlike Unity's BoxCollider. A ray
            // starting inside a box hits it at distance 0, where Unity's ray casts skip such
            // colliders.
            Vector3 c = transform.position + center, half = size / 2 + Vector3.one * grow;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(ray.origin, i), d = Axis(ray.direction, i), min = Axis(c, i) - Axis(half, i), max = Axis(c, i) + Axis(half, i);
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < min || o > max)
                        return false;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            float distance = Math.Max(near, 0);
            if (far < distance || distance > maxDistance)
                return false;
            hit = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = this };
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// This stub moves the transform at once, unlike Unity, which applies the move at the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public static class LayerMask
    {
        internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Environment" };
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << Array.IndexOf(names, n));
    }

    public static class Physics
    {
        static IEnumerable<RaycastHit> Cast(Ray ray, float grow, float maxDistance, int mask)
        {
            Collider.all.RemoveAll(c => !c);
            foreach (Collider c in Collider.all.ToList())
                if (!c.gameObject.asset && c.gameObject.activeInHierarchy && (mask & (1 << c.gameObject.layer)) != 0 && c.Hit(ray, grow, maxDistance, out RaycastHit hit))
                    yield return hit;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = Cast(ray, 0, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => Cast(new Ray(origin, direction), 0, maxDistance, ~0).ToArray();

        /// <summary>
        /// This stub casts a ray against boxes grown by the radius, which only approximates Unity's
        /// swept sphere at the corners.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) => Cast(new Ray(origin, direction), radius, maxDistance, ~0).ToArray();
    }
}

namespace UnityEngine.AI
{
    // Walks its object straight at the destination each frame
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        /// <summary>
        /// This stub uses no navigation mesh. It walks in a straight line at the object's current
        /// height, unlike Unity, which follows a baked path.
        /// </summary>
        internal void Step()
        {
            if (isStopped || !destination.HasValue)
                return;
            Vector3 target = new Vector3(destination.Value.x, transform.position.y, destination.Value.z), to = target - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = to.magnitude <= step ? target : transform.position + to.normalized * step;
            if (to != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(to);
        }
    }
}
