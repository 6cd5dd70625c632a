using UnityEngine;

public class ParticleHandler : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        ParticleSystem particle = GetComponent<ParticleSystem>();
        // Destroys the effect object once all its particles have finished.
        if (particle && !particle.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
