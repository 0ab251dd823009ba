/*
 * Moves a group of enemy ships as one formation: it approaches the world origin in the horizontal
 * plane, switches to fighting once within range, and then orbits at a fixed radius. The Fight
 * message reaches every child EnemyShip, and an ETA marker is kept updated while the wave is still
 * approaching. The code pairs Helper2D.Position2D's x with world x and its y with world z.
 */
using UnityEngine;

public class Wave : MonoBehaviour
{
    public int SpawnDistance = 800;

    public float ApproachVelocity = 40;
    public float AttackDistance = 5;

    public GameObject WaveGUIPrefab;
    public Sprite Faction;

    [Range(0, 100)]
    public int Targeting;
    [Range(0, 100)]
    [Header("AI")]
    public int Agility = 30;

    public EnemyShip[] Ships { get { return GetComponentsInChildren<EnemyShip>(); } }

    public float Angle { get; set; }

    private enum eWaveState
    {
        Approaching,
        Fighting,
        CeaseFire
    }

    private eWaveState _State = eWaveState.Approaching;

    private WaveGUI _WaveGUI;

    private void Awake()
    {
        // The GUI is parented to the pool while keeping its world position, so it is not moved by
        // the wave's own transform.
        GameObject gui = (GameObject)Instantiate(WaveGUIPrefab, transform.position, Quaternion.Euler(-90, 0, 0));
        if (gui)
        {
            gui.transform.SetParent(F3DPool.instance.transform, true);
            _WaveGUI = gui.GetComponent<WaveGUI>();
            if (_WaveGUI)
                _WaveGUI.FactionSprite = Faction;
        }
    }

    private void Update()
    {
        if (Game.instance.GameOver)
            return;

        if (_State == eWaveState.Fighting)
        {
            FormationAI();
        }
        else
        {
            // The switch to fighting happens once the remaining approach distance drops below 1
            // unit.
            if (ApproachDistance < 1)
                StateTransition(eWaveState.Fighting);
            else
                Approach();
        }

        UpdateWaveGUI();
    }

    private float _AI_Timeout;
    private float _AI_Interval;
    private float _AI_RotSpeed;
    private float _AI_TargetSpeed;

    private void FormationAI()
    {
        if (Time.time > _AI_Timeout)
        {
            // The integer Random.Range returns whole seconds from 0 to 9. Agility 30 gives a 31 in
            // 100 chance of a new turn rate in the range ±0.3 rad/s, and otherwise the turn rate
            // target is 0.
            _AI_Interval = Random.Range(0, 10);
            _AI_Timeout = Time.time + _AI_Interval;
            if (Random.Range(0, 100) <= Agility)
                _AI_TargetSpeed = Random.Range(-0.3f, 0.3f);
            else
                _AI_TargetSpeed = 0;
        }

        Vector2 pos2d = Helper2D.Position2D(transform);
        // Mathf.Lerp clamps t, so the turn rate holds until the last 5 seconds of the interval and
        // then eases to the target, reaching it at the timeout.
        _AI_RotSpeed = Mathf.Lerp(_AI_RotSpeed, _AI_TargetSpeed, 1 - (_AI_Timeout - Time.time)/5);

        Angle = Mathf.Atan2(pos2d.y, pos2d.x) + Time.deltaTime * _AI_RotSpeed;
        // The angle is in radians. The wave is repositioned on the same radius and height, so only
        // its bearing around the origin changes.
        transform.position = new Vector3(pos2d.magnitude * Mathf.Cos(Angle), transform.position.y, pos2d.magnitude * Mathf.Sin(Angle));

        transform.LookAt(Vector3.zero);
    }

    private void StateTransition(eWaveState state)
    {
        if (state == _State)
            return;

        _State = state;

        if (_State == eWaveState.Fighting)
            BroadcastMessage("Fight");
    }

    private void Approach()
    {
        // The approach slows near the stopping point: at 10 units left it moves at min(40, 20) =
        // 20 units per second, and the step is taken towards the origin.
        float speedFactor = Mathf.Min(ApproachVelocity, 2 * ApproachDistance);
        Vector2 dpos = speedFactor * Time.deltaTime * Helper2D.Position2D(transform).normalized;
        transform.position = new Vector3(transform.position.x - dpos.x, transform.position.y, transform.position.z - dpos.y);
    }

    private void UpdateWaveGUI()
    {
        if (_State == eWaveState.Approaching && !CameraZoom.ZoomedIn)
        {
            // The ETA is the remaining distance divided by ApproachVelocity in seconds, and it
            // ignores the slowdown near the end.
            _WaveGUI.ETA = ApproachDistance / ApproachVelocity;
            _WaveGUI.transform.position = transform.position;
            _WaveGUI.Visible = true;
        }
        else
            _WaveGUI.Visible = false;
    }

    private float ApproachDistance
    {
        // The absolute value means that overshooting past the attack radius also counts as
        // distance.
        get { return Mathf.Abs(Helper2D.Position2D(transform).magnitude - SpaceStation.instance.ShipSize - AttackDistance); }
    }
}
