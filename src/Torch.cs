using UnityEngine;

/// <summary>
/// Has no behaviour; adding it changes nothing.
/// </summary>
public class Torch : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
    }
}
