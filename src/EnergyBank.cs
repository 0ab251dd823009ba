/*
 * Holds the station's energy pool. Each unpaused frame it rebuilds the maximum from CoreEnergy
 * plus the Capacity of child rods, adds recharge minus PowerConsumption scaled by frame time, and
 * clamps the result. Other scripts set PowerConsumption and a short-lived EnergyCost preview, and
 * they spend through UseEnergy. Two sliders show the current energy and the energy left after the
 * previewed cost.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnergyBank : MonoBehaviour {
	public int CoreEnergy = 1000;
	[Range(0, 30f)]
	public float BonusRechargePerEnergy = 10f;
	public Slider EnergySlider;
	public Slider EnergySliderTransparent;
	public Text EnergyText;
	private float _Energy;
	private float _EnergyUpdateTimer;
	private float _EnergyCost;
	private float _EnergyCostTimer;

	public static EnergyBank instance;
	
	public int MaxEnergy { get; private set; }
	public float EnergyCost
	{
		get
		{
			return _EnergyCost;
		}
		
		// Setting the value stamps the time, and UpdateEnergySliders zeroes the preview 0.2
		// seconds later unless it is set again.
		set
		{
			_EnergyCost = value;
			_EnergyCostTimer = Time.time;
		}
	}
	public float PowerConsumption { get; set; }
	
	public float RechargeRate
	{
		get
		{
			SpaceStation ss = SpaceStation.instance;
			// Example: 3 turrets, 1 shield, maintenance 5 and 2 rods at 10 give 20 + 5*4 + 10*2 =
			// 60 per second.
			float baseRecharge = 20f + ss.ComponentMaintenanceCost * (ss.Turrets.Length + ss.Shields.Length);
			float bonusRecharge = BonusRechargePerEnergy * ss.Energies.Length;

			return baseRecharge + bonusRecharge;
		}
	}

	public float Energy
	{
		get
		{
			return _Energy;
		}
		private set
		{
			// Energy is clamped to the range 0 to MaxEnergy. The text refreshes at most every 0.2
			// seconds, so it can lag behind the value.
			_Energy = Mathf.Clamp(value, 0, MaxEnergy);
			if(Time.time - _EnergyUpdateTimer > 0.2f)
			{	EnergyText.text = Convert.ToInt32(_Energy).ToString();
				_EnergyUpdateTimer = Time.time;
			}
		}
	}

	public bool UseEnergy(float amount)
	{
		// The check is strict, so spending exactly all the energy is refused. A successful spend
		// also clears the cost preview.
		if(amount < Energy)
		{
			Energy -= amount;
			EnergyCost = 0;
			return true;
		}
		return false;
	}

	void Awake()
	{
		instance = this;
		MaxEnergy = CoreEnergy;
		Energy = MaxEnergy;
	}
	
	void Update () 
	{
		if(Game.instance.Paused)
			return;
			
		UpdateMaxEnergy();
		Energy += (RechargeRate - PowerConsumption) * Time.deltaTime;
		UpdateEnergySliders();
	}
	
	private void UpdateEnergySliders () 
	{
		EnergySliderTransparent.value = _Energy / MaxEnergy;
		
		if(Time.time - _EnergyCostTimer > 0.2f)
			EnergyCost = 0;
		// The solid slider sits below the transparent one by the previewed cost, which shows what
		// would remain after paying it.
		EnergySlider.value = EnergySliderTransparent.value - EnergyCost / MaxEnergy;
	}
	
	private void UpdateMaxEnergy()
	{
		MaxEnergy = CoreEnergy;
		foreach(Energy energyRod in GetComponentsInChildren<Energy>())
		{
			MaxEnergy += energyRod.Capacity;
		}
	}
}
