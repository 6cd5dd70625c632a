/*
 * Alternates LaserBeam between off and on. It stays off for a random time in MinTime to MaxTime,
 * then on for MinTimeOn to MaxTimeOn, with a new countdown drawn at each switch. The beam starts
 * off whatever its scene state.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    public float MinTime;
    public float MaxTime;
    public float MinTimeOn;
    public float MaxTimeOn;
    float Countdown;

    public GameObject LaserBeam;

    private void Start()
    {
        LaserBeam.SetActive(false);
        // Float Random.Range may return either bound, so MinTime 2 and MaxTime 5 give an off
        // period of 2 to 5 seconds.
        Countdown = Random.Range(MinTime, MaxTime);
    }

    // Update is called once per frame
    void Update()
    {
        if (LaserBeam.activeSelf == true)
        {
            Countdown -= Time.deltaTime;
            if (Countdown <= 0)
            {
                LaserBeam.SetActive(false);
                Countdown = Random.Range(MinTime, MaxTime);
                return;
            }
        }
        else
        {
            Countdown -= Time.deltaTime;
            if (Countdown <= 0)
            {
                LaserBeam.SetActive(true);
                Countdown = Random.Range(MinTimeOn, MaxTimeOn);
                return;
            }
        }
    }
}
