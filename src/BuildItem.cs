/*
 * A shop button for one grid type. It reads the build cost from the prefab's turret, energy or
 * shield component, shows that cost as the label and greys itself out when the build is not
 * allowed. Build spends the energy, spawns the prefab under the chosen grid cell and expands the
 * grid. While hovered, Update feeds the cost to EnergyBank so its slider can preview the spend.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildItem : MonoBehaviour {
	public eGridType Type;
	public GameObject Prefab;
	public Button BuildButton;
	public Text BuildLabel;
	public Image BuildButtonImage;
	public Sprite[] BuildButtonSprites;
	private float _BuildCost;
	private bool _MouseHover;
	private Color _TextColorNormal, _TextColorHighlight, _TextColorDisabled;
	
	/// <summary>
	/// Hover is cleared first so the cost preview stops. If CanBuild or UseEnergy fails, it returns
	/// false and nothing is spawned. CanBuild is checked first, so energy is spent only when the
	/// build is allowed.
	/// </summary>
	public bool Build(GridBehaviour grid)
	{
		_MouseHover = false;
		
		if (CanBuild && EnergyBank.instance.UseEnergy(_BuildCost))
		{
			GameObject buildObj = (GameObject)Instantiate(Prefab, grid.transform.position, grid.transform.rotation);
			buildObj.transform.parent = grid.transform;
			grid.GridType = Type;
			grid.Setup(buildObj);
			grid.ExpandGrid();
			return true;
		}
		return false;
	}
	
	void Awake()
	{
		InitShipComponent();
		
		BuildLabel.text = "" + _BuildCost ;
		_TextColorNormal = BuildLabel.color;
		_TextColorHighlight = Color.white;
		_TextColorDisabled = Color.grey;
	}
	
	void Update()
	{
		BuildButton.interactable = CanBuild;
		BuildButtonImage.sprite = _MouseHover ? BuildButtonSprites[1] : BuildButtonSprites[0];
		BuildLabel.color = CanBuild ? (_MouseHover ? _TextColorHighlight : _TextColorNormal) : _TextColorDisabled;
		// This is set again every frame because EnergyBank clears EnergyCost 0.2 seconds after the
		// last set.
		if(_MouseHover && CanBuild) EnergyBank.instance.EnergyCost = _BuildCost;
	}

	public void OnEnter()
	{
		_MouseHover = true;
	}
	
	public void OnExit()
	{
		_MouseHover = false;
	}
	/// <summary>
	/// Energy rods skip the module limit, and every other type also needs
	/// SpaceStation.CanBuildTurretOrShield. The cost must be strictly below current energy, which
	/// matches the strict check in UseEnergy.
	/// </summary>
	private bool CanBuild
	{
		get
		{
			if (Type == eGridType.Energy)
				return _BuildCost < EnergyBank.instance.Energy;
			return SpaceStation.instance.CanBuildTurretOrShield && _BuildCost < EnergyBank.instance.Energy;
		}
	}
	/// <summary>
	/// Types not listed here, such as Empty, leave the cost at 0.
	/// </summary>
	private void InitShipComponent()
	{
		switch(Type)
		{
		case eGridType.Turret1:
		case eGridType.Turret2:
		case eGridType.Turret3:
			_BuildCost = Prefab.GetComponent<Turret>().BuildCost;
			break;
		case eGridType.Energy:
			_BuildCost = Prefab.GetComponent<Energy>().BuildCost;
			break;
		case eGridType.Shield:
			_BuildCost = Prefab.GetComponent<Shield>().BuildCost;
			break;
		}
	}
}
