/*
 * Drives one enemy ship: it keeps its hitpoints, steers in the horizontal plane, aims, fires and
 * handles its own destruction. It is inert until Fight is called, which in Wave.cs comes through
 * BroadcastMessage. After that, Update runs Aim, Maneuvre and UpdateBeams each frame, while
 * CeaseFire and OnDestroy release the beams and the projectile timer through DeactivateTurrets.
 * Beam and projectile hits come back through the BeamDamage and ProjDamage handlers, which call
 * ReceiveDamage on whatever was hit. A health bar object is created in Awake, and UpdateGUI keeps
 * it in step with the ship each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyShip : MonoBehaviour
{
    public float MinimumDistanceFromShip = 10;

    [Range(1, 5)]
    public float Speed = 2;

    public int ScoreValue = 10;

    public bool SmartTargeting = false;

    public float MaxHitpoints = 100;

    [Range(0.1f, 10f)]
    public float ReloadTimeProjectile = 0.4f;

    public float ScanRange = 50;

    public List<Turret> AvoidTurrets;

    public eFXType TurretFXType;

    [Range(1, 100)]
    public float ProjectileDPS = 10;

    [Range(1, 100)]
    public float BeamDPS = 5;

    public Transform[] TurretSockets;

    [Space(10)]
    public Transform DestructionExplosion;
    public Transform DestructionPulseWave;
    public AudioClip DestructionAudioClip;

    [Space(10)]
    public Transform Flames;

    public GameObject EnemyGUIPrefab;

    /// <summary>
    /// Both flags live on the GUI object created in Awake, so they must not be read or set before
    /// Awake has run.
    /// </summary>
    public bool IsHover
    {
        get { return _GUI.IsHover; }
        set { _GUI.IsHover = value; }
    }

    public bool IsTarget
    {
        get { return _GUI.IsTarget; }
        set { _GUI.IsTarget = value; }
    }

    public bool IsFighting { get; private set; }
    public bool IsDestroyed { get; private set; }

    private float _Hitpoints;
    private ParticleSystem _Flames;
    private EnemyGUI _GUI;
    private Dictionary<Transform, WeaponFire> _Beams = new Dictionary<Transform, WeaponFire>();
    private List<eFXType> _AvoidTurretTypes = new List<eFXType>();
    private float _ForwardEvasiveRange = 5;
    private float _SideEvasiveRange = 5;
    private int _TimerId;
    private int _CurSocketIndex;

    public void Fight()
    {
        IsFighting = true;

        // Lightning and beam weapons are continuous: one WeaponFire per socket is created here and
        // kept in _Beams. Every other weapon type fires discrete projectiles on a timer.
        if (TurretFXType == eFXType.LightningGun || TurretFXController.IsBeam(TurretFXType))
        {
            foreach (Transform turretSocket in TurretSockets)
            {
                WeaponFire weaponFire = null;
                if (TurretFXType == eFXType.LightningGun)
                    weaponFire = TurretFXController.instance.FireLightning(turretSocket, 11);
                else
                    weaponFire = TurretFXController.instance.FireBeam(TurretFXType, turretSocket, 11);
                if (weaponFire)
                {
                    // Subscribing BeamDamage means each hit reported by this beam deals damage
                    // scaled by frame time.
                    weaponFire.Damage += BeamDamage;
                    weaponFire.transform.position = turretSocket.position;
                    weaponFire.transform.rotation = turretSocket.rotation;
                    // Dictionary.Add throws on a duplicate key, so Fight must not run twice
                    // without DeactivateTurrets clearing _Beams in between.
                    _Beams.Add(turretSocket, weaponFire);
                }
            }
        }
        else
        {
            // The delay is randomised to between 80% and 120% of the reload time, for example 0.32
            // to 0.48 s at the default 0.4.
            _TimerId = F3DTime.time.AddTimer(Random.Range(0.8f * ReloadTimeProjectile, 1.2f * ReloadTimeProjectile), FireProjectile);
        }
    }

    public void ReceiveDamage(float damage)
    {
        _Hitpoints -= damage;

        // Destruction needs hitpoints strictly below zero, so a ship left at exactly 0 survives.
        // IsDestroyed keeps score and effects from firing twice if more damage arrives before the
        // deferred Destroy takes effect.
        if (!IsDestroyed && _Hitpoints < 0)
        {
            IsDestroyed = true;
            _Hitpoints = 0;
            GameStatistics.instance.AddScore(ScoreValue);
            if (DestructionExplosion)
                F3DPool.instance.Spawn(DestructionExplosion, transform.position, transform.rotation, F3DPool.instance.transform);
            if (DestructionPulseWave)
                F3DPool.instance.Spawn(DestructionPulseWave, transform.position, transform.rotation, F3DPool.instance.transform);
            if (DestructionAudioClip)
                AudioHandler.instance.Explosion(DestructionAudioClip, transform.position);
            F3DTime.time.RemoveTimer(_TimerId);
            Destroy(gameObject);
        }
        else if (_Flames == null && _Hitpoints < MaxHitpoints / 2)
        {
            _Flames = F3DPool.instance.Spawn(Flames, transform.position, Quaternion.Euler(-90, 0, 0), transform).GetComponent<ParticleSystem>();
        }
    }

    public void CeaseFire()
    {
        IsFighting = false;
        DeactivateTurrets();
    }

    private void Awake()
    {
        _Hitpoints = MaxHitpoints;
        foreach (Turret turret in AvoidTurrets)
            _AvoidTurretTypes.Add(turret.TurretType);
        InitEvasiveRange();

        GameObject gui = (GameObject)Instantiate(EnemyGUIPrefab, transform.position, Quaternion.Euler(-90, 0, 0));
        gui.transform.SetParent(F3DPool.instance.transform, true);
        _GUI = gui.GetComponent<EnemyGUI>();
    }

    private void Update()
    {
        if (IsFighting)
        {
            Aim();
            Maneuvre();
            UpdateBeams();
        }
        else
            MoveToAvoidTurrets();

        if (_Flames)
            _Flames.emissionRate = Mathf.Lerp(40, 0, 2 * _Hitpoints / MaxHitpoints);

        UpdateGUI();
    }

    private void OnDestroy()
    {
        // The GUI is parented to the pool rather than to the ship, so it has to be destroyed
        // explicitly.
        if (_GUI)
            Destroy(_GUI.gameObject);

        // When the pool instance no longer exists, turret and flame cleanup is skipped, because
        // both go through the pool.
        if (!F3DPool.instance)
            return;

        DeactivateTurrets();
        if (_Flames)
        {
            // The flames are detached from the ship that is being destroyed before they are handed
            // back to the pool.
            _Flames.transform.parent = F3DPool.instance.transform;
            F3DPool.instance.Despawn(_Flames.transform);
        }
    }

    private void UpdateBeams()
    {
        foreach (Transform socket in _Beams.Keys)
        {
            _Beams[socket].transform.position = socket.transform.position;
            _Beams[socket].transform.rotation = socket.transform.rotation;
        }
    }

    private void UpdateGUI()
    {
        if (IsTarget || IsHover)
        {
            _GUI.transform.position = transform.position;
            _GUI.HealthBar.Health = _Hitpoints / MaxHitpoints;
            // The bar sits 2.5 units along world forward from the ship, and it is only shown while
            // the ship is hovered or targeted.
            _GUI.HealthBar.transform.position = transform.position + 2.5f * Vector3.forward;
        }
        _GUI.HealthBar.gameObject.SetActive(IsTarget || IsHover);
    }

    private void Aim()
    {
        ShipComponent target = SmartTargeting ? AcquireSmartTarget() : null;

        // With no smart target, dir is the vector from the ship to the world origin. Using
        // Time.deltaTime as the Slerp factor turns the ship a fraction of the remaining angle each
        // frame rather than snapping it.
        Vector3 dir = target ? target.transform.position - transform.position : -transform.position;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime);

        foreach (Transform turretSocket in TurretSockets)
        {
            Vector3 socketDir = target ? target.transform.position - turretSocket.position : -turretSocket.position;
            turretSocket.rotation = Quaternion.Slerp(turretSocket.rotation, Quaternion.LookRotation(socketDir), Time.deltaTime);
        }
    }

    /// <summary>
    /// Energies are checked before Turrets. The first one with an unobstructed ray inside ScanRange
    /// wins, where unobstructed means the first collider hit on layer 11 belongs to that same
    /// object through its parent. If none qualifies, the result is null.
    /// </summary>
    private ShipComponent AcquireSmartTarget()
    {
        foreach (Energy energy in SpaceStation.instance.Energies)
        {
            Ray ray = new Ray(transform.position, energy.transform.position - transform.position);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, ScanRange, 1 << 11))
                if (hit.collider.transform.parent.GetComponent<Energy>() == energy)
                    return energy;
        }
        foreach (Turret turret in SpaceStation.instance.Turrets)
        {
            Ray ray = new Ray(transform.position, turret.transform.position - transform.position);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, ScanRange, 1 << 11))
                if (hit.collider.transform.parent.GetComponent<Turret>() == turret)
                    return turret;
        }
        return null;
    }

    /// <summary>
    /// The order sets the priority: collision evasion first, then leaving shields, then leaving
    /// avoided turrets, and only when none of these moved the ship does it advance.
    /// </summary>
    private void Maneuvre()
    {
        if (EvasiveManeuvre())
            return;

        if (StayOutOfShieldRange())
            return;

        if (MoveToAvoidTurrets())
            return;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, ScanRange, 1 << 11) && hit.distance > MinimumDistanceFromShip)
        {
            // The ship slows as it nears the minimum distance. With Speed 2, a hit at 10.1 and a
            // minimum of 10 gives min(2, 10 * 0.1) = 1.
            float speedFactor = Mathf.Min(Speed, 10 * (hit.distance - MinimumDistanceFromShip));
            transform.position += speedFactor * Time.deltaTime * transform.forward;
        }
    }

    /// <summary>
    /// These raycasts use no layer mask. Each hit pushes the ship away from it with a weight of 1 /
    /// distance, and the distance is floored at 0.1, so one ray adds at most 10. For example, a hit
    /// 0.5 ahead adds -forward * 2. The y part is dropped and the result is applied at 3 * Speed.
    /// </summary>
    private bool EvasiveManeuvre()
    {
        RaycastHit hitFront, hitBack, hitLeft, hitRight;
        Vector3 avoidance = Vector3.zero;

        if (Physics.Raycast(transform.position, transform.forward, out hitFront, _ForwardEvasiveRange))
            avoidance += (-transform.forward / Mathf.Max(hitFront.distance, 0.1f));

        if (Physics.Raycast(transform.position, -transform.forward, out hitBack, _ForwardEvasiveRange))
            avoidance += (transform.forward / Mathf.Max(hitBack.distance, 0.1f));

        if (Physics.Raycast(transform.position, -transform.right, out hitLeft, _SideEvasiveRange))
            avoidance += transform.right / Mathf.Max(hitLeft.distance, 0.1f);

        if (Physics.Raycast(transform.position, transform.right, out hitRight, _SideEvasiveRange))
            avoidance += (-transform.right / Mathf.Max(hitRight.distance, 0.1f));

        if (avoidance != Vector3.zero)
        {
            transform.position += 3 * Speed * Time.deltaTime * (new Vector3(avoidance.x, 0, avoidance.z));
            return true;
        }

        return false;
    }

    private bool StayOutOfShieldRange()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, ScanRange, 1 << 11);

        foreach (Collider col in colliders)
        {
            Shield shield = col.transform.parent ? col.transform.parent.GetComponent<Shield>() : null;
            // Only the first shield in the overlap results whose radius plus 1 contains the ship
            // is handled. The push is horizontal and away from the shield's centre, at up to
            // Speed.
            if (shield != null && Vector3.Distance(transform.position, shield.transform.position) < shield.Radius + 1f)
            {
                Vector3 dir = transform.position - shield.transform.position;
                Vector3 moveDir = new Vector3(dir.x, 0, dir.z);
                float speedFactor = Mathf.Min(Speed, moveDir.magnitude);
                transform.position += speedFactor * Time.deltaTime * moveDir.normalized;
                return true;
            }
        }

        return false;
    }

    private bool MoveToAvoidTurrets()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, ScanRange, 1 << 11);

        foreach (Collider col in colliders)
        {
            Turret turret = col.transform.parent ? col.transform.parent.GetComponent<Turret>() : null;
            // Only turrets whose TurretType was collected from AvoidTurrets in Awake are avoided.
            // This method also runs while the ship is not fighting.
            if (turret != null && _AvoidTurretTypes.Contains(turret.TurretType) && Vector3.Distance(transform.position, turret.transform.position) < turret.Range + 1f)
            {
                Vector3 dir = transform.position - turret.transform.position;
                Vector3 moveDir = new Vector3(dir.x, 0, dir.z);
                float speedFactor = Mathf.Min(Speed, moveDir.magnitude);
                transform.position += speedFactor * Time.deltaTime * moveDir.normalized;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A SphereCollider takes precedence over a BoxCollider. A radius of 2 gives 3 in both
    /// directions, and a box with size.z 4 gives a forward range of 3. With neither collider the
    /// ranges stay at 5.
    /// </summary>
    private void InitEvasiveRange()
    {
        if (transform.GetComponent<SphereCollider>())
        {
            SphereCollider sphere = transform.GetComponent<SphereCollider>();
            _ForwardEvasiveRange = 1.5f * sphere.radius;
            _SideEvasiveRange = 1.5f * sphere.radius;
        }
        else if (transform.GetComponent<BoxCollider>())
        {
            BoxCollider box = transform.GetComponent<BoxCollider>();
            _ForwardEvasiveRange = 0.75f * box.size.z;
            _SideEvasiveRange = 0.75f * box.size.x;
        }
    }

    #region ProjectileTurret

    private float ProjectileDamage
    {
        // Damage per shot is DPS times the reload time, for example 10 * 0.4 = 4. At the average
        // reload this yields about ProjectileDPS per second.
        get { return ProjectileDPS * ReloadTimeProjectile; }
    }

    private void FireProjectile()
    {
        if (!IsFighting)
            return;

        if (TurretSockets.Length == 0)
            return;

        // The sockets take turns: the index advances after each shot and wraps back to 0 past the
        // last socket.
        if (_CurSocketIndex >= TurretSockets.Length)
            _CurSocketIndex = 0;

        if (_CurSocketIndex < TurretSockets.Length)
        {
            F3DProjectile projectile = TurretFXController.instance.FireProjectile(TurretFXType, TurretSockets[_CurSocketIndex++], 11);
            projectile.Damage += ProjDamage;
        }
    }

    #endregion

    private void DeactivateTurrets()
    {
        foreach (Transform socket in _Beams.Keys)
            F3DPool.instance.Despawn(_Beams[socket].transform);
        _Beams.Clear();

        // A value of -1 marks that no timer is pending, so the timer is never removed twice.
        if (_TimerId != -1)
        {
            F3DTime.time.RemoveTimer(_TimerId);
            _TimerId = -1;
        }
    }

    #region hit events

    private void BeamDamage(object sender, DamageEventArgs e)
    {
        // The damage is divided across the sockets so that all beams together deal BeamDPS per
        // second. With 5 DPS, 2 sockets and 60 fps, each beam deals about 0.042 per frame.
        float damage = Time.deltaTime * BeamDPS / TurretSockets.Length;
        if (e.collider)
            e.collider.SendMessageUpwards("ReceiveDamage", damage);
    }

    private void ProjDamage(object sender, DamageEventArgs e)
    {
        if (e.collider)
            e.collider.SendMessageUpwards("ReceiveDamage", ProjectileDamage);
    }

    #endregion
}
