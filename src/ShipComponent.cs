/*
 * Base class for station modules. It tracks hitpoints, takes damage, repairs over time by paying
 * energy and blows up. ReceiveDamage lowers hitpoints, spawns flames once the module falls below
 * half health and starts SelfDestruct below zero. SelfDestruct waits a random delay, spawns
 * effects, messages parent objects and destroys the object. Repair restores the missing hitpoints
 * in 100 paid steps. Awake creates a hidden health bar, which Update shows and moves while
 * ShowHealth or a repair is active.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ShipComponent : MonoBehaviour {
	[Range(0.1f, 2f)]
	public float RepairCostPerHP = 1f;
	public float RepairTime = 4f;
	public int MaxHitpoints;
	public Transform DestructionExplosion;
	public Transform DestructionPulseWave;
	public AudioClip DestructionAudioClip;
	public Transform Flames;
	public GameObject ShipComponentGUIPrefab;
	public int BuildCost = 400;
	private ParticleSystem _Flames;
	private HealthBar _HealthBar;
	private float _BoostFactor;
	private float _RepairHitpointsRemaining;
	
	public float Hitpoints { get; private set; }
	public bool ShowHealth { get; set; }
	public bool Destroyed { get; private set; }
	public bool Repairing { get; private set; }
	
	public float BoostFactor
	{
		get
		{
			return _BoostFactor;
		}
		set
		{
			// Values below 1 are stored as 1. The time is stamped whenever the given value differs
			// from the stored one.
			if (value != _BoostFactor)
			{
				_BoostFactor = Mathf.Max(1, value);
				BoostFactorChangedTime = Time.time;
			}
		}
	}
	
	protected float BoostFactorChangedTime { get; private set; }
	
	///<summary>
	/// Calculates the cost of repairing completely the registered unit
	/// Energy/RepairCostPerHP => HP
	///</summary>
	public float RepairCost
	{
		get
		{
			// Example: 2 energy per HP at 100 of 150 HP gives 2 * 50 = 100.
			return RepairCostPerHP * (MaxHitpoints - Hitpoints);
		}
	}

	public IEnumerator SelfDestruct(bool bNotifyGrid = true)
	{
		// These flags are set before the wait, so ReceiveDamage and Repair stop at once.
		Destroyed = true;
		Hitpoints = 0;
		yield return new WaitForSeconds(Random.Range(0f, 1.5f));
		
		if(DestructionExplosion)
			F3DPool.instance.Spawn(DestructionExplosion, transform.position,
			                       transform.rotation, F3DPool.instance.transform);
		if(DestructionPulseWave)
			F3DPool.instance.Spawn(DestructionPulseWave, transform.position,
			                       transform.rotation, F3DPool.instance.transform);
		if(DestructionAudioClip)
			AudioHandler.instance.Explosion(DestructionAudioClip, transform.position);
		// SendMessageUpwards reaches this object and its parents, such as the grid cell the module
		// was built under.
		if(bNotifyGrid)
			SendMessageUpwards("OnDestroyed");
		Destroy(gameObject);
	}
	
	public IEnumerator Repair()
	{
		// A repair already in progress makes later calls end at once.
		if(_RepairHitpointsRemaining > 0)
			yield break;
		
		Repairing = true;
		// The amount is fixed at the start, so damage taken during the repair is not added.
		float repHP = MaxHitpoints - Hitpoints;
		_RepairHitpointsRemaining = repHP;
		// Example: RepairTime 4 and 40 missing HP give 100 ticks of 0.04 seconds, each costing
		// RepairCostPerHP*0.4 energy and restoring 0.4 HP.
		for (int i = 0; i < 100; i++)
		{
			yield return new WaitForSeconds(RepairTime/100f);
			if(Destroyed)
			{
				_RepairHitpointsRemaining = 0;
				Repairing = false;
				yield break;
			}
			else if(EnergyBank.instance.Energy > RepairCostPerHP*repHP/100f)
			{
				EnergyBank.instance.UseEnergy(RepairCostPerHP*repHP/100f);
				Hitpoints += repHP/100;
				_RepairHitpointsRemaining -= repHP/100;
			}
		}
		
		_RepairHitpointsRemaining = 0;
		Repairing = false;
		yield return null;
	}
	
	protected virtual void SpawnDestructionFX()
	{
		
	}
	
	protected virtual void SpawnFlames()
	{
		
	}
	
	protected virtual void Awake()
	{
		Hitpoints = MaxHitpoints;
		
		//Add GUI
		if(ShipComponentGUIPrefab)
		{
			// The bar is placed 2.5 units along world forward and parented to the pool object
			// rather than to this component.
			GameObject healthBarGUI = (GameObject) Instantiate(ShipComponentGUIPrefab,
			                                                   transform.position + 2.5f * Vector3.forward,
			                                                   Quaternion.Euler(-90, 0, 0));
			healthBarGUI.transform.SetParent(F3DPool.instance.transform, true);
			_HealthBar = healthBarGUI.GetComponentInChildren<HealthBar>();
			healthBarGUI.SetActive(false);
		}
	}

	protected virtual void Update()
	{
		if(_Flames)
		{
			// Emission falls from 40 at 0 HP to 0 at half HP and above. For example, 25 of 100 HP
			// gives t = 0.5 and a rate of 20.
			_Flames.emissionRate = Mathf.Lerp(40f, 0, Hitpoints * 2/ MaxHitpoints);
		}
		//GUI
		if(_HealthBar)
		{
			UpdateHealthBar();
		}
	}

	protected virtual void OnDestroy()
	{
		if(_Flames && F3DPool.instance)
		{
			// The flames are moved under the pool before they are despawned, so they are not
			// destroyed along with this object.
			_Flames.transform.parent = F3DPool.instance.transform;
			F3DPool.instance.Despawn(_Flames.transform);
		}
		if(_HealthBar)
		{
			Destroy(_HealthBar.transform.parent.gameObject);
		}
	}

	private void UpdateHealthBar()
	{
		if(ShowHealth || Repairing)
		{
			_HealthBar.Health = Hitpoints / MaxHitpoints;
			// Repair shows the target health, which is current hitpoints plus the hitpoints still
			// queued for repair.
			_HealthBar.Repair = (Hitpoints + _RepairHitpointsRemaining)/ MaxHitpoints;
			_HealthBar.transform.position = transform.position + 2.5f * Vector3.forward;
		}
		
		_HealthBar.transform.parent.gameObject.SetActive(ShowHealth || Repairing);
	}
	
	private void ReceiveDamage(float damage)
	{
		if(Destroyed)
		{return;}
		
		Hitpoints -= damage;
		// Reaching exactly 0 does not destroy the module. Flames spawn only the first time HP
		// falls below half.
		if(Hitpoints < 0f)
		{
			StartCoroutine(SelfDestruct());
		}
		else if( _Flames == null && Hitpoints < MaxHitpoints / 2)
		{
			_Flames = F3DPool.instance.Spawn(Flames, transform.position,
				Quaternion.Euler(-90, 0, 0), transform).GetComponent<ParticleSystem>();
		}
	}
}
