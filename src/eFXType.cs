/// <summary>
/// Weapon kind of a turret or ship, choosing its firing effect.
/// </summary>
public enum eFXType
{
	Projectile,
	Beam,
	LightningGun,
}
