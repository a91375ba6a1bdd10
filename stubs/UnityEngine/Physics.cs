// Plain stand-in for Unity's physics: a floor at y = 0, axis-aligned box colliders, box triggers, rays against
// boxes and rigidbody integration. Joints are not simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeAll = 126 }

	public enum ForceMode { Force, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// There is no mass in this stub, so Force adds force times the fixed step to velocity as
		/// if on a body of mass 1, where Unity divides by the body's mass.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.Force ? force * Physics.FixedStep : force; }
		/// <summary>
		/// Moves the transform at once, unlike Unity, which moves the body during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }

		internal void Step(float dt)
		{
			if (isKinematic)
				return;
			velocity += Physics.gravity * dt;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			Vector3 p = transform.position + velocity * dt;
			if (p.y < 0)
			{
				p.y = 0;
				velocity = Vector3.zero;
			}
			transform.position = p;
		}
	}

	public class HingeJoint : Component
	{
		public Rigidbody connectedBody;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);

		public Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (t.rigidbody)
						return t.rigidbody;
				return null;
			}
		}

		internal bool Overlaps(Collider o)
		{
			Vector3 d = transform.position - o.transform.position, s = (size + o.size) * 0.5f;
			return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 moveDirection;
	}

	public class CharacterController : Collider
	{
		public bool isGrounded;

		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded)
				p.y = 0;
			transform.position = p;
			// The controller is never blocked here: it passes through colliders and only reports
			// each solid one it overlaps, unlike Unity's CharacterController, which slides along
			// them.
			foreach (Collider c in Engine.All<Collider>())
				if (c != this && !c.isTrigger && Overlaps(c))
					gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c, moveDirection = motion.normalized });
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Transform transform { get { Rigidbody r = collider.attachedRigidbody; return r ? r.transform : collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal const float FixedStep = 0.02f;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>Every non-trigger collider whose box the ray enters within the distance; a box holding the origin is not hit.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			direction.Normalize();
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			foreach (Collider c in Engine.All<Collider>())
			{
				// Triggers are skipped outright, unlike Unity, which by default lets raycasts hit
				// triggers.
				if (c.isTrigger)
					continue;
				Vector3 p = c.transform.position;
				float[] lo = { p.x - c.size.x / 2, p.y - c.size.y / 2, p.z - c.size.z / 2 }, hi = { p.x + c.size.x / 2, p.y + c.size.y / 2, p.z + c.size.z / 2 };
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					if (d[i] == 0)
					{
						if (o[i] < lo[i] || o[i] > hi[i])
							exit = -1;
						continue;
					}
					float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
					enter = Math.Max(enter, Math.Min(a, b));
					exit = Math.Min(exit, Math.Max(a, b));
				}
				if (enter >= 0 && enter <= exit && enter <= distance)
					hits.Add(new RaycastHit { collider = c, distance = enter });
			}
			return hits.ToArray();
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody r in Engine.All<Rigidbody>())
				r.Step(dt);
			List<Collider> colliders = new List<Collider>(Engine.All<Collider>());
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && a.Overlaps(b))
					{
						now.Add((a, b));
						// Only the enter message is sent: no OnTriggerStay or OnTriggerExit, and
						// neither collider needs a rigidbody, unlike Unity.
						if (!touching.Contains((a, b)))
						{
							a.gameObject.SendMessage("OnTriggerEnter", b);
							b.gameObject.SendMessage("OnTriggerEnter", a);
						}
					}
				}
			touching = now;
		}
	}
}
