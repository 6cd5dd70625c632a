/*
 * Plays VaultOpen or VaultClose every frame according to ReadyToOpen, which LevelInformation sets
 * from whether any enemies remain.
 */
using UnityEngine;

public class DoorController : MonoBehaviour
{
    public bool ReadyToOpen;

    public AudioClip Open;
    public AudioClip Close;

    // Update is called once per frame
    void Update()
    {
        if (ReadyToOpen)
        {
            GetComponent<Animator>().Play("VaultOpen");
        }
        else
        {
            GetComponent<Animator>().Play("VaultClose");
        }
    }
}
