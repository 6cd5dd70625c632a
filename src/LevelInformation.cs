/*
 * Holds per-level values read by LevelSpawner and Move. Each LateUpdate it opens the
 * EndDoor-tagged door only when no Enemy-tagged objects remain, and closes it again if any appear.
 */
using UnityEngine;

public class LevelInformation : MonoBehaviour
{
    public float DistBetweenStartEnd;
    public bool Torch;

    public int ThisLevel;

    void LateUpdate()
    {
        if (GameObject.FindGameObjectsWithTag("Enemy").Length == 0)
        {
            GameObject.FindGameObjectWithTag("EndDoor").GetComponent<DoorController>().ReadyToOpen = true;
        }
        else
        {
            GameObject.FindGameObjectWithTag("EndDoor").GetComponent<DoorController>().ReadyToOpen = false;
        }
    }
}
