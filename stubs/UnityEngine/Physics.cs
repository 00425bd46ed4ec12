// Plain stand-in for Unity's physics (UnityEngine): colliders as circles in the ground plane, OverlapSphere, trigger enter.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		internal virtual float Radius => 0;
		internal bool Live => enabled && !m_Destroyed && m_GameObject.activeInHierarchy;
		internal Vector3 WorldCenter => transform.TransformPoint(center);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Radius => radius;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		/// <summary>
		/// This stub treats a box as a circle with a radius of half its larger ground-plane side,
		/// unlike Unity, which tests the box's real shape and rotation.
		/// </summary>
		internal override float Radius => Mathf.Max(size.x, size.z) / 2;
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2;
		internal override float Radius => radius;
	}

	public class Rigidbody : Component { }

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		// Distance in the ground plane (x, z) between a point and a collider's edge.
		static float Gap(Vector3 p, Collider c)
		{
			Vector3 w = c.WorldCenter;
			return new Vector2(p.x - w.x, p.z - w.z).magnitude - c.Radius;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			var hits = new List<Collider>();
			foreach (var c in PlayerLoop.s_Scene)
				if (c is Collider col && col.Live && (layerMask & 1 << col.m_GameObject.layer) != 0 && Gap(position, col) <= radius) hits.Add(col);
			return hits.ToArray();
		}

		// OnTriggerEnter to both objects when a pair (one a trigger, one with a Rigidbody) starts to overlap.
		internal static void CheckTriggers(Component[] all)
		{
			var live = new List<Collider>();
			var body = new List<bool>();
			foreach (var c in all) if (c is Collider col && col.Live) { live.Add(col); body.Add(col.GetComponentInParent<Rigidbody>() != null); }
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (a.m_GameObject == b.m_GameObject || !a.isTrigger && !b.isTrigger) continue;
					if (!body[i] && !body[j]) continue;
					if (Gap(a.WorldCenter, b) > a.Radius) continue;
					now.Add((a, b));
					if (s_Touching.Contains((a, b))) continue;
					if (a.Live && b.Live) a.m_GameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					if (a.Live && b.Live) b.m_GameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
			// When a pair stops overlapping it is only dropped from the set, because this stub
			// sends no OnTriggerStay or OnTriggerExit, which Unity sends.
			s_Touching.Clear();
			s_Touching.UnionWith(now);
		}
	}
}
