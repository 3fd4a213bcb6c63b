// Stand-in for the Unity engine (not Unity's code): physics as overlap tests between spheres. When
// two enabled colliders on active objects overlap and one of them has a Rigidbody, both sides get
// OnTriggerEnter/Stay/Exit (if either is a trigger) or OnCollisionEnter/Stay/Exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledState = true;

        public bool enabled { get => enabledState; set => enabledState = value; }

        public bool isTrigger;

        /// <summary>The Rigidbody on this object or the nearest parent, as Unity attaches it.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body) return body;
                }
                return null;
            }
        }

        internal virtual float Radius => 0f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Radius => radius;
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// These flags are only stored: nothing in this stub moves a body or applies gravity, while
        /// Unity simulates them.
        /// </summary>
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        internal static void Clear() => touching.Clear();

        internal static void Step()
        {
            List<Collider> colliders = World.live.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Two kinematic bodies still get collision messages here, while Unity sends
                    // collision messages only when a non-kinematic Rigidbody is involved.
                    if ((!ra && !rb) || (ra && ra == rb)) continue;
                    if (Vector3.Distance(a.transform.position, b.transform.position) <= a.Radius + b.Radius)
                        now[(a, b)] = a.isTrigger || b.isTrigger;
                }
            Dictionary<(Collider, Collider), bool> before = touching;
            touching = now;
            // Trigger messages go first, then collision messages, as in Unity.
            foreach (bool trigger in new[] { true, false })
            {
                foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
                    if (pair.Value == trigger)
                        Dispatch(pair.Key.Item1, pair.Key.Item2, trigger, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
                foreach (KeyValuePair<(Collider, Collider), bool> pair in before)
                    if (pair.Value == trigger && !now.ContainsKey(pair.Key)) Dispatch(pair.Key.Item1, pair.Key.Item2, trigger, "Exit");
            }
        }

        static void Dispatch(Collider a, Collider b, bool trigger, string phase)
        {
            Send(a, b, trigger, phase);
            Send(b, a, trigger, phase);
        }

        static void Send(Collider self, Collider other, bool trigger, string phase)
        {
            if (!self.gameObject || !other.gameObject) return;
            Rigidbody body = self.attachedRigidbody, otherBody = other.attachedRigidbody;
            List<GameObject> receivers = new List<GameObject> { self.gameObject };
            if (body && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
            object argument = trigger
                ? other
                : (object)new Collision { gameObject = otherBody ? otherBody.gameObject : other.gameObject };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            foreach (GameObject go in receivers)
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                        World.Send(mb, message, argument, true);
        }
    }
}
