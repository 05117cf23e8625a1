// Stand-in for Unity's renderers, camera and physics. There is no renderer: renderers hold their
// state only. Camera.main is orthographic, 100 pixels a unit, centred on its position. Raycasts go
// through a screen point along +z against the enabled BoxColliders of active objects, nearest first.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    /// <summary>The legacy particle renderer; nothing is drawn.</summary>
    public class ParticleRenderer : Renderer
    {
    }

    /// <summary>The legacy particle emitter: emit switches emission; there are no particles to simulate.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public void ClearParticles() { }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public const float PixelsPerUnit = 100f;

        public static Camera main
        {
            get
            {
                return Host.Objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / PixelsPerUnit + c.y, s.z + c.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(s.x, s.y, 0));
            return new Ray(origin, new Vector3(0, 0, 1));
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world box's corners (min, max), rotation left aside.</summary>
        public (Vector3 min, Vector3 max) WorldBox
        {
            get
            {
                Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, center);
                Vector3 half = Vector3.Scale(s, size) / 2f;
                half = new Vector3(System.Math.Abs(half.x), System.Math.Abs(half.y), System.Math.Abs(half.z));
                return (c - half, c + half);
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>
        /// Unlike Unity, which casts along ray.direction and skips colliders behind the origin,
        /// this stub ignores the direction, tests only x and y against each box and keeps boxes
        /// behind the origin with a negative distance; it also sorts hits nearest first, where
        /// Unity leaves their order undefined.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider>())
                .Where(c => c.enabled)
                .Select(c => (c, box: c.WorldBox))
                .Where(x => ray.origin.x >= x.box.min.x && ray.origin.x <= x.box.max.x && ray.origin.y >= x.box.min.y && ray.origin.y <= x.box.max.y)
                .Select(x => new RaycastHit { collider = x.c, distance = x.box.min.z - ray.origin.z })
                .OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            RaycastHit[] hits = RaycastAll(ray);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
    }
}
