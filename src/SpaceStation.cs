/*
 * Controls the station and is reached through a static instance. It finds its modules by searching
 * child objects on each access, so the counts follow what is currently attached. Each frame it
 * turns the fire-power, shield and rotation controls into a PowerConsumption for EnergyBank and
 * disables controls that stored energy cannot cover. It also pushes boost factors to turrets and
 * shields, rotates the station and fires the EMP on Space. It enforces the module limit per energy
 * rod, both when building and by destroying modules when a rod is lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SpaceStation : MonoBehaviour {
	public int ModulesPerEnergyAllowed = 3;
	[Range(0, 20f)]
	public float ComponentMaintenanceCost;
	public float TurretBoostFactor = 3;
	public float ShieldBoostFactor = 2.5f;
	[Range(0, 0.5f)]
	public float TurretBoostCostMultiplier = 0.15f;
	[Range(0, 0.5f)]
	public float ShieldBoostCostMultiplier = 0.1f;
	[Range(0, 0.5f)]
	public float RotationCostSizeMultiplier = 0.05f;
	[Range(0.001f, 0.01f)]
	public float MaxRotAngularSpeed = 10f;
	public Slider FirePowerSlider;
	public Slider ShieldSlider;
	public Slider RotationStick;
	public Transform EMP;
	public GameObject EnergyText;
	public static SpaceStation instance;
	public List<GridBehaviour> AllGridParts = new List<GridBehaviour>();

	private EnergyBank _EnergyBank;
	private float _EMPTriggerTime;

	public Core Core
	{
		get
		{
			return GetComponentInChildren<Core>();
		}
	}
	
	public Turret[] Turrets
	{
		get
		{
			return GetComponentsInChildren<Turret>();
		}
	}
	
	public Shield[] Shields
	{
		get
		{
			return GetComponentsInChildren<Shield>();
		}
	}
	
	public Energy[] Energies
	{
		get
		{
			return GetComponentsInChildren<Energy>();
		}
	}
	
	public float ShipSize
	{
		get
		{
			// Size starts at 2, so a bare station still has one. It uses world-space distance from
			// the origin, not from the station.
			float size = 2f;
			foreach (Turret turret in Turrets)
			{
				if(turret.transform.position.magnitude > size)
					size = turret.transform.position.magnitude;
			}
			foreach (Shield shield in Shields)
			{
				if(shield.transform.position.magnitude > size)
					size = shield.transform.position.magnitude;
			}
			foreach (Energy en in Energies)
			{
				if(en.transform.position.magnitude > size)
					size = en.transform.position.magnitude;
			}
			return size;
		}
	}
	public EnemyShip Target { get; set; }
	
	//Trying to build turret and shield components up to amount of energies + 1 * multiplier
	public bool CanBuildTurretOrShield
	{
		get
		{
			// The float conversion avoids integer division. Example: with 2 rods and a limit of 3,
			// 8 modules give 8/3 < 3, so a ninth may be built, but 9 give 3, which blocks further
			// builds.
			return Convert.ToSingle(Turrets.Length + Shields.Length) 
							/ (1 + Energies.Length) < ModulesPerEnergyAllowed;
		}
	}
	
	public void OnEnergyDestroyed(Vector3 position)
	{
		//Destroy the turrets or shields closest to the lost energy rod
		List<ShipComponent> turretAndShields = new List<ShipComponent>();
		turretAndShields.AddRange(Turrets);
		turretAndShields.AddRange(Shields);
		if(turretAndShields.Count == 0)
			return;
		
		// Example: 11 modules, Energies.Length of 1 and a limit of 3 give 11 - 2*3 = 5 to remove.
		int amount = turretAndShields.Count - (1 + Energies.Length) * ModulesPerEnergyAllowed;
		if(amount < 1)
			return;//Still within the allowed amount
		
		for (int i = 0; i < amount; i++) 
		{
			ShipComponent closest = null;
			float minDist = float.MaxValue;
			// Each pass picks the remaining module nearest the rod and drops it from the list, so
			// the passes remove the closest modules one after another.
			foreach (ShipComponent sc in turretAndShields)
			{
				float dist = Helper2D.Distance2D(position, sc.transform.position); 
				if(dist < minDist)
				{
					closest = sc;
					minDist = dist;
				}
			}
			if(closest)
			{
				//Kill turret or shield
				StartCoroutine(closest.SelfDestruct());
				turretAndShields.Remove(closest);
			}
		}
	}

	void Awake()
	{
		instance = this;
		_EnergyBank = GetComponent<EnergyBank>();
		// The stick is symmetric, so its value is a signed turn rate.
		RotationStick.minValue = -MaxRotAngularSpeed;
		RotationStick.maxValue = MaxRotAngularSpeed;
	}
	
	void Update()
	{
		UpdatePower();
		UpdateControls();
		EnergyText.SetActive(!CanBuildTurretOrShield);
		// The stick value is the turn rate in degrees per second around the up axis.
		transform.Rotate(Vector3.up, RotAngularSpeed * Time.deltaTime);
		if(Input.GetKeyDown(KeyCode.Space))
		{
			TriggerEMP();
		}
	}


	private void UpdatePower()
	{
		float power = 0;
		// Example: 2 turrets and 1 shield at maintenance 5, with the fire slider at 10 and a
		// multiplier of 0.15, and the shield and rotation at 0, give 15 + 10*1.3 = 28.
		power += (Turrets.Length + Shields.Length) * ComponentMaintenanceCost;
		power += FirePowerSlider.value * (1 + Turrets.Length * TurretBoostCostMultiplier);
		power += ShieldSlider.value * (1 + Shields.Length * ShieldBoostCostMultiplier);
		power += Mathf.Abs(RotAngularSpeed) * (1 + RotationCostSizeMultiplier * 
		                                       (Turrets.Length + Shields.Length + Energies.Length));
		_EnergyBank.PowerConsumption = power;
	}
	
	private void UpdateControls()
	{
		// A control stays usable only while stored energy exceeds its maximum, or the current
		// rotation speed for the stick. A disabled control is reset to 0, so it adds no
		// consumption.
		FirePowerSlider.enabled = Turrets.Length > 0 && _EnergyBank.Energy > FirePowerSlider.maxValue;
		ShieldSlider.enabled = Shields.Length > 0 && _EnergyBank.Energy > ShieldSlider.maxValue;
		RotationStick.enabled = _EnergyBank.Energy > Mathf.Abs(RotAngularSpeed);
		
		if(!FirePowerSlider.enabled)
			FirePowerSlider.value = 0;
		if(!ShieldSlider.enabled)
			ShieldSlider.value = 0;
		if(!RotationStick.enabled)
			RotationStick.value = 0;
		
		foreach (Turret turret in Turrets)
		{
			// Example: the slider at 5 of 0..10 with TurretBoostFactor 3 gives 1 + 3*0.5 = 2.5.
			turret.BoostFactor = 1f + TurretBoostFactor * TurretSliderRatio;
		}
		
		foreach (Shield shield in Shields)
		{
			shield.BoostFactor = 1f + ShieldBoostFactor * ShieldSliderRatio;
		}
	}
	
	private float TurretSliderRatio
	{
		// This gives 0..1 for a slider running from 0 to its maximum, and the divisor is never
		// below 1.
		get { return Mathf.Abs(FirePowerSlider.value - FirePowerSlider.minValue)
			/ Mathf.Max(1, FirePowerSlider.maxValue);}
	}
	
	private float ShieldSliderRatio
	{
		get { return Mathf.Abs(ShieldSlider.value - ShieldSlider.minValue)
			/ Mathf.Max(1, ShieldSlider.maxValue);}
	}
	
	private float RotAngularSpeed
	{
		get
		{
			return RotationStick.value;
		}
		
		set
		{
			// The setter clamps to the stick's range, which Awake sets to plus or minus
			// MaxRotAngularSpeed.
			RotationStick.value = Mathf.Clamp(value, RotationStick.minValue, RotationStick.maxValue);
		}
	}
	
	private void TriggerEMP()
	{
		// This is a cooldown of 5 seconds of game time. The stamp starts at 0, so the first
		// trigger also needs more than 5 seconds since start.
		if(Time.time - _EMPTriggerTime > 5f)
		{
			_EMPTriggerTime = Time.time;
			F3DPool.instance.Spawn(EMP, transform.position, Quaternion.identity, null);
		}
	}
}
