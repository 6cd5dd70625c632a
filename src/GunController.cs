/*
 * Fires bullets from the FirePoint-tagged object while IsFiring is set. It fires at most once per
 * TimeBetweenShots, only with ammo left and outside the GunReload animation state, and writes the
 * owner, speed and damage into each bullet's BulletInfo. An empty magazine plays RejectSFX
 * instead. Outside reloads the Animator is disabled and the player's gun aims at the cursor. R or
 * Reload() re-enables the Animator, plays GunReload and refills Ammo at once. Move fills GData
 * right after Instantiate, before Start copies FullAmmo into Ammo.
 */
using UnityEngine;

[System.Serializable]
public class GunData
{
    public GameObject Owner;
    public float BulletSpeed;
    public float TimeBetweenShots;
    public int FullAmmo;
}

public class GunController : MonoBehaviour
{
    public bool IsFiring;
    public float ShotCounter;
    public GameObject firePoint; // self explanitory

    public int Ammo;
    public int FullAmmo;

    Animator animator;
    
    public GunData GData; // Info & Data about gun
    public GameObject bullet; // Bullet Prefab

    // Start is called before the first frame update
    void Start()
    {
        FullAmmo = GData.FullAmmo;
        Ammo = FullAmmo;

        animator = GetComponent<Animator>();
    }

    void FixedUpdate()
    {
        firePoint = GameObject.FindGameObjectWithTag("FirePoint");
        // IsFiring = the bool for if the gun should fire or not
        if (IsFiring)
        {
            if (ShotCounter <= 0)
            {
                if (Ammo > 0)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("GunReload"))
                    {
                        // The cooldown is set on firing and reduced below in the same step. With
                        // 0.15 and a 0.02 fixed step it reads 0.13, 0.11 … 0.01, then fires again
                        // on the 8th step after, about every 0.16 seconds.
                        ShotCounter = GData.TimeBetweenShots;

                        GameObject BulletInst = Instantiate(bullet, firePoint.transform.position, firePoint.transform.rotation); // instantiates a bulet
                        BulletInst.GetComponent<BulletController>().BI.BulletOwner = GData.Owner;
                        BulletInst.GetComponent<BulletController>().BI.Speed = GData.BulletSpeed;
                        BulletInst.GetComponent<BulletController>().BI.Damage = 5;

                        Ammo -= 1;
                    }
                }
                else
                {
                    // Checking isPlaying first stops held fire on an empty gun from restarting the
                    // clip every step; AmmoText shows PressR while it plays.
                    if (!GameObject.Find("RejectSFX").GetComponent<AudioSource>().isPlaying)
                    {
                        GameObject.Find("RejectSFX").GetComponent<AudioSource>().Play();
                    }
                }
            }
        }

        if (ShotCounter > 0)
        {
            ShotCounter -= Time.deltaTime;
        }

        animator = GetComponent<Animator>();
        // Outside the reload state, the player-owned gun turns toward the point 5 units in front
        // of the camera under the cursor, and the Animator is disabled; Reload enables it again
        // before checking the state.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("GunReload"))
        {
            if (GData.Owner == GameObject.FindGameObjectWithTag("Player") && GData.Owner != null && GameObject.FindGameObjectWithTag("MainCamera") != null)
                transform.LookAt(GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 5)));
            animator.enabled = false;
        }

        if (Input.GetKeyDown(KeyCode.R) && GData.Owner == GameObject.FindGameObjectWithTag("Player"))
        {
            Reload();
        }
    }

    public void Reload()
    {
        animator = GetComponent<Animator>();
        animator.enabled = true;
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("GunReload"))
        {
            // A full magazine skips the reload, so R at 25 of 25 plays neither the animation nor
            // the sound.
            if (Ammo != FullAmmo)
            {
                animator.Play("GunReload");
                Ammo = FullAmmo;
                Debug.Log("RELOADED!!!!");
                GetComponent<AudioSource>().Play();
            }
        }
    }
}
