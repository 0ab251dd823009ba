using System;
using UnityEngine;

public class DamageEventArgs : EventArgs
{
	public Collider collider;

	public DamageEventArgs(Collider collider)
	{
		this.collider = collider;
	}
}

/// <summary>
/// A fired weapon effect that reports what it hits through Damage.
/// </summary>
public class WeaponFire : MonoBehaviour
{
	public event EventHandler<DamageEventArgs> Damage;
	/// <summary>
	/// The layer whose colliders this weapon hits.
	/// </summary>
	public int Layer;

	/// <summary>
	/// Sent by the pool on each spawn: a reused weapon drops the handlers of its last owner.
	/// </summary>
	protected virtual void OnSpawned()
	{
		Damage = null;
	}

	protected void OnDamage(Collider collider)
	{
		if (Damage != null)
			Damage(this, new DamageEventArgs(collider));
	}
}
