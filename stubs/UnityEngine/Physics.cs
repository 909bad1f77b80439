// Stand-in for the Unity engine: colliders, rigidbodies, raycasts and trigger messages (no dynamics).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// isKinematic is stored but nothing here reads it, since no forces, gravity or collisions
        /// move bodies the way Unity does.
        /// </summary>
        public bool isKinematic;

        // No dynamics are simulated, so every body is at rest.
        public bool IsSleeping() => true;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        internal Collider col;

        public Collider collider => col;
    }

    public static class Physics
    {
        const float Tol = 1e-4f;

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q) =>
                ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2);

            public int GetHashCode((Collider, Collider) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }

        static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touchingSet = new HashSet<(Collider, Collider)>(new PairComparer());

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static List<Collider> Gather()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Runtime.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.enabled)
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        static void Box(BoxCollider b, out Vector3 c, out Quaternion r, out Vector3 e)
        {
            r = b.transform.rotation;
            c = b.transform.position + r * b.center;
            e = new Vector3(Math.Abs(b.size.x), Math.Abs(b.size.y), Math.Abs(b.size.z)) * 0.5f;
        }

        static Vector3 SphereCenter(SphereCollider s) => s.transform.position + s.transform.rotation * s.center;

        /// <summary>
        /// Unity's raycast also hits capsule, mesh and other collider types and fills in a surface
        /// normal; this stub tests boxes and spheres only and gives just the point, distance and
        /// collider.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0f)
            {
                return false;
            }
            float best = float.PositiveInfinity;
            foreach (Collider c in Gather())
            {
                float t = RayDistance(c, origin, d);
                if (t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { point = origin + d * t, distance = t, col = c };
                }
            }
            return best < float.PositiveInfinity;
        }

        // Entry distance along unit ray d, or +infinity on a miss or when the origin is inside.
        static float RayDistance(Collider c, Vector3 o, Vector3 d)
        {
            const float Miss = float.PositiveInfinity;
            if (c is SphereCollider s)
            {
                Vector3 oc = o - SphereCenter(s);
                float r = Math.Abs(s.radius);
                if (oc.sqrMagnitude <= (r + Tol) * (r + Tol))
                {
                    return Miss;
                }
                float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
                if (disc < 0f)
                {
                    return Miss;
                }
                float t = -b - MathF.Sqrt(disc);
                return t >= 0f ? t : Miss;
            }
            if (c is BoxCollider box)
            {
                Box(box, out Vector3 ctr, out Quaternion rot, out Vector3 e);
                Quaternion inv = Quaternion.Inverse(rot);
                Vector3 lo = inv * (o - ctr), ld = inv * d;
                if (Math.Abs(lo.x) <= e.x + Tol && Math.Abs(lo.y) <= e.y + Tol && Math.Abs(lo.z) <= e.z + Tol)
                {
                    return Miss;
                }
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float p = Axis(lo, i), v = Axis(ld, i), h = Axis(e, i);
                    if (Math.Abs(v) < 1e-8f)
                    {
                        if (Math.Abs(p) > h)
                        {
                            return Miss;
                        }
                        continue;
                    }
                    float t1 = (-h - p) / v, t2 = (h - p) / v;
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                }
                return tmin <= tmax && tmin >= 0f ? tmin : Miss;
            }
            return Miss;
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                return Vector3.Distance(SphereCenter(sa), SphereCenter(sb)) < Math.Abs(sa.radius) + Math.Abs(sb.radius) - Tol;
            }
            if (a is BoxCollider ba && b is BoxCollider bb)
            {
                return BoxBox(ba, bb);
            }
            if (a is SphereCollider s1 && b is BoxCollider b1)
            {
                return SphereBox(s1, b1);
            }
            if (a is BoxCollider b2 && b is SphereCollider s2)
            {
                return SphereBox(s2, b2);
            }
            return false;
        }

        static bool SphereBox(SphereCollider s, BoxCollider b)
        {
            Box(b, out Vector3 c, out Quaternion r, out Vector3 e);
            Vector3 p = Quaternion.Inverse(r) * (SphereCenter(s) - c);
            var q = new Vector3(Mathf.Clamp(p.x, -e.x, e.x), Mathf.Clamp(p.y, -e.y, e.y), Mathf.Clamp(p.z, -e.z, e.z));
            return Vector3.Distance(p, q) < Math.Abs(s.radius) - Tol;
        }

        // Separating axis test on the 3 + 3 face normals and 9 edge cross products.
        static bool BoxBox(BoxCollider a, BoxCollider b)
        {
            Box(a, out Vector3 ca, out Quaternion ra, out Vector3 ea);
            Box(b, out Vector3 cb, out Quaternion rb, out Vector3 eb);
            var A = new[] { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward };
            var B = new[] { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
            var axes = new List<Vector3>(A);
            axes.AddRange(B);
            foreach (Vector3 u in A)
            {
                foreach (Vector3 v in B)
                {
                    Vector3 n = Vector3.Cross(u, v);
                    if (n.sqrMagnitude > 1e-6f)
                    {
                        axes.Add(n.normalized);
                    }
                }
            }
            Vector3 d = cb - ca;
            foreach (Vector3 l in axes)
            {
                float pa = 0f, pb = 0f;
                for (int i = 0; i < 3; i++)
                {
                    pa += Axis(ea, i) * Math.Abs(Vector3.Dot(A[i], l));
                    pb += Axis(eb, i) * Math.Abs(Vector3.Dot(B[i], l));
                }
                if (pa + pb - Math.Abs(Vector3.Dot(d, l)) <= Tol)
                {
                    return false;
                }
            }
            return true;
        }

        static void SendPair((Collider a, Collider b) p, string message)
        {
            Runtime.Send(p.a.gameObject, message, p.b);
            Runtime.Send(p.b.gameObject, message, p.a);
        }

        internal static void Step()
        {
            List<Collider> cs = Gather();
            var now = new List<(Collider, Collider)>();
            var nowSet = new HashSet<(Collider, Collider)>(new PairComparer());
            for (int i = 0; i < cs.Count; i++)
            {
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider a = cs[i], b = cs[j];
                    // Unity sends trigger messages for a pair only when at least one of the two
                    // colliders has a Rigidbody attached; this stub skips that check and pairs any
                    // trigger with any other live collider on a different object, with or without
                    // a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && !ReferenceEquals(a.gameObject, b.gameObject) && Overlap(a, b))
                    {
                        now.Add((a, b));
                        nowSet.Add((a, b));
                    }
                }
            }
            bool Had(HashSet<(Collider, Collider)> set, (Collider a, Collider b) p) => set.Contains(p) || set.Contains((p.b, p.a));
            List<(Collider, Collider)> old = touching;
            HashSet<(Collider, Collider)> oldSet = touchingSet;
            touching = now;
            touchingSet = nowSet;
            // A pair whose collider dropped out (disabled, inactive, destroyed) is forgotten silently.
            foreach (var p in old)
            {
                if (!Had(nowSet, p) && Live(p.Item1) && Live(p.Item2))
                {
                    SendPair(p, "OnTriggerExit");
                }
            }
            foreach (var p in now)
            {
                if (!Had(oldSet, p))
                {
                    SendPair(p, "OnTriggerEnter");
                }
            }
            foreach (var p in now)
            {
                SendPair(p, "OnTriggerStay");
            }
        }
    }
}
