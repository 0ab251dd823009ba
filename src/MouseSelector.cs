/*
 * Turns the mouse into game input each frame: it raycasts for a hovered enemy and grid cell,
 * handles left clicks, and refreshes the hover and repair visuals. The targeted enemy and the
 * selected cell are stored on SpaceStation.instance and ShipBuilder.instance, so the private
 * properties are thin wrappers whose setters also switch the IsHover, IsTarget and ShowHealth
 * flags. While the game is paused, all hover, selection and target state is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseSelector : MonoBehaviour
{
    public Image RepairIcon;

    private EnemyShip _EnemyHover;
    private GridBehaviour _GridHover;
    private bool _ControlsHover;

    /// <summary>
    /// These are called from pointer events on the control panel, so that clicks there do not count
    /// as clicks on empty space.
    /// </summary>
    public void OnPointerEnterControls()
    {
        _ControlsHover = true;
    }

    public void OnPointerExitControls()
    {
        _ControlsHover = false;
    }            

    private void Update()
    {
        if (Game.instance.Paused)
        {
            Reset();
        }
        else
        {
            MouseRaycast();
            MouseInputHandler();
            UpdateVisuals();
        }
    }

    private void MouseRaycast()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // Each ray uses its own layer mask. The component is looked up on the parent of the hit
        // transform.
        EnemyHover = Physics.Raycast(ray, out hit, 1000, 1 << 10) ? hit.transform.parent.gameObject.GetComponent<EnemyShip>() : null;
        GridHover = Physics.Raycast(ray, out hit, 1000, 1 << 8) ? hit.transform.parent.gameObject.GetComponent<GridBehaviour>() : null;
    }

    private void MouseInputHandler()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (EnemyHover)
            {
                EnemyTarget = EnemyHover;
            }
            else if (GridHover)
            {
                // A click on an empty cell selects it. A click on a cell with a component that is
                // not already repairing starts a repair coroutine instead.
                if (GridHover.GridType == eGridType.Empty)
                    GridSelected = GridHover;
                else if (GridHover.ShipComponent && !GridHover.ShipComponent.Repairing)
                {
                    StartCoroutine(GridHover.ShipComponent.Repair());
                    AudioHandler.instance.PlayAudio((int)AudioHandler.AudioClips.RepairStart);
                }
            }
            else if (!_ControlsHover)
            {
                // A click on empty space first clears only the grid selection. The enemy target is
                // cleared only by a click made when no grid cell is selected. With a cell selected
                // and an enemy targeted, the first click keeps the target and the second clears
                // it.
                if (!GridSelected)
                    EnemyTarget = null;
                GridSelected = null;
            }
        }
    }

    private void UpdateVisuals()
    {
        if (GridSelected)
            GridSelected.OnMouseOverGrid();

        if (GridHover)
            GridHover.OnMouseOverGrid();

        // The repair icon appears only over a component that can start a repair, and it sets the
        // displayed energy cost to that component's RepairCost.
        RepairIcon.enabled = GridHover && GridHover.ShipComponent && !GridHover.ShipComponent.Repairing;
        if (RepairIcon.enabled)
        {
            EnergyBank.instance.EnergyCost = GridHover.ShipComponent.RepairCost;
            RepairIcon.transform.position = GridHover.transform.position;
        }
    }

    private void Reset()
    {
        GridHover = null;
        GridSelected = null;
        EnemyHover = null;
        EnemyTarget = null;
    }

    private EnemyShip EnemyHover
    {
        get { return _EnemyHover; }
        // Setters act only on a real change. They clear the flag on the old object before setting
        // it on the new one, so at most one enemy carries IsHover through this path.
        set
        {
            if (value != _EnemyHover)
            {
                if (_EnemyHover)
                    _EnemyHover.IsHover = false;

                _EnemyHover = value;

                if (_EnemyHover)
                    _EnemyHover.IsHover = true;
            }
        }
    }

    private EnemyShip EnemyTarget
    {
        get { return SpaceStation.instance.Target; }
        set
        {
            if (value != SpaceStation.instance.Target)
            {
                if (SpaceStation.instance.Target)
                    SpaceStation.instance.Target.IsTarget = false;

                SpaceStation.instance.Target = value;

                if (SpaceStation.instance.Target)
                    SpaceStation.instance.Target.IsTarget = true;
            }
        }
    }

    private GridBehaviour GridHover
    {
        get { return _GridHover; }
        set
        {
            if (value != _GridHover)
            {
                // A component leaving hover keeps its health visible only if it is also the
                // selected cell. GridSelected mirrors this rule, so health stays shown while a
                // cell is either hovered or selected.
                if (_GridHover && _GridHover.ShipComponent)
                    _GridHover.ShipComponent.ShowHealth = (_GridHover == GridSelected);

                _GridHover = value;

                if (_GridHover && _GridHover.ShipComponent)
                    _GridHover.ShipComponent.ShowHealth = true;
            }
        }
    }

    private GridBehaviour GridSelected
    {
        get { return ShipBuilder.instance.GridSelected; }
        set
        {
            if (value != ShipBuilder.instance.GridSelected)
            {
                if (ShipBuilder.instance.GridSelected && ShipBuilder.instance.GridSelected.ShipComponent)
                    ShipBuilder.instance.GridSelected.ShipComponent.ShowHealth = (ShipBuilder.instance.GridSelected == GridHover);

                ShipBuilder.instance.GridSelected = value;

                if (ShipBuilder.instance.GridSelected && ShipBuilder.instance.GridSelected.ShipComponent)
                    ShipBuilder.instance.GridSelected.ShipComponent.ShowHealth = true;
            }
        }
    }
}
