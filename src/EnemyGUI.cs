/*
 * Shows a spinning marker for the targeted enemy or, failing that, a faster-spinning hover marker;
 * other code sets the flags, and the target state wins.
 */
using UnityEngine;

public class EnemyGUI : MonoBehaviour {

    public GameObject HoverGraphic;
    public GameObject TargetGraphic;
    public HealthBar HealthBar;

    public bool IsHover { get; set; }
    public bool IsTarget { get; set; }

    void Update() {
        if (IsTarget) {
            TargetGraphic.transform.Rotate(Vector3.forward, -180 * Time.deltaTime);
        }
        else if (IsHover) {
            HoverGraphic.transform.Rotate(Vector3.forward, -360 * Time.deltaTime);
        }
        TargetGraphic.SetActive(IsTarget);
        HoverGraphic.SetActive(!IsTarget && IsHover);
    }
}
