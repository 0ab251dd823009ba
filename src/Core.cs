/*
 * Shows the core's hitpoints as an integer each frame and tells Game when the core is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Core : ShipComponent {
	public Text CoreIntegrityText;

	void Update()
	{
		base.Update();
		CoreIntegrityText.text = Convert.ToInt32(Hitpoints).ToString();
	}

	void OnDestroy()
	{
		base.OnDestroy();
		if(CoreIntegrityText)
		{
			CoreIntegrityText.text = "TOAST!";
			Game.instance.OnBaseDestroyed();
		}
	}
}
