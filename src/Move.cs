/*
 * Moves the player through a CharacterController from forward input, yaw turning, gravity, jump,
 * sprint and crouch. All of it is skipped while the Stopped preference is "true", which PauseMenu,
 * TutorialScript and PlayerDie set. It also spawns the gun while GotGun is false, toggles firing
 * with the mouse and PlayerLight with T, and handles the level exit and deadly triggers through
 * PlayerDie and PlayerRevive.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
    CharacterController Control;

    // Movement
    [Space(25)]
    public float Gravity;
    [Space(15)]
    public float Speed;
    public float ShootingSpeed;
    public float Sprint;

    // Rotation
    [Space(15)]
    public float RotSpeed;
    public float ShootingRotSpeed;

    // Boost
    [Space(15)]
    public float JumpHeight; // Hight of jumps

    // Other Stuff
    [Space(15)]
    public float Kills;

    [Space(25)]
    public GameObject EnemyParticle;

    public Vector3 MoveDirection = Vector3.zero; // direction to be moved

    public GameObject Cam;

    /// <summary>
    /// These are the rates actually applied; Awake seeds them from RotSpeed and Speed, and mouse
    /// press and release swap them to the Shooting values and back.
    /// </summary>
    float RealRotSpeed;
    float RealSpeed;

    public GameObject PlayerGraphics;

    public bool GotGun;
    public GameObject Gun;
    public GameObject GunToInst;

    void Start()
    {
        // Pause and PlayerDie leave timeScale at 0, and it carries over scene loads, so a scene
        // with a player resumes normal time here.
        Time.timeScale = 1;
    }

    void Awake()
    {
        Cam = GameObject.FindGameObjectWithTag("MainCamera");
        RealRotSpeed = RotSpeed;
        RealSpeed = Speed;
        // Clearing Stopped lets a newly loaded or revived player move; in the tutorial,
        // TutorialScript writes it back to true every frame until its intro ends.
        PlayerPrefs.SetString("Stopped", "false");
    }

    // Update is called once per frame
    void Update()
    {
        // A gun is built only while GotGun is false and none exists; setting GotGun true destroys
        // the current gun.
        if (!GotGun)
        {
            if (Gun == null)
            {
                GameObject GunInst = Instantiate(GunToInst, transform.position + new Vector3(0.575f, 0, -0.45f), transform.rotation);
                GunData GunDataInst = GunInst.GetComponent<GunController>().GData;
                GunInst.transform.SetParent(transform);
                GunInst.transform.localScale = new Vector3(1, 1, 1);

                // These are set before the new gun's Start, which copies FullAmmo into Ammo, so it
                // starts with 25 rounds and a 0.15 second shot gap.
                GunDataInst.FullAmmo = 25;
                GunDataInst.TimeBetweenShots = 0.15f;
                GunDataInst.BulletSpeed = 15;
                GunDataInst.Owner = this.gameObject;
                Gun = GunInst;
                GunInst.tag = "PlayerGun";
            }
        }
        else
        {
            if (Gun != null)
            {
                Destroy(Gun);
            }
        }

        Control = GetComponent<CharacterController>();

        if (PlayerPrefs.GetString("Stopped") == "false")
        {
            // Horizontal x is always 0; turning uses the Horizontal axis instead. Gravity
            // accumulates in y across frames in the air and starts again from 0 when grounded.
            MoveDirection = new Vector3(0, (Control.isGrounded ? 0 : MoveDirection.y) - Gravity / 10 * Time.deltaTime, Input.GetAxisRaw("Vertical")); // 2nd channel maps to gravity

            if (Control.isGrounded && Input.GetKey(KeyCode.Space))
            {
                // Jumping overwrites this frame's gravity step, and the following airborne frames
                // subtract from JumpHeight.
                MoveDirection.y = JumpHeight;
            }

            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                MoveDirection.z *= Sprint;
            }

            Cam = GameObject.FindGameObjectWithTag("MainCamera");

            transform.Rotate(0, Input.GetAxis("Horizontal") * Time.deltaTime * RealRotSpeed, 0);

            if (Gun != null)
            {
                // Presses over UI elements don't start firing; a release anywhere stops it.
                if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    Gun.GetComponent<GunController>().IsFiring = true;
                    RealRotSpeed = ShootingRotSpeed;
                    RealSpeed = ShootingSpeed;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    Gun.GetComponent<GunController>().IsFiring = false;
                    RealRotSpeed = RotSpeed;
                    RealSpeed = Speed;
                }
            }

            if (Input.GetKeyDown(KeyCode.T))
            {
                GameObject PlayerLight = GameObject.Find("PlayerLight");

                PlayerLight.GetComponent<AudioSource>().Play();

                if (PlayerLight.GetComponent<Light>().enabled)
                {
                    PlayerLight.GetComponent<Light>().enabled = false;
                }
                else
                {
                    PlayerLight.GetComponent<Light>().enabled = true;
                }
            }

            if (Input.GetKey(KeyCode.LeftControl))
            {
                PlayerGraphics.transform.localScale = new Vector3(PlayerGraphics.transform.localScale.x, 0.5f, PlayerGraphics.transform.localScale.z);
                Control.height = 1;
                MoveDirection.z /= 2;
            }
            else
            {
                PlayerGraphics.transform.localScale = new Vector3(PlayerGraphics.transform.localScale.x, 1, PlayerGraphics.transform.localScale.z);
                Control.height = 2;
            }
            // With Vertical 1, Sprint 2, no crouch and RealSpeed 5, z becomes 1 * 2 * 5 / 10 = 1
            // unit this frame. Gravity 10 lowers y by 1 * deltaTime per airborne frame.
            MoveDirection.z *= RealSpeed / 10; // 3rd channel maps to speed
            // The result is kept in world space, and its y is read back next frame as the
            // accumulated fall; the player only yaws, so y passes through unchanged.
            MoveDirection = transform.TransformDirection(MoveDirection); // modifies movement direction according to BOTH speed and gravity
            Control.Move(MoveDirection);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "EndPos")
        {
            PlayerPrefs.SetInt("LevelToSpawn", GameObject.FindGameObjectWithTag("TheLevel").GetComponent<LevelInformation>().ThisLevel + 1);
            GameObject.Find("SceneManager").GetComponent<SceneManagerScript>().ChangeScene("Main");
        }

        if (col.gameObject.tag == "KillsPlayer" || col.gameObject.tag == "KillsBoth")
        {
            PlayerDie();
        }
    }

    public void PlayerDie()
    {
        GetComponent<AudioSource>().Play();
        GameObject.FindGameObjectWithTag("MainUI").GetComponent<PauseMenu>().PlayerDie();
        PlayerPrefs.SetString("Stopped", "true");
        Time.timeScale = 0f;
    }

    public void PlayerRevive()
    {
        Time.timeScale = 1;
        // The copy is made at the Spawn-tagged transform before this one is destroyed, and its own
        // Awake and Start reset Stopped and time for the new player.
        Instantiate(gameObject, GameObject.FindGameObjectWithTag("Spawn").transform.position, GameObject.FindGameObjectWithTag("Spawn").transform.rotation);
        PlayerPrefs.SetString("Stopped", "false");
        Destroy(gameObject);
    }
}
