/*
 * Moves a spawned bullet straight ahead at the speed GunController writes into BI, after aiming it
 * from the fire point at whatever the cursor's ray hits. On touching anything that doesn't share
 * its owner's tag, it records the hit, kills Enemy-tagged objects through EnemyAI.EnemyDie,
 * credits the Player's Move.Kills, and destroys itself. Otherwise TimeLeft bounds its lifetime.
 */
using UnityEngine;

[System.Serializable]
public class BulletInfo
{
    public GameObject BulletOwner;
    public GameObject BulletHit;
    public float Damage;
    public float Speed;
}

public class BulletController : MonoBehaviour
{
    float Speed;
    public float TimeLeft;
    public BulletInfo BI;

    // Start is called before the first frame update
    void Start()
    {
        // This first aim is at a point 5 units in front of the camera under the cursor, and it
        // remains the heading when the 500-unit raycast below hits nothing.
        transform.LookAt(GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 5)));
        transform.position = GameObject.FindGameObjectWithTag("FirePoint").transform.position;

        Ray ray = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        RaycastHit rayHit;

        if (Physics.Raycast(ray, out rayHit, 500))
        {
            Debug.DrawLine(ray.origin, rayHit.point);
            transform.LookAt(rayHit.point);
        }
    }

    // Update is called once per frame
    void Update()
    {
        TimeLeft -= Time.deltaTime;
        if (TimeLeft <= 0)
        {
            Destroy(gameObject);
        }
        // Speed is re-read from BI every frame, so the value GunController writes just after
        // Instantiate is the one used.
        Speed = BI.Speed;

        transform.Translate(Vector3.forward * Speed * Time.deltaTime);
    }

    void OnCollisionEnter(Collision col)
    {
        // Hits on objects with the owner's own tag are ignored, so a Player bullet passes through
        // the player, and an ownerless bullet never reacts.
        if (BI.BulletOwner != null && col.gameObject.tag != BI.BulletOwner.tag)
        { 
            BI.BulletHit = col.gameObject;

            if (col.gameObject.tag == "Enemy")
            {
                col.gameObject.GetComponent<EnemyAI>().EnemyDie();

                if (BI.BulletOwner.tag == "Player")
                {
                    BI.BulletOwner.GetComponent<Move>().Kills += 1;
                }
            }
            Destroy(gameObject);
        }
    }
}
