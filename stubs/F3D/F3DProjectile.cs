// Stand-in for the Forge3D effects package's projectile (F3DProjectile), written from the game's calls.
using UnityEngine;

public class F3DProjectile : WeaponFire
{
	public float Speed = 60;
	public float LifeTime = 2;
	private float _SpawnTime;

	protected override void OnSpawned()
	{
		base.OnSpawned();
		_SpawnTime = Time.time;
	}

	void Update()
	{
		// Casts the step it is about to fly, so it cannot pass through a collider.
		float step = Speed * Time.deltaTime;
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.forward, out hit, step, 1 << Layer))
		{
			OnDamage(hit.collider);
			F3DPool.instance.Despawn(transform);
		}
		else if (Time.time - _SpawnTime > LifeTime)
			F3DPool.instance.Despawn(transform);
		else
			transform.position += step * transform.forward;
	}
}
