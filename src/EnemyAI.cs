/*
 * Steers the NavMeshAgent toward the Player's current position, but only while the PlayerLight
 * light is enabled, so switching it off leaves the last destination in place. EnemyDie spawns the
 * death particle and destroys the enemy; KillsEnemy or KillsBoth triggers call it.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    public GameObject EnemyParticle;

    public Vector3 EnemyTarget;

    public float Speed;

    void LateUpdate()
    {
        GameObject Player = GameObject.FindGameObjectWithTag("Player");
        EnemyTarget = Player.transform.position;

        if (GameObject.Find("PlayerLight").GetComponent<Light>().enabled)
        {
            GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(EnemyTarget);
        }
    }

    public void EnemyDie()
    {
        Instantiate(EnemyParticle, transform.position, EnemyParticle.transform.rotation);

        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "KillsEnemy" || col.gameObject.tag == "KillsBoth")
        {
            EnemyDie();
        }
    }
}
