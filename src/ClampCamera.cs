/*
 * Each frame, limits this object's rotation to plus or minus clampAngle degrees on each axis, with
 * each component of clampAngle acting as a symmetric limit.
 */
using UnityEngine;

public class ClampCamera : MonoBehaviour
{
    public Vector3 clampAngle;
    private void Update()
    {
        // Dividing by w scales each component to tan(angle/2) for its axis, so twice its
        // arctangent gives the angle in degrees.
        Quaternion localRotation = this.transform.rotation;
        localRotation.x /= localRotation.w;
        localRotation.y /= localRotation.w;
        localRotation.z /= localRotation.w;
        localRotation.w = 1.0f;

        // Example: a scaled x of 0.2588 gives 2 * atan(0.2588), about 29 degrees. With
        // clampAngle.x at 20 this is clamped to 20, and x becomes tan(10 degrees), about 0.176.
        float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(localRotation.x);
        angleX = Mathf.Clamp(angleX, -clampAngle.x, clampAngle.x);
        localRotation.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

        float angleY = 2.0f * Mathf.Rad2Deg * Mathf.Atan(localRotation.y);
        angleY = Mathf.Clamp(angleY, -clampAngle.y, clampAngle.y);
        localRotation.y = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleY);

        float angleZ = 2.0f * Mathf.Rad2Deg * Mathf.Atan(localRotation.z);
        angleZ = Mathf.Clamp(angleZ, -clampAngle.z, clampAngle.z);
        localRotation.z = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleZ);

        this.transform.rotation = localRotation;
    }
}
