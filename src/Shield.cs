/*
 * A shield whose force field scale and collider radius grow with BoostFactor, both taken from the
 * base sizes captured in Awake.
 */
using UnityEngine;

public class Shield : ShipComponent {
	public Transform ForceField;
	public SphereCollider DamageCollider;
	private float _BaseRadius;
	private Vector3 _BaseForceFieldScale;

	public float Radius
	{
		get
		{
			return BoostFactor * _BaseRadius;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		// The base sizes are captured once so the scaling does not compound each frame.
		_BaseRadius = DamageCollider.radius;
		_BaseForceFieldScale = ForceField.localScale;
	}
	
	protected override void Update()
	{
		base.Update();
		ForceField.localScale= BoostFactor * _BaseForceFieldScale;
		DamageCollider.radius = Radius;
	}
}
