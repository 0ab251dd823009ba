/*
 * Drives the health and repair sliders and flashes a yellow repair image while the repair value
 * differs from health; without a repair slider or image, Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
	public Slider HealthBarMain, HealthBarFull, HealthBarRepair;
	public Image RepairImage;

	public float Health { set { HealthBarMain.value = value; } }	
	public float Repair 
	{ 
		set 
		{
			if (HealthBarRepair)
			{
				HealthBarRepair.value = value;
			} 
		} 
	}
	
	void Update ()
	{
		if (!HealthBarRepair || !RepairImage)
		{
			return;
		}

		if (HealthBarMain.value != HealthBarRepair.value)
		{
			RepairImage.color = new Color(255,255,0, Mathf.Sin (10 * Time.time) );	
		}
		else
		{
			RepairImage.color = new Color(255,255,0,0);
		}
	}

}
