// Stand-in for UnityEngine.Rigidbody, RigidbodyConstraints and ForceMode, with the plain physics the
// game relies on: each frame an active, non-kinematic body falls under Physics.gravity (when it
// uses gravity) and moves by its velocity, its frozen position axes held; it lands on the top of a
// non-trigger collider below it, however fast it falls, and is pushed out of any other it runs into
// the shortest way, so a moving one sweeps it aside. Shapes meet by their world bounds, as the
// stand-in's raycasts do (a body by its own colliders', or its position when it has none); bodies
// do not meet one another, one with every position axis frozen stands as a collider does, and
// nothing turns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        /// <summary>How far shapes may sink into each other before they are pushed apart.</summary>
        const float Skin = 1e-5f;

        static readonly List<Rigidbody> bodies = new List<Rigidbody>();

        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public Vector3 velocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force : force * Time.fixedDeltaTime / (mode == ForceMode.Force ? mass : 1f);
        }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            bodies.Add(this);
        }

        bool Moving { get { return !destroyed && !isKinematic && (constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition && gameObject.activeInHierarchy; } }

        /// <summary>One frame of physics for every moving body, against the colliders that are not on one.</summary>
        internal static void Tick()
        {
            bodies.RemoveAll(b => b.destroyed);
            List<Rigidbody> moving = bodies.Where(b => b.Moving).ToList();
            if (moving.Count == 0) return;
            Bounds[] obstacles = Object.FindObjectsOfType<Collider>()
                .Where(c => !c.isTrigger && !(c.GetComponentInParent<Rigidbody>() is Rigidbody r && r.Moving))
                .Select(c => c.bounds).ToArray();
            foreach (Rigidbody body in moving) body.Move(obstacles);
        }

        void Move(Bounds[] obstacles)
        {
            var free = new Vector3(Free(RigidbodyConstraints.FreezePositionX), Free(RigidbodyConstraints.FreezePositionY), Free(RigidbodyConstraints.FreezePositionZ));
            if (useGravity) velocity += Physics.gravity * Time.deltaTime;
            velocity = Vector3.Scale(velocity, free);
            Vector3 step = velocity * Time.deltaTime;
            Collider[] shapes = GetComponentsInChildren<Collider>().Where(c => !c.isTrigger).ToArray();
            var box = new Bounds(transform.position, Vector3.zero);
            if (shapes.Length > 0) box = shapes[0].bounds;
            foreach (Collider c in shapes) box.Encapsulate(c.bounds);
            float bottom = box.min.y;
            box.center += step;
            foreach (Bounds o in obstacles)
            {
                // Falling onto the top of one below, however fast.
                if (o.max.y > bottom + Skin || o.max.y <= box.min.y || !Across(o, box, 0) || !Across(o, box, 2)) continue;
                step.y += o.max.y - box.min.y;
                box.center += new Vector3(0f, o.max.y - box.min.y, 0f);
                velocity = new Vector3(velocity.x, 0f, velocity.z);
            }
            foreach (Bounds o in obstacles)
            {
                int axis = -1;
                float way = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float up = o.max[i] - box.min[i], down = o.min[i] - box.max[i];
                    if (up <= Skin || down >= -Skin) { axis = -1; break; }
                    float shortest = up < -down ? up : down;
                    if (free[i] != 0f && Mathf.Abs(shortest) < Mathf.Abs(way)) { way = shortest; axis = i; }
                }
                if (axis < 0) continue;
                Vector3 push = Vector3.zero;
                push[axis] = way;
                step += push;
                box.center += push;
                if (velocity[axis] * way < 0f) { Vector3 v = velocity; v[axis] = 0f; velocity = v; }
            }
            transform.position += step;
        }

        static bool Across(Bounds o, Bounds box, int axis) { return o.max[axis] - box.min[axis] > Skin && box.max[axis] - o.min[axis] > Skin; }

        float Free(RigidbodyConstraints axis) { return (constraints & axis) != 0 ? 0f : 1f; }

        internal static void Reset() { bodies.Clear(); }
    }
}
