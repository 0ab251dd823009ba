/*
 * Spins the object every frame about each enabled local axis in turn, X then Y then Z, at
 * rotationSpeed degrees per second.
 */
using UnityEngine;

public class RotateMe : MonoBehaviour
{
    public bool AxisX;
    public bool AxisY = true;
    public bool AxisZ;

    public float rotationSpeed = 25.0f;

    void Update()
    {
        if (AxisX)
            transform.Rotate(Vector3.right * Time.deltaTime * rotationSpeed);
        if (AxisY)
            transform.Rotate(Vector3.up * Time.deltaTime * rotationSpeed);
        if (AxisZ)
            transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed);
    }
}
