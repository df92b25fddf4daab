// Stand-in for Unity's physics: rigidbodies with no gravity and no contacts, world-aligned box
// colliders, and trigger enter and exit messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		Vector3 _force, _torque;

		public Vector3 position => transform.position;

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void AddTorque(Vector3 torque)
		{
			_torque += torque;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			_force += force;
			_torque += Vector3.Cross(position - transform.position, force);
		}

		/// <summary>Integrates this step's forces and torques (inertia 1), damped, with spin capped at 7 rad/s.</summary>
		internal void Step()
		{
			float dt = Time.fixedDeltaTime;
			if (!isKinematic)
			{
				velocity = (velocity + _force / mass * dt) * Mathf.Clamp01(1 - drag * dt);
				angularVelocity = (angularVelocity + _torque * dt) * Mathf.Clamp01(1 - angularDrag * dt);
				if (angularVelocity.magnitude > 7)
				{
					angularVelocity = angularVelocity.normalized * 7;
				}
				if (velocity.sqrMagnitude > 0)
				{
					transform.position += velocity * dt;
				}
				if (angularVelocity.sqrMagnitude > 0)
				{
					transform.rotation = (Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation).Normalized();
				}
			}
			_force = _torque = Vector3.zero;
		}
	}

	public abstract class Collider : Behaviour
	{
		public bool isTrigger;
		List<Collider> _inside = new List<Collider>();

		internal abstract Vector3 Center { get; }
		internal abstract Vector3 Extents { get; }

		public Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 c = Center, e = Extents;
			return new Vector3(Math.Clamp(position.x, c.x - e.x, c.x + e.x), Math.Clamp(position.y, c.y - e.y, c.y + e.y), Math.Clamp(position.z, c.z - e.z, c.z + e.z));
		}

		/// <summary>Sends OnTriggerEnter and OnTriggerExit to each active trigger's scripts as other colliders start and stop overlapping it.</summary>
		internal static void UpdateTriggers()
		{
			Collider[] colliders = Engine.Active<Collider>().Where(c => c.enabled).ToArray();
			foreach (Collider trigger in colliders.Where(c => c.isTrigger))
			{
				// Any collider counts, with or without a Rigidbody, and only the trigger's object
				// is told; Unity needs a Rigidbody on one of the pair and messages both.
				List<Collider> inside = colliders.Where(c => c.gameObject != trigger.gameObject && trigger.Overlaps(c)).ToList();
				foreach (Collider other in inside.Except(trigger._inside))
				{
					Engine.SendMessage(trigger.gameObject, "OnTriggerEnter", other);
				}
				foreach (Collider other in trigger._inside.Except(inside))
				{
					Engine.SendMessage(trigger.gameObject, "OnTriggerExit", other);
				}
				trigger._inside = inside;
			}
		}

		bool Overlaps(Collider other)
		{
			Vector3 d = Center - other.Center, e = Extents + other.Extents;
			return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
		}
	}

	/// <summary>A box aligned with the world axes around the object's position.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// The box ignores the object's rotation and scale, unlike Unity's, which turns and scales
		/// with it.
		/// </summary>
		internal override Vector3 Center => transform.position + center;
		internal override Vector3 Extents => size / 2;
	}
}
