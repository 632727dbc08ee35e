// Stand-in for the Unity engine (Unity can't run here): plain 2D physics of axis boxes, gravity,
// impulses, solid contacts and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 m_velocity;
        private bool m_kinematic;

        /// <summary>Toggling it drops the body's speed.</summary>
        public bool isKinematic
        {
            get { return m_kinematic; }
            set
            {
                if (value != m_kinematic)
                {
                    m_velocity = new Vector2(0, 0);
                }
                m_kinematic = value;
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // There is no mass. Force mode adds force times Time.smoothDeltaTime, whereas Unity
            // divides by the body's mass and steps with the physics time.
            m_velocity += mode == ForceMode2D.Impulse ? force : force * Time.smoothDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Rect Bounds()
        {
            return new Rect();
        }

        /// <summary>The body the collider belongs to: on its object or a parent.</summary>
        internal Rigidbody2D Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>The world box: size times the object's scale, turned by its z rotation.</summary>
        internal override Rect Bounds()
        {
            Vector3 scale = transform.lossyScale, center = transform.position;
            float hx = Mathf.Abs(size.x * scale.x) / 2, hy = Mathf.Abs(size.y * scale.y) / 2;
            float angle = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
            float cos = Mathf.Abs(Mathf.Cos(angle)), sin = Mathf.Abs(Mathf.Sin(angle));
            float w = cos * hx + sin * hy, h = sin * hx + cos * hy;
            return new Rect(center.x - w, center.y - h, 2 * w, 2 * h);
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();

        private static bool Overlaps(Rect a, Rect b)
        {
            return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
        }

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject go in Engine.s_objects)
            {
                if (go.activeInHierarchy)
                {
                    colliders.AddRange(go.GetComponents<Collider2D>());
                }
            }
            colliders.RemoveAll(c => !c.enabled);
            Rigidbody2D[] bodies = colliders.ConvertAll(c => c.Body()).ToArray();

            foreach (GameObject go in Engine.s_objects.ToArray())
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null && go.activeInHierarchy && !body.isKinematic)
                {
                    body.m_velocity += gravity * dt;
                    // Solid contacts only push the body out and zero its speed on that axis, and
                    // no OnCollisionEnter2D message is sent, unlike Unity.
                    Move(body, colliders, bodies, dt);
                }
            }

            // Trigger messages for pairs that start or stop overlapping.
            HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && Overlaps(a.Bounds(), b.Bounds()))
                    {
                        contacts.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts)
            {
                if (!s_contacts.Contains((a, b)))
                {
                    Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
            foreach ((Collider2D a, Collider2D b) in s_contacts)
            {
                if (!contacts.Contains((a, b)))
                {
                    if (!a.m_destroyed)
                    {
                        Engine.SendAll(a.gameObject, "OnTriggerExit2D", b);
                    }
                    if (!b.m_destroyed)
                    {
                        Engine.SendAll(b.gameObject, "OnTriggerExit2D", a);
                    }
                }
            }
            s_contacts = contacts;
        }

        /// <summary>Moves the body one axis at a time and stops it against solid boxes of others.</summary>
        private static void Move(Rigidbody2D body, List<Collider2D> colliders, Rigidbody2D[] bodies, float dt)
        {
            for (int axis = 0; axis < 2; axis++)
            {
                float v = body.m_velocity[axis];
                if (v == 0)
                {
                    continue;
                }
                Vector3 p = body.transform.position;
                p[axis] += v * dt;
                body.transform.position = p;
                for (int i = 0; i < colliders.Count; i++)
                {
                    if (bodies[i] != body || colliders[i].isTrigger)
                    {
                        continue;
                    }
                    for (int j = 0; j < colliders.Count; j++)
                    {
                        Rect own = colliders[i].Bounds(), other = colliders[j].Bounds();
                        if (bodies[j] == body || colliders[j].isTrigger || !Overlaps(own, other))
                        {
                            continue;
                        }
                        float push = axis == 0
                            ? (v < 0 ? other.x + other.width - own.x : other.x - own.x - own.width)
                            : (v < 0 ? other.y + other.height - own.y : other.y - own.y - own.height);
                        p = body.transform.position;
                        p[axis] += push;
                        body.transform.position = p;
                        Vector2 velocity = body.m_velocity;
                        velocity[axis] = 0;
                        body.m_velocity = velocity;
                    }
                }
            }
        }
    }
}
