/*
 * Each LateUpdate, after the frame's movement, places the camera 0.45 units above the Player,
 * pitched down 15 degrees and facing the player's yaw.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    void LateUpdate()
    {
        GameObject PlayerObject;
        PlayerObject = GameObject.FindGameObjectWithTag("Player");

        Vector3 TempVector = PlayerObject.transform.position;

        TempVector.y += 0.45f;

        transform.position = TempVector;

        // Turns with the player's yaw in degrees.
        transform.rotation = Quaternion.Euler(15, PlayerObject.transform.rotation.eulerAngles.y, 0);
    }
}
