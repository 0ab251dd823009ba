/*
 * Aims a turret and fires it at an enemy each frame. It prefers the station's chosen target while
 * that target is in range; otherwise it keeps its own target or picks the nearest live EnemyShip.
 * Barrels turn toward the target, and firing only happens once a raycast along the barrels hits
 * the target. A beam turret keeps one beam, repositions it each frame and returns it to the pool
 * when aim or target is lost; a projectile turret fires once per reload time. Shots report hits
 * through Damage, which applies damage and clears a destroyed target. A range circle shows the
 * boosted range and fades out when idle.
 */
using UnityEngine;

public class Turret : ShipComponent {

    public Transform Barrels;
    public Transform[] TurretSockets;

    [Header("Firing properties")]
    public eFXType TurretType;

    public float TrackingSpeed = 4;
    [Range(0.1f, 10)]
    public float ReloadTimeProjectile = .4f;
    [Range(1, 100)]
    public float ProjectileDPS = 5;
    [Range(1, 100)]
    public float BeamDPS = 10;
    public float Range;

    [Header("Range circle")]
    public Transform RangeCircle;
    public float FadeTimeAfterBoost = 1;
    public float FadeTimeAfterHover = .5f;

    EnemyShip _Target;
    F3DBeam _Beam;
    int _CurSocketIndex;
    float _FireTimer;
    float _AwakeTime;

    float HideHealthTime { get; set; }

    /// <summary>
    /// Spreads the DPS over the reload time: 5 DPS with a 0.4 s reload gives 2 damage per shot.
    /// </summary>
    float ProjectileDamage {
        get { return ProjectileDPS * ReloadTimeProjectile; }
    }
    float ActiveRange {
        get { return BoostFactor * Range; }
    }
    float ActiveFirePower {
        // A beam deals damage scaled by frame time instead of per shot: 10 DPS over a 0.02 s frame
        // gives 0.2.
        get { return _Beam ? BeamDPS * Time.deltaTime : ProjectileDamage; }
    }

    protected override void Awake() {
        base.Awake();
        _AwakeTime = Time.time;
    }

    protected override void Update() {
        base.Update();
        UpdateRange();
        // The station's target overrides this turret's own choice whenever it is within the
        // boosted range.
        if (SpaceStation.instance.Target && Vector3.Distance(SpaceStation.instance.Target.transform.position, transform.position) < ActiveRange) {
            _Target = SpaceStation.instance.Target; 
        }
        else if (_Target != null && Vector3.Distance(_Target.transform.position, transform.position) > ActiveRange) {
            _Target = null;
        }
        if (_Target == null) {
            AcquireTarget();
        }
        if (_Target && TrackTarget()) {
            Fire();
        } else {
            StopBeam();
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        StopBeam();
    }

    void AcquireTarget() {
        // Distance is measured to each collider, and the EnemyShip is looked up on the collider's
        // parent.
        Collider[] cols = Physics.OverlapSphere(transform.position, ActiveRange);
        float minDistance = float.MaxValue;
        foreach (Collider col in cols) {
            EnemyShip ship = col.transform.parent.GetComponent<EnemyShip>();
            float distance = Vector3.Distance(col.transform.position, transform.position);
            if (ship != null && !ship.IsDestroyed && distance < minDistance) {
                _Target = ship;
                minDistance = distance;
            }
        }
    }

    bool TrackTarget() {
        Quaternion toRot = Quaternion.LookRotation(_Target.transform.position - Barrels.transform.position);
        Barrels.transform.rotation = Quaternion.Slerp(Barrels.transform.rotation, toRot, Time.deltaTime * TrackingSpeed);

        // Returns true only when a collider hit within 100 units (layer mask 1024) has the target
        // as its parent's EnemyShip, so firing waits until the barrels line up.
        RaycastHit[] hits = Physics.RaycastAll(Barrels.transform.position, Barrels.transform.forward, 100, 1024);
        foreach (RaycastHit hit in hits) {
            if (hit.transform.parent.GetComponent<EnemyShip>() == _Target) {
                return true;
            }
        }
        return false;
    }

    void Fire() {
        if (TurretSockets.Length == 0) { return; }

        // The socket index advances after each shot, so with two sockets shots go 0, 1, 0, 1.
        if (_CurSocketIndex >= TurretSockets.Length) { _CurSocketIndex = 0; }

        foreach (Transform socket in TurretSockets) {
            socket.transform.LookAt(_Target.transform);
        }

        // An active beam is moved with the barrels instead of being spawned again.
        if (_Beam) {
            _Beam.transform.position = TurretSockets[_CurSocketIndex].transform.position;
            _Beam.transform.rotation = Barrels.transform.rotation;
        }
        else if (TurretFXController.IsBeam(TurretType)) {
            _Beam = TurretFXController.instance.FireBeam(TurretType, TurretSockets[_CurSocketIndex++], 10);
            if (_Beam) {
                // Subscribes Damage, so hits reported by the beam reach this turret.
                _Beam.Damage += Damage;
                _Beam.transform.rotation = Barrels.transform.rotation;
                _FireTimer = Time.time;
            }
        }
        else if (Time.time - _FireTimer > ReloadTimeProjectile) {
            F3DProjectile proj = TurretFXController.instance.FireProjectile(TurretType, TurretSockets[_CurSocketIndex++], 10);
            if (proj) {
                proj.Damage += Damage;
                _FireTimer = Time.time;
            }
            // The reload restarts even when the projectile could not be spawned.
            _FireTimer = Time.time;
        }
    }

    void StopBeam() {
        if (_Beam) {
            F3DPool.instance.Despawn(_Beam.transform);
            _Beam = null;
        }
    }

    /// <summary>
    /// Finds the EnemyShip on the hit collider's parent. Once the current target is destroyed it
    /// drops it, so the next Update picks a new one.
    /// </summary>
    void Damage(object sender, DamageEventArgs e) {
        if (e.collider && e.collider.transform.parent) {
            EnemyShip ship = e.collider.transform.parent.GetComponent<EnemyShip>();
            if (ship) { 
                ship.ReceiveDamage(ActiveFirePower);
                if (_Target && _Target == ship && _Target.IsDestroyed) {
                    _Target = null;
                }
            }       
        }
    }

    void UpdateRange() {
        float alpha = 1;
        if (ShowHealth) {
            HideHealthTime = Time.time;
        }
        else if (BoostFactor == 1) {
            float hoverTime = Mathf.Max(new float[] { _AwakeTime, HideHealthTime, BoostFactorChangedTime }) + 1.5f - Time.time;
            if (hoverTime > 0) {
                alpha = Mathf.Clamp(hoverTime, 0, 1);
            } else {
                RangeCircle.gameObject.SetActive(false);
                return;
            }
        }
        // Changing sharedMaterial affects every renderer that uses that material.
        Color col = RangeCircle.renderer.sharedMaterial.color;
        RangeCircle.renderer.sharedMaterial.color = new Color(col.r, col.g, col.b, alpha);
        // Scales the circle to twice the active range, its diameter.
        RangeCircle.localScale = new Vector3(ActiveRange * 2, ActiveRange * 2, ActiveRange * 2);
        RangeCircle.gameObject.SetActive(true);
    }
}
