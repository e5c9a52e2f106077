// Part of the stand-in for Unity: physics (colliders as boxes, ray/sphere/box casts, triggers, rigidbodies, character controller, nav agent).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags] public enum RigidbodyConstraints { FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

	public struct Ray
	{
		internal Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		internal Collider c;
		internal float d;
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider collider => c;
		public Transform transform => c == null ? null : c.transform;
		/// <summary>
		/// This is always -1 here, while Unity gives -1 only for hits on colliders other than a
		/// MeshCollider and the hit triangle's index otherwise.
		/// </summary>
		public int triangleIndex => -1;
	}

	public static class Physics
	{
		/// <summary>
		/// Gravity is fixed and read-only here, while Unity lets it be set and uses this value only
		/// as its default.
		/// </summary>
		public static Vector3 gravity => new Vector3(0, -9.81f, 0);

		const float Inf = float.PositiveInfinity;
		const QueryTriggerInteraction Global = QueryTriggerInteraction.UseGlobal;
		/// <summary>
		/// Rays here test every layer, while Unity's default mask leaves out the Ignore Raycast
		/// layer.
		/// </summary>
		static RaycastHit[] Line(Vector3 o, Vector3 d, float max) => Cast(o, d, max, Vector3.zero, true, true);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, Inf);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = Line(origin, direction, maxDistance).FirstOrDefault();
			return hitInfo.c != null;
		}
		public static bool Raycast(Ray ray, float maxDistance) => Line(ray.origin, ray.direction, maxDistance).Length > 0;
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf) => Line(origin, direction, maxDistance);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => Line(ray.origin, ray.direction, maxDistance);
		// Unlike SphereCastAll, SphereCast does not report colliders the sphere starts in (as in Unity).
		public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask = ~0, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Cast(ray.origin, ray.direction, maxDistance, Vector3.one * radius, queryTriggerInteraction != QueryTriggerInteraction.Ignore, true, layerMask).Length > 0;
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) => SphereCastAll(new Ray(origin, direction), radius, maxDistance, ~0, Global);
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
			=> Cast(ray.origin, ray.direction, maxDistance, Vector3.one * radius, queryTriggerInteraction != QueryTriggerInteraction.Ignore, false, layerMask);
		public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction) => Cast(center, direction, Inf, halfExtents, true, false);

		static IEnumerable<Collider> Live() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy);

		// The shape swept along the ray is a box of half size ext (a sphere counts as its box), tested against each
		// collider's bounds. A ray ignores colliders it starts in; a sweep reports them at distance 0, as Unity does.
		static RaycastHit[] Cast(Vector3 o, Vector3 dir, float max, Vector3 ext, bool triggers, bool ray, int layerMask = ~0)
		{
			dir = dir.normalized;
			var hits = new List<RaycastHit>();
			foreach (var c in Live())
			{
				if (!triggers && c.isTrigger || (layerMask & 1 << c.gameObject.layer) == 0) continue;
				c.Box(out Vector3 min, out Vector3 max3);
				min -= ext; max3 += ext;
				float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float oi = At(o, i), di = At(dir, i), lo = At(min, i), hi = At(max3, i);
					if (Mathf.Abs(di) < 1e-8f) { miss = oi < lo || oi > hi; continue; }
					float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > tin) { tin = t1; axis = i; }
					tout = Mathf.Min(tout, t2);
					miss = tin > tout + 1e-4f || tout < 0;
				}
				if (miss || tin > max) continue;
				var h = new RaycastHit { c = c };
				if (tin < 0)
				{
					if (ray) continue;
					h.normal = -dir;
				}
				else
				{
					float s = At(dir, axis) > 0 ? -1 : 1;
					var n = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0);
					h.d = tin;
					h.normal = n;
					h.point = o + dir * tin - n * At(ext, axis);
				}
				hits.Add(h);
			}
			// Hits come back sorted nearest first, while Unity's RaycastAll and the other All
			// casts return them in no set order.
			return hits.OrderBy(h => h.d).ToArray();
		}

		static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		static readonly List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

		// Non-kinematic bodies fall by gravity and move by their velocity (no collision response); then trigger pairs
		// whose bounds start or stop overlapping; colliders of one object or one rigidbody do not meet.
		internal static void Step()
		{
			foreach (var rb in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
			{
				if (rb.useGravity) rb.velocity += gravity * Time.fixedDeltaTime;
				rb.position += rb.velocity * Time.fixedDeltaTime;
			}
			var all = Live().ToArray();
			var box = all.Select(c => { c.Box(out Vector3 a, out Vector3 b); return (a, b); }).ToArray();
			var body = all.Select(c => c.GetComponentInParent<Rigidbody>()).ToArray();
			var now = new List<(Collider, Collider)>();
			// A pair needs only one trigger, with or without a rigidbody, while Unity sends
			// trigger messages only when one of the two carries a Rigidbody or is a
			// CharacterController.
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && (body[i] == null || body[i] != body[j]) && Overlap(box[i], box[j]))
						now.Add((all[i], all[j]));
			bool In(List<(Collider, Collider)> l, (Collider a, Collider b) p) => l.Contains(p) || l.Contains((p.b, p.a));
			foreach (var p in touching.ToArray())
				if (!In(now, p))
				{
					touching.Remove(p);
					if (all.Contains(p.Item1) && all.Contains(p.Item2)) Send(p, "OnTriggerExit");
				}
			// No OnTriggerStay is sent here, unlike Unity, which sends it each physics step while
			// a pair overlaps.
			foreach (var p in now)
				if (!In(touching, p)) { touching.Add(p); Send(p, "OnTriggerEnter"); }
		}

		static bool Overlap((Vector3 a, Vector3 b) p, (Vector3 a, Vector3 b) q)
			=> p.a.x <= q.b.x && q.a.x <= p.b.x && p.a.y <= q.b.y && q.a.y <= p.b.y && p.a.z <= q.b.z && q.a.z <= p.b.z;

		static void Send((Collider, Collider) p, string msg)
		{
			Deliver(p.Item1, p.Item2, msg);
			Deliver(p.Item2, p.Item1, msg);
		}

		// The message goes to the collider's object and, as in Unity, to its rigidbody's object when that is another one;
		// not once an earlier message of the step has switched either object off.
		static void Deliver(Collider self, Collider other, string msg)
		{
			var targets = new List<GameObject> { self.gameObject };
			var rb = self.GetComponentInParent<Rigidbody>();
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (var g in targets)
				foreach (var m in g.GetComponents<MonoBehaviour>())
					if (self && other && self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy) Engine.Call(m, msg, other);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Bounds bounds { get { Box(out Vector3 a, out Vector3 b); return new Bounds((a + b) / 2, b - a); } }

		internal virtual void Box(out Vector3 min, out Vector3 max) => Corners(Vector3.zero, Vector3.one, out min, out max);

		// World box around a local box (center, size) turned by the transform.
		internal void Corners(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
		{
			min = Vector3.one * float.PositiveInfinity; max = -min;
			for (int i = 0; i < 8; i++)
			{
				var p = transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
				min = Vector3.Min(min, p); max = Vector3.Max(max, p);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override void Box(out Vector3 min, out Vector3 max) => Corners(center, size, out min, out max);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override void Box(out Vector3 min, out Vector3 max)
		{
			var s = transform.lossyScale;
			var r = Vector3.one * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			var c = transform.TransformPoint(center);
			min = c - r; max = c + r;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
		internal override void Box(out Vector3 min, out Vector3 max) => Corners(center, new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius), out min, out max);
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		internal override void Box(out Vector3 min, out Vector3 max)
		{
			var m = sharedMesh ?? GetComponent<MeshFilter>()?.mesh;
			if (m == null || m.vertices.Length == 0) { base.Box(out min, out max); return; }
			Vector3 a = m.vertices.Aggregate(Vector3.Min), b = m.vertices.Aggregate(Vector3.Max);
			Corners((a + b) / 2, b - a, out min, out max);
		}
	}

	// A capsule (height 2, radius 0.5, Unity's defaults) that Move slides over the ground: a downward move stops
	// on the first solid surface under its foot.
	public class CharacterController : Collider
	{
		/// <summary>
		/// These values are fixed here, while Unity's CharacterController exposes height, radius
		/// and stepOffset as settable properties with these defaults.
		/// </summary>
		const float height = 2, radius = 0.5f, step = 0.3f;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }

		internal override void Box(out Vector3 min, out Vector3 max) => Corners(Vector3.zero, new Vector3(2 * radius, height, 2 * radius), out min, out max);

		/// <summary>
		/// Walls and ceilings never stop the move and nothing is returned, while Unity's Move
		/// collides in every direction and returns CollisionFlags.
		/// </summary>
		public void Move(Vector3 motion)
		{
			if (!enabled) return;
			var from = transform.position;
			var to = from + motion;
			float foot = -height / 2 * transform.lossyScale.y;
			isGrounded = false;
			if (motion.y <= 0)
			{
				var ground = Physics.RaycastAll(new Vector3(to.x, from.y + foot + step, to.z), Vector3.down, step - motion.y + 0.01f)
					.Where(h => !h.collider.isTrigger && h.collider != this).ToArray();
				if (ground.Length > 0) { to.y = ground[0].point.y - foot; isGrounded = true; }
			}
			transform.position = to;
			velocity = Time.deltaTime > 0 ? (to - from) / Time.deltaTime : Vector3.zero;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1;
		public float angularDrag { get; set; } = 0.05f;
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get => transform.position; set => transform.position = value; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1;
			float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1;
			velocity += force * dt / m;
		}
		/// <summary>
		/// The position is ignored, so no spin results, while Unity also adds the torque of a force
		/// applied away from the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => AddForce(force, mode);
	}

	// Walks in a straight line to its destination at its speed, stopping stoppingDistance short of it; the solid
	// ground stands for the baked mesh, so it stops where the next step has none under it (the mesh's edge).
	public class NavMeshAgent : Behaviour
	{
		bool moving, stopped;
		Vector3 dest;
		Collider ground;
		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public Vector3 destination => moving ? dest : transform.position;

		public bool SetDestination(Vector3 target)
		{
			if (!enabled || !gameObject.activeInHierarchy) return false;
			dest = target;
			moving = true;
			return true;
		}
		public void Stop() => stopped = true;

		void OnDisable() { stopped = moving = false; }

		void Update()
		{
			if (!moving || stopped) return;
			var to = dest - transform.position;
			float left = to.magnitude - stoppingDistance;
			if (left <= 0) return;
			// The agent walks at full speed from its first frame, while Unity's agent speeds up at
			// its acceleration.
			var next = transform.position + to.normalized * Mathf.Min(left, speed * Time.deltaTime);
			// The ground of the last step serves while the step stays over it.
			Bounds b = ground != null ? ground.bounds : default(Bounds);
			if (ground == null || next.x < b.min.x || next.x > b.max.x || next.z < b.min.z || next.z > b.max.z)
				ground = Physics.RaycastAll(next + Vector3.up, Vector3.down, 2).Select(h => h.collider).FirstOrDefault(c => !c.isTrigger && c.gameObject != gameObject);
			if (ground == null) { moving = false; return; }
			transform.position = next;
			var flat = new Vector3(to.x, 0, to.z);
			// Facing snaps to the walk direction at once, while Unity turns the agent at its
			// angularSpeed.
			if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
