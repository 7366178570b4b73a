// Stands in for the Unity engine's 2D physics step: bodies move by velocity, stop on solid colliders, and triggers report overlaps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
    public static partial class Engine
    {
        internal struct Contact { public Collider2D a, b; public bool trigger; public Vector2 point; }

        const float Gravity = -9.81f, Skin = 0.01f, Overlap = 1e-4f;

        internal static readonly List<Collider2D> _colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> _bodies = new List<Rigidbody2D>();
        internal static readonly List<Camera> _cameras = new List<Camera>();
        internal static Dictionary<long, Contact> _contacts = new Dictionary<long, Contact>();
        internal static readonly HashSet<long> _ignored = new HashSet<long>();
        internal static readonly bool[,] _layerIgnored = new bool[32, 32];

        internal static long PairKey(Collider2D a, Collider2D b) => ((long)Math.Min(a._id, b._id) << 32) | (uint)Math.Max(a._id, b._id);

        class Shape { public Collider2D c; public Rigidbody2D body; public Vector2 min, max; public int stamp; }

        const float Cell = 2;
        internal static int _boundsEpoch;
        static int _worldEpoch = -1, _stamp;
        static List<Shape> _world = new List<Shape>();
        static readonly List<Shape> _big = new List<Shape>();
        static readonly Dictionary<long, List<Shape>> _cells = new Dictionary<long, List<Shape>>();

        static int CellOf(float v) => (int)Math.Floor(v / Cell);

        // The live colliders with their bodies and bounds, taken once per physics epoch (a new one starts before
        // FixedUpdate and before each step) and put in a grid of cells.
        static List<Shape> World()
        {
            if (_worldEpoch == _boundsEpoch) return _world;
            _worldEpoch = _boundsEpoch;
            _world = new List<Shape>();
            _cells.Clear();
            _big.Clear();
            foreach (Collider2D c in _colliders)
            {
                if (!c._onEnabled || c._destroyed) continue;
                Rigidbody2D body = c.attachedBody;
                if (body != null && (!body.simulated || !body._go.activeInHierarchy)) body = null;
                Shape s = new Shape { c = c, body = body };
                c.Bounds(out s.min, out s.max);
                _world.Add(s);
                int x0 = CellOf(s.min.x), x1 = CellOf(s.max.x), y0 = CellOf(s.min.y), y1 = CellOf(s.max.y);
                if ((long)(x1 - x0 + 1) * (y1 - y0 + 1) > 64) { _big.Add(s); continue; }
                for (int x = x0; x <= x1; x++)
                    for (int y = y0; y <= y1; y++)
                    {
                        long key = ((long)x << 32) | (uint)y;
                        if (!_cells.TryGetValue(key, out List<Shape> cell)) _cells[key] = cell = new List<Shape>();
                        cell.Add(s);
                    }
            }
            return _world;
        }

        // The shapes whose cells lie within a cell of that box.
        static List<Shape> Near(Vector2 min, Vector2 max)
        {
            World();
            _stamp++;
            List<Shape> list = new List<Shape>(_big);
            for (int x = CellOf(min.x) - 1; x <= CellOf(max.x) + 1; x++)
                for (int y = CellOf(min.y) - 1; y <= CellOf(max.y) + 1; y++)
                    if (_cells.TryGetValue(((long)x << 32) | (uint)y, out List<Shape> cell))
                        foreach (Shape s in cell)
                            if (s.stamp != _stamp) { s.stamp = _stamp; list.Add(s); }
            return list;
        }

        internal static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Shape s in Near(point - Vector2.one * radius, point + Vector2.one * radius))
            {
                if ((layerMask & (1 << s.c._go.layer)) == 0) continue;
                float dx = Math.Max(s.min.x - point.x, Math.Max(0, point.x - s.max.x));
                float dy = Math.Max(s.min.y - point.y, Math.Max(0, point.y - s.max.y));
                if (dx * dx + dy * dy <= radius * radius) return s.c;
            }
            return null;
        }

        static bool Ignored(Collider2D a, Collider2D b) => _layerIgnored[a._go.layer & 31, b._go.layer & 31] || _ignored.Contains(PairKey(a, b));

        static void PhysicsStep(float dt)
        {
            _boundsEpoch++;
            Dictionary<object, List<Shape>> byBody = new Dictionary<object, List<Shape>>(ReferenceEqualityComparer.Instance);
            foreach (Shape s in World())
                if (s.body != null)
                {
                    if (!byBody.TryGetValue(s.body, out List<Shape> own)) byBody[s.body] = own = new List<Shape>();
                    own.Add(s);
                }

            foreach (Rigidbody2D body in _bodies.ToArray())
            {
                if (body._destroyed || !body.simulated || !body._go.IsLive || !body._go.activeInHierarchy) continue;
                body.velocity.y += Gravity * body._gravityScale * dt;
                Vector2 d = body.velocity * dt;
                if (!byBody.TryGetValue(body, out List<Shape> own))
                {
                    body.transform.position += (Vector3)d;
                    continue;
                }
                Vector2 min = own[0].min, max = own[0].max;
                foreach (Shape s in own)
                {
                    min = new Vector2(Math.Min(min.x, s.min.x), Math.Min(min.y, s.min.y));
                    max = new Vector2(Math.Max(max.x, s.max.x), Math.Max(max.y, s.max.y));
                }
                Vector2 reach = new Vector2(Math.Abs(d.x), Math.Abs(d.y));
                List<Shape> near = Near(min - reach, max + reach);
                // The body moves along x and then y, and it stops at the solid shapes of other
                // bodies where they stand, so moving bodies never push one another as they do in
                // Unity's solver.
                MoveAxis(body, own, near, d.x, 0);
                MoveAxis(body, own, near, d.y, 1);
            }

            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            foreach (List<Shape> own in byBody.Values)
                foreach (Shape s in own)
                    foreach (Shape o in Near(s.min, s.max))
                    {
                        bool trigger = s.c.isTrigger || o.c.isTrigger;
                        float skin = trigger ? -Overlap : Skin;
                        if (s.min.x > o.max.x + skin || s.max.x < o.min.x - skin || s.min.y > o.max.y + skin || s.max.y < o.min.y - skin) continue;
                        if (ReferenceEquals(o.body, s.body)) continue;
                        long key = PairKey(s.c, o.c);
                        if (now.ContainsKey(key) || Ignored(s.c, o.c)) continue;
                        if (!trigger && (o.c._oneWay && s.min.y < o.max.y - Skin || s.c._oneWay && o.min.y < s.max.y - Skin)) continue;
                        Vector2 point = new Vector2((Math.Max(s.min.x, o.min.x) + Math.Min(s.max.x, o.max.x)) / 2, (Math.Max(s.min.y, o.min.y) + Math.Min(s.max.y, o.max.y)) / 2);
                        now[key] = new Contact { a = s.c, b = o.c, trigger = trigger, point = point };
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
                    if (o.c.isTrigger || ReferenceEquals(o.body, body)) continue;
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
                    if (depth > Overlap && !Ignored(s.c, o.c)) push = Math.Max(push, depth);
                }
            }
            if (push == 0) return;
            float back = -Math.Sign(d) * push;
            // A hit only backs the body out and zeroes that velocity component, with no bounce or
            // friction from a physics material as Unity applies.
            if (axis == 0) { p.x += back; body.velocity.x = 0; } else { p.y += back; body.velocity.y = 0; }
            t.position = p;
            foreach (Shape s in own)
                if (axis == 0) { s.min.x += back; s.max.x += back; } else { s.min.y += back; s.max.y += back; }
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
                // Each contact carries one point, the centre of the overlap of the two bounds,
                // whereas Unity reports the actual contact points, often more than one.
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
