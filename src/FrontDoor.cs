using UnityEngine;

public class FrontDoor : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Opens once on start and never closes again.
        GetComponent<Animator>().Play("VaultOpen");
    }
}
