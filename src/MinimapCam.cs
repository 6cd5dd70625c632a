/*
 * Keeps the minimap camera over the Player each LateUpdate, copying x and z but keeping its own
 * height.
 */
using UnityEngine;

public class MinimapCam : MonoBehaviour
{
    void LateUpdate()
    {
        Vector3 LocPos = GameObject.FindGameObjectWithTag("Player").transform.position;
        LocPos.y = transform.position.y;
        transform.position = LocPos;
    }
}
