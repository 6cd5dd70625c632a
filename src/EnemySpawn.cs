/*
 * Keeps up to MaxEnemy live enemies under EnemyParent, spawning one per frame while the overall
 * budget OverallMaxEnemy lasts. Active stays true while budget remains and turns false once it is
 * spent and no children are left. Active picks Matts[0] with particles and light on, or Matts[1]
 * with the light off.
 */
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
    public int MaxEnemy;
    public int OverallMaxEnemy;
    public int CurrentEnemy;

    public GameObject EnemyToSpawn;
    public GameObject EnemyParent;

    public GameObject Graphics;
    public ParticleSystem PS;

    public Light theLight;
    public Material[] Matts;

    public bool Active;

    // Update is called once per frame
    void Update()
    {
        // The live count is EnemyParent's child count, so an enemy removed by any means frees a
        // slot. With MaxEnemy 3 and 2 children, one enemy spawns this frame.
        CurrentEnemy = EnemyParent.transform.childCount;

        if (OverallMaxEnemy > 0)
        {
            if (CurrentEnemy < MaxEnemy)
            {
                SpawnEnemy();
            }
            Active = true;
        }
        else
        {
            if (CurrentEnemy <= 0)
            {
                Active = false;
            }
        }

        if (Active)
        {
            Graphics.GetComponent<MeshRenderer>().material = Matts[0];
            PS.Play();
            theLight.enabled = true;
        }
        else
        {
            Graphics.GetComponent<MeshRenderer>().material = Matts[1];
            theLight.enabled = false;
        }
    }

    public void SpawnEnemy()
    {
        GameObject ETS = Instantiate(EnemyToSpawn, transform.position, transform.rotation);
        ETS.transform.SetParent(EnemyParent.transform);
        // Each spawn spends one unit of budget, so OverallMaxEnemy 5 yields at most five enemies
        // from this spawner.
        OverallMaxEnemy -= 1;
    }
}
