/*
 * Moves the camera up and down between a fixed zoomed-out height (MaxCamPosY) and a zoomed-in
 * height that keeps adjusting so that nearby enemy ships, or the station when none are near, stay
 * inside a margin of the viewport. The mouse wheel switches between the two states. Each switch
 * restarts a one-second easing toward the new height. The zoom state is static, so other code can
 * read it without a reference to this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraZoom : MonoBehaviour {

    public float ViewPortEdgeEnemies = .2f;
    public float ViewPortEdgeShip = .3f;
    public float MaxCamPosY = 200;
    AnimationCurve _ZoomCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Time of the last zoom switch. It is static, so it is shared with the static zoom flag.
    /// </summary>
    static float _ZoomTimer;
    Camera _Camera;

    float _CamPosY;
    float _LowestAllowedCamPosY = 20;
    float _MinCamPosY;
    static bool _ZoomedIn = true;
    public static bool ZoomedIn {
        get { return _ZoomedIn;  }
        private set {
            // Only a real change restarts the easing, so scrolling again in the same direction
            // does not restart the move.
            if (value != _ZoomedIn) {
                _ZoomedIn = value;
                _ZoomTimer = Time.time;
            }
        }
    }

    void Start() {
        _Camera = GetComponent<Camera>();
        _MinCamPosY = _LowestAllowedCamPosY;
        _CamPosY = _LowestAllowedCamPosY;
    }

    void Update() {
        if (_Camera == null || !_Camera.enabled) { return; }

        if (Mathf.Abs(Input.mouseScrollDelta.y) > 0) {
            ZoomedIn = Input.mouseScrollDelta.y > 0;
        }

        UpdateCamPos();
        HighlightEnemies();
    }

    void UpdateCamPos() {
        if (ZoomedIn) {
            List<Wave> waves = new List<Wave>(Game.instance.GetComponentsInChildren<Wave>());
            // Only waves whose origin lies within 50 units of the world origin count as close.
            List<Wave> closeWaves = waves.FindAll(w => w.transform.position.magnitude < 50);
            if (closeWaves.Count > 0) {
                Vector3 v;
                // Tracks the smallest distance, in viewport units, from any close ship to any
                // screen edge. It starts at 0.5, the distance from the centre.
                float maxEdgeFactor = .5f;
                foreach (Wave wave in closeWaves) {
                    foreach (EnemyShip ship in wave.Ships) {
                        v = _Camera.WorldToViewportPoint(ship.transform.position);
                        if (v.x < maxEdgeFactor) { maxEdgeFactor = v.x; }
                        else if (1 - v.x < maxEdgeFactor) { maxEdgeFactor = 1 - v.x; }
                        if (v.y < maxEdgeFactor) { maxEdgeFactor = v.y; }
                        else if (1 - v.y < maxEdgeFactor) { maxEdgeFactor = 1 - v.y; }
                    }
                }
                // If a ship sits at viewport x 0.1 with a 0.2 margin, the height rises by
                // (0.2-0.1)*100 = 10 units per second. If every ship is further in than the
                // margin, the height drops, but never below the 20-unit floor.
                _MinCamPosY += (ViewPortEdgeEnemies - maxEdgeFactor) * 100 * Time.deltaTime;
                _MinCamPosY = Mathf.Max(_MinCamPosY, _LowestAllowedCamPosY);
            }
            else {
                // The point lies ShipSize+2 units left of the origin, and the camera climbs or
                // sinks until that point sits at viewport x ViewPortEdgeShip.
                Vector3 leftEdge = new Vector3(-SpaceStation.instance.ShipSize - 2, 0, 0);
                Vector3 v = _Camera.WorldToViewportPoint(leftEdge);
                _MinCamPosY += (ViewPortEdgeShip - v.x) * 100 * Time.deltaTime;
                _MinCamPosY = Mathf.Max(_MinCamPosY, _LowestAllowedCamPosY);
            }
        }
        // f runs from 0 to 1 over the first second after a switch. When f reaches 1 the lerp
        // returns the target itself, so the camera then follows the zoomed-in height exactly.
        float f = Mathf.Clamp(Time.time - _ZoomTimer, 0, 1);
        _CamPosY = Mathf.Lerp(_CamPosY, ZoomedIn ? _MinCamPosY : MaxCamPosY, _ZoomCurve.Evaluate(f));
        _Camera.transform.position = new Vector3(_Camera.transform.position.x, _CamPosY, _Camera.transform.position.z);
    }

    void HighlightEnemies() {
    }
}
