// Stand-in for the Forge3D effects package's beam (F3DBeam), written from the game's calls.
using UnityEngine;

public class F3DBeam : WeaponFire
{
	public float Length = 50;

	void Update()
	{
		// Each frame the nearest collider on the beam's layer along its forward is hit.
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.forward, out hit, Length, 1 << Layer))
			OnDamage(hit.collider);
	}
}
