/*
 * Spawns weapon-effect copies from the pool at a socket's position and rotation, parented to the
 * pool's object. Each Fire call picks the template and sets the layer its hits are checked on.
 */
using UnityEngine;

/// <summary>
/// Spawns the weapon effects of turrets and enemy ships from the pool.
/// </summary>
public class TurretFXController : MonoBehaviour
{
	public static TurretFXController instance;
	public Transform ProjectilePrefab;
	public Transform BeamPrefab;
	public Transform LightningPrefab;

	public static bool IsBeam(eFXType type)
	{
		return type == eFXType.Beam;
	}

	public F3DBeam FireBeam(eFXType type, Transform socket, int layer)
	{
		return (F3DBeam)Fire(BeamPrefab, socket, layer);
	}

	public WeaponFire FireLightning(Transform socket, int layer)
	{
		return Fire(LightningPrefab, socket, layer);
	}

	public F3DProjectile FireProjectile(eFXType type, Transform socket, int layer)
	{
		return (F3DProjectile)Fire(ProjectilePrefab, socket, layer);
	}

	void Awake()
	{
		instance = this;
	}

	private WeaponFire Fire(Transform prefab, Transform socket, int layer)
	{
		WeaponFire weapon = F3DPool.instance.Spawn(prefab, socket.position, socket.rotation, F3DPool.instance.transform).GetComponent<WeaponFire>();
		// Set after spawning, so a reused pooled copy takes this shot's layer.
		weapon.Layer = layer;
		return weapon;
	}
}
