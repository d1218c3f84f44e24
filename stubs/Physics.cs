// Stand-in for the Unity engine's physics queries, camera and mouse: rays and boxes against the
// box colliders of active objects (axis-aligned), an orthographic camera on a fixed 800x600
// screen, and a mouse that the example moves and presses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// The box ignores the transform's rotation and scale here, while a Unity BoxCollider turns
        /// and scales with its transform.
        /// </summary>
        internal Vector3 Min => transform.position + center - size * 0.5f;
        internal Vector3 Max => transform.position + center + size * 0.5f;
    }

    public static class Physics
    {
        /// <summary>
        /// A disabled collider on an active object still counts here, whereas Unity's queries skip
        /// disabled colliders.
        /// </summary>
        static IEnumerable<BoxCollider> Boxes() =>
            Engine.Live(typeof(BoxCollider)).Cast<BoxCollider>().ToArray();

        static float[] Axes(Vector3 v) => new[] { v.x, v.y, v.z };

        // The nearest hit within maxDistance; a box that holds the origin is not hit, as in the engine.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            float[] o = Axes(origin), d = Axes(direction.normalized);
            foreach (BoxCollider box in Boxes())
            {
                float[] min = Axes(box.Min), max = Axes(box.Max);
                if (Enumerable.Range(0, 3).All(i => o[i] > min[i] && o[i] < max[i]))
                {
                    continue;
                }
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        if (o[i] < min[i] || o[i] > max[i])
                        {
                            far = -1;
                        }
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && (hitInfo.collider == null || near < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = box, distance = near };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(origin, direction, out _, maxDistance);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            float[] lo = Axes(center - halfExtents), hi = Axes(center + halfExtents);
            return Boxes().Where(b =>
            {
                float[] min = Axes(b.Min), max = Axes(b.Max);
                return Enumerable.Range(0, 3).All(i => lo[i] < max[i] && hi[i] > min[i]);
            }).ToArray<Collider>();
        }
    }

    public class Camera : Behaviour
    {
        const float width = 800, height = 600;

        public float orthographicSize = 5;

        // The active camera tagged MainCamera.
        public static Camera main => (Camera)Engine.Live(typeof(Camera)).FirstOrDefault(c => ((Camera)c).CompareTag("MainCamera"));

        /// <summary>
        /// The ray is always orthographic and sized to a fixed 800x600 screen, while Unity uses the
        /// camera's own projection and the real screen size.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (position.x / width * 2 - 1) * orthographicSize * width / height;
            float y = (position.y / height * 2 - 1) * orthographicSize;
            return new Ray(transform.position + transform.right * x + transform.up * y, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float x = Vector3.Dot(d, transform.right) / (orthographicSize * width / height);
            float y = Vector3.Dot(d, transform.up) / orthographicSize;
            return new Vector3((x + 1) / 2 * width, (y + 1) / 2 * height, Vector3.Dot(d, transform.forward));
        }
    }

    public static class Input
    {
        internal static bool buttonDown;

        public static Vector3 mousePosition { get; set; }

        // Presses the left button for the next frame.
        public static void PressMouseButton() => buttonDown = true;

        /// <summary>
        /// Only button 0 can ever report a press here; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
    }
}
