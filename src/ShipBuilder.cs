/*
 * Sends build-panel button presses to the BuildItem for each grid type, builds on the selected
 * grid cell and plays the build sound. The panel is shown only while the camera is zoomed in and
 * the selected cell is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShipBuilder : MonoBehaviour {
	public static ShipBuilder instance;
	public GameObject BuildPanel;
	
	[Header("Build items")]
	public BuildItem Turret1;
	public BuildItem Turret2;
	public BuildItem Turret3;
	public BuildItem Energy;
	public BuildItem Shield;
	
	/// <summary>
	/// This is filled in Awake. Add throws on a duplicate key, so each type is mapped only once.
	/// </summary>
	private Dictionary<eGridType, BuildItem> _BuildItemDict = new Dictionary<eGridType, BuildItem>();
	
	public GridBehaviour GridSelected { get; set; }
	
	public void SelectTurret1()
	{
		// The sound plays whether or not Build succeeds.
		_BuildItemDict[eGridType.Turret1].Build(GridSelected);
		AudioHandler.instance.PlayAudio((int)AudioHandler.AudioClips.Build);
	}
	
	public void SelectTurret2()
	{
		_BuildItemDict[eGridType.Turret2].Build(GridSelected);
		AudioHandler.instance.PlayAudio((int)AudioHandler.AudioClips.Build);
	}
	
	public void SelectTurret3()
	{
		_BuildItemDict[eGridType.Turret3].Build(GridSelected);
		AudioHandler.instance.PlayAudio((int)AudioHandler.AudioClips.Build);
	}

	public void SelectEnergy()
	{
		_BuildItemDict[eGridType.Energy].Build(GridSelected);
		AudioHandler.instance.PlayAudio((int)AudioHandler.AudioClips.Build);
	}
	
	public void SelectShield()
	{
		_BuildItemDict[eGridType.Shield].Build(GridSelected);
		AudioHandler.instance.PlayAudio((int)AudioHandler.AudioClips.Build);
	}
	
	void Awake()
	{
		instance = this;
		InitBuildItemDict();
	}
	
	void Update()
	{
		// The bool check on GridSelected also treats a destroyed Unity object as missing.
		BuildPanel.SetActive(CameraZoom.ZoomedIn 
		&& GridSelected 
		&& GridSelected.GridType == eGridType.Empty);
	}

	private void InitBuildItemDict()
	{
		_BuildItemDict.Add(eGridType.Turret1, Turret1);
		_BuildItemDict.Add(eGridType.Turret2, Turret2);
		_BuildItemDict.Add(eGridType.Turret3, Turret3);
		_BuildItemDict.Add(eGridType.Energy, Energy);
		_BuildItemDict.Add(eGridType.Shield, Shield);
	}
}
