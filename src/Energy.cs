/*
 * Energy rod whose destruction lets SpaceStation remove nearby modules over the limit.
 */
using UnityEngine;

public class Energy : ShipComponent {
	public int Capacity = 200;

	protected override void OnDestroy()
	{
		SpaceStation.instance.OnEnergyDestroyed(transform.position);
		base.OnDestroy();
	}
}
