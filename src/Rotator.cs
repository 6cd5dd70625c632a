using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float XSpeed;
    public float YSpeed;
    public float ZSpeed;

    // Update is called once per frame
    void Update()
    {
        // Speeds are degrees per second on each axis.
        transform.Rotate(XSpeed * Time.deltaTime, YSpeed * Time.deltaTime, ZSpeed * Time.deltaTime);
    }
}
