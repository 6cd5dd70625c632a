using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    void LateUpdate()
    {
        GameObject PlayerObject;
        PlayerObject = GameObject.FindGameObjectWithTag("Player");

        Vector3 TempVector = PlayerObject.transform.position;

        // Lifts the camera 0.45 units above the player's pivot.
        TempVector.y += 0.45f;

        transform.position = TempVector;

        // rotation.y is a quaternion component in -1..1, not an angle, so yaw stays near 90.
        transform.rotation = Quaternion.Euler(15, PlayerObject.transform.rotation.y + 90, 0);
    }
}
