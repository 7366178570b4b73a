// Stands in for the Unity engine's 2D physics (Rigidbody2D, Collider2D, BoxCollider2D, EdgeCollider2D, Collision2D, Physics2D, LayerMask).
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        /// <summary>
        /// Defaults to 0, so a body ignores gravity unless this field is set; Unity's gravityScale
        /// defaults to 1.
        /// </summary>
        internal float _gravityScale;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal bool _oneWay;

        internal Rigidbody2D attachedBody
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    Rigidbody2D body = t._go.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        // World bounds: min and max corners.
        internal abstract void Bounds(out Vector2 min, out Vector2 max);

        public int GetContacts(Collider2D[] colliders)
        {
            int n = 0;
            foreach (KeyValuePair<long, Engine.Contact> pair in Engine._contacts)
            {
                if (n >= colliders.Length) break;
                Collider2D other = pair.Value.a == this ? pair.Value.b : pair.Value.b == this ? pair.Value.a : null;
                if (!IsNull(other)) colliders[n++] = other;
            }
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Bounds stay axis-aligned and come from position and lossy scale alone: rotation is
        /// ignored and there is no offset, and Unity's BoxCollider2D applies both.
        /// </summary>
        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = transform.position, e = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            min = c - e;
            max = c + e;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 local in points)
            {
                Vector2 p = transform.TransformPoint(local);
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        internal Collider2D _collider;
        internal ContactPoint2D[] _contacts;

        public GameObject gameObject => _collider.attachedBody != null ? _collider.attachedBody.gameObject : _collider.gameObject;
        public Transform transform => gameObject.transform;
        public ContactPoint2D[] contacts => _contacts;
        public ContactPoint2D GetContact(int index) => _contacts[index];
    }

    public struct LayerMask
    {
        [SerializeField] private int m_Bits;
        public static implicit operator int(LayerMask mask) => mask.m_Bits;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Bits = mask };

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (Engine._layers[i] == layerName) return i;
            return -1;
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => Engine.OverlapCircle(point, radius, layerMask);

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) => IgnoreCollision(collider1, collider2, true);

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ignore) Engine._ignored.Add(Engine.PairKey(collider1, collider2));
            else Engine._ignored.Remove(Engine.PairKey(collider1, collider2));
        }
    }
}
