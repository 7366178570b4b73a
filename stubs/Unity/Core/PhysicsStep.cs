// Stands in for the Unity engine's 2D physics step: bodies move by velocity, stop on solid colliders, and triggers report overlaps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
    public static partial class Engine
    {
        internal struct Contact { public Collider2D a, b; public bool trigger; public Vector2 point; }

        class Shape { public Collider2D c; public Rigidbody2D body; public Vector2 min, max; }

        const float Gravity = -9.81f, Skin = 0.01f, Overlap = 1e-4f;

        internal static readonly List<Collider2D> _colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> _bodies = new List<Rigidbody2D>();
        internal static readonly List<Camera> _cameras = new List<Camera>();
        internal static Dictionary<long, Contact> _contacts = new Dictionary<long, Contact>();
        internal static readonly HashSet<long> _ignored = new HashSet<long>();
        internal static readonly bool[,] _layerIgnored = new bool[32, 32];

        internal static long PairKey(Collider2D a, Collider2D b) => ((long)Math.Min(a._id, b._id) << 32) | (uint)Math.Max(a._id, b._id);

        internal static List<Collider2D> LiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in _colliders)
                if (c._onEnabled && !c._destroyed) list.Add(c);
            return list;
        }

        internal static int _boundsEpoch;

        // World bounds, computed once per physics epoch (a new one starts before FixedUpdate and before each step).
        internal static void CachedBounds(Collider2D c, out Vector2 min, out Vector2 max)
        {
            if (c._boundsEpoch != _boundsEpoch)
            {
                c.Bounds(out c._min, out c._max);
                c._boundsEpoch = _boundsEpoch;
            }
            min = c._min;
            max = c._max;
        }

        static bool Ignored(Collider2D a, Collider2D b) => _layerIgnored[a._go.layer & 31, b._go.layer & 31] || _ignored.Contains(PairKey(a, b));

        static void PhysicsStep(float dt)
        {
            _boundsEpoch++;
            List<Shape> shapes = new List<Shape>();
            foreach (Collider2D c in LiveColliders())
            {
                Rigidbody2D body = c.attachedBody;
                if (body != null && (!body.simulated || !body._go.activeInHierarchy)) body = null;
                Shape s = new Shape { c = c, body = body };
                CachedBounds(c, out s.min, out s.max);
                shapes.Add(s);
            }

            foreach (Rigidbody2D body in _bodies.ToArray())
            {
                if (body._destroyed || !body.simulated || !body._go.IsLive || !body._go.activeInHierarchy) continue;
                body.velocity.y += Gravity * body._gravityScale * dt;
                List<Shape> own = shapes.FindAll(s => s.body == body);
                MoveAxis(body, own, shapes, body.velocity.x * dt, 0);
                MoveAxis(body, own, shapes, body.velocity.y * dt, 1);
            }

            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            foreach (Shape s in shapes)
            {
                if (s.body == null) continue;
                foreach (Shape o in shapes)
                {
                    if (o.body == s.body) continue;
                    long key = PairKey(s.c, o.c);
                    if (now.ContainsKey(key) || Ignored(s.c, o.c)) continue;
                    bool trigger = s.c.isTrigger || o.c.isTrigger;
                    float skin = trigger ? -Overlap : Skin;
                    if (s.min.x > o.max.x + skin || s.max.x < o.min.x - skin || s.min.y > o.max.y + skin || s.max.y < o.min.y - skin) continue;
                    if (!trigger && (o.c._oneWay && s.min.y < o.max.y - Skin || s.c._oneWay && o.min.y < s.max.y - Skin)) continue;
                    Vector2 point = new Vector2((Math.Max(s.min.x, o.min.x) + Math.Min(s.max.x, o.max.x)) / 2, (Math.Max(s.min.y, o.min.y) + Math.Min(s.max.y, o.max.y)) / 2);
                    now[key] = new Contact { a = s.c, b = o.c, trigger = trigger, point = point };
                }
            }

            Dictionary<long, Contact> before = _contacts;
            _contacts = now;
            foreach (KeyValuePair<long, Contact> pair in now)
                Report(pair.Value, before.ContainsKey(pair.Key) ? "Stay2D" : "Enter2D");
            foreach (KeyValuePair<long, Contact> pair in before)
                if (!now.ContainsKey(pair.Key)) Report(pair.Value, "Exit2D");
        }

        static void MoveAxis(Rigidbody2D body, List<Shape> own, List<Shape> shapes, float d, int axis)
        {
            if (d == 0) return;
            Transform t = body.transform;
            Vector3 p = t.position;
            if (axis == 0) p.x += d; else p.y += d;
            t.position = p;
            float push = 0;
            foreach (Shape s in own)
            {
                if (axis == 0) { s.min.x += d; s.max.x += d; } else { s.min.y += d; s.max.y += d; }
                if (s.c.isTrigger) continue;
                foreach (Shape o in shapes)
                {
                    if (o.body == body || o.c.isTrigger || Ignored(s.c, o.c)) continue;
                    // swept along the axis: it was outside before the move and is inside after it
                    float depth;
                    if (axis == 0)
                    {
                        if (s.min.y >= o.max.y - Overlap || s.max.y <= o.min.y + Overlap || o.c._oneWay) continue;
                        depth = d > 0 ? (s.max.x - d <= o.min.x + Skin ? s.max.x - o.min.x : 0) : (s.min.x - d >= o.max.x - Skin ? o.max.x - s.min.x : 0);
                    }
                    else
                    {
                        if (s.min.x >= o.max.x - Overlap || s.max.x <= o.min.x + Overlap || o.c._oneWay && d > 0) continue;
                        depth = d > 0 ? (s.max.y - d <= o.min.y + Skin ? s.max.y - o.min.y : 0) : (s.min.y - d >= o.max.y - Skin ? o.max.y - s.min.y : 0);
                    }
                    if (depth > Overlap) push = Math.Max(push, depth);
                }
            }
            if (push == 0) return;
            float back = -Math.Sign(d) * push;
            if (axis == 0) { p.x += back; body.velocity.x = 0; } else { p.y += back; body.velocity.y = 0; }
            t.position = p;
            foreach (Shape s in own)
                if (axis == 0) { s.min.x += back; s.max.x += back; } else { s.min.y += back; s.max.y += back; }
            foreach (Shape s in own)
            {
                s.c._min = s.min;
                s.c._max = s.max;
            }
        }

        static void Report(Contact contact, string phase)
        {
            if (contact.trigger)
            {
                Deliver(contact.a, "OnTrigger" + phase, contact.b);
                Deliver(contact.b, "OnTrigger" + phase, contact.a);
            }
            else
            {
                ContactPoint2D[] points = { new ContactPoint2D { point = contact.point } };
                Deliver(contact.a, "OnCollision" + phase, new Collision2D { _collider = contact.b, _contacts = points });
                Deliver(contact.b, "OnCollision" + phase, new Collision2D { _collider = contact.a, _contacts = points });
            }
        }

        // Physics messages go to the collider's object and its body's object, to disabled scripts too (as in Unity).
        static void Deliver(Collider2D self, string message, object arg)
        {
            if (self._destroyed) return;
            Rigidbody2D body = self.attachedBody;
            foreach (GameObject g in body != null && body._go != self._go ? new[] { self._go, body._go } : new[] { self._go })
            {
                if (g._destroyed || !g.activeInHierarchy && !message.EndsWith("Exit2D")) continue;
                foreach (Component c in g._components.ToArray())
                    if (c is MonoBehaviour && !c._destroyed && c._awoken) Send(c, message, arg);
            }
        }
    }
}
