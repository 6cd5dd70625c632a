// The host's part, in place of the Unity editor and player: puts the game's scenes together in code,
// runs frames from input lines and prints what a player would see.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Volume is seeded because the stub mixer's SetFloat refuses a name not already in exposed;
    /// Status reads it back with GetFloat.
    /// </summary>
    public static readonly AudioMixer Mixer = new() { exposed = { ["Volume"] = 0 } };
    /// <summary>
    /// Set by each BuildMain and read by Status, so after a scene reload they hold the newest
    /// scene's objects.
    /// </summary>
    static Text ammo, kills;
    static GameObject pressR;
    static Slider slider;

    /// <summary>
    /// Reads until standard input ends; a line that throws is reported on standard error together
    /// with the line itself, and the status is printed after it anyway.
    /// </summary>
    static void Main()
    {
        Register();
        Engine.LoadScene("Start");
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try { Run(line); }
            catch (Exception e) { Console.Error.WriteLine($"{line}: {e.Message}"); }
            Console.WriteLine(Status());
        }
    }

    public static void Register()
    {
        Engine.AddScene("Start", BuildStart);
        Engine.AddScene("Main", () => BuildMain(false));
        Engine.AddScene("Tutorial", () => BuildMain(true));
    }

    /// <summary>One input line: "[N] [KEY ...]", or "click Type.Method [number]": the mouse pressed and
    /// released over the UI in two frames.</summary>
    public static void Run(string line)
    {
        // An empty line gives no words and runs one frame with no keys held.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.FirstOrDefault() == "click")
        {
            // name[0] is looked up in the assembly that holds Move; GetType with true throws for
            // an unknown type, and a type with no live component gives a null target.
            var name = words[1].Split('.');
            var target = UnityEngine.Object.FindObjectOfType(typeof(Move).Assembly.GetType(name[0], true));
            // Each later word becomes a boxed float, so "click T.M 0.5" calls M(0.5f).
            var args = words.Skip(2).Select(w => (object)float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            // The method runs before the two frames, so its effects are already in place when
            // those frames see the press.
            target.GetType().GetMethod(name[1]).Invoke(target, args);
            // The stub's EventSystem.IsPointerOverGameObject returns this flag, so both frames see
            // the pointer over the UI; it is cleared after them.
            Engine.PointerOverUI = true;
            // Mouse0 is held for one 0.02 s frame and released in the next.
            Engine.SetKeys(new[] { KeyCode.Mouse0 });
            Engine.Frame(0.02f);
            Engine.SetKeys(new KeyCode[0]);
            Engine.Frame(0.02f);
            Engine.PointerOverUI = false;
            return;
        }
        // "30 W" runs 30 frames with W held; without a leading integer, as in "W", one frame runs.
        int frames = words.Length > 0 && int.TryParse(words[0], out var n) ? n : 1;
        // Only leading words that begin with a digit are skipped; any other word must name a
        // KeyCode or Enum.Parse throws. The keys stay held until a later line replaces them.
        Engine.SetKeys(words.SkipWhile(w => char.IsDigit(w[0])).Select(Enum.Parse<KeyCode>));
        // Each frame passes 0.02 s of unscaled time, which Engine.Frame scales by Time.timeScale.
        for (int i = 0; i < frames; i++) Engine.Frame(0.02f);
    }

    public static string Status()
    {
        var scene = SceneManager.GetActiveScene().name;
        // The Start scene shows only the slider and the mixer's Volume; other scenes need active
        // objects tagged Player, MainCamera and MainUI.
        if (scene == "Start")
        {
            Mixer.GetFloat("Volume", out var volume);
            return $"Start | volume slider {slider.value} mixer {volume}";
        }
        var player = GameObject.FindGameObjectWithTag("Player").transform;
        var camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
        var ui = GameObject.FindGameObjectWithTag("MainUI").GetComponent<PauseMenu>();
        // The level templates sit under the inactive Prefabs object, and these lookups only see
        // active objects, so level and door print blank until an active object with that tag
        // exists.
        var level = GameObject.FindGameObjectWithTag("TheLevel");
        var door = GameObject.FindGameObjectWithTag("EndDoor")?.GetComponent<Animator>();
        var ammoText = ammo.GetComponent<AmmoText>();
        // The canvas reported is the first active one of death, pause and main; laser is on while
        // any active object is tagged KillsBoth.
        return $"{scene} level {level?.GetComponent<LevelInformation>().ThisLevel}"
            + $" | player {player.position} facing {player.rotation.eulerAngles.y:F0}"
            + $" | camera {camera.position} angles {Angles(camera.rotation)}"
            + $" | ammo {ammo.text} {(ammo.color.Equals(ammoText.Empty) ? "empty" : "normal")}{(pressR.activeInHierarchy ? " Press R" : "")}"
            + $" | {kills.text} | canvas {(ui.DeathCanvas.activeSelf ? "death" : ui.pauseMenuUI.activeSelf ? "pause" : ui.MainCanvas.activeSelf ? "main" : "none")}"
            + $" | enemies {GameObject.FindGameObjectsWithTag("Enemy").Length}"
            + $" | exit {GameObject.Find("EndPos").transform.position} {(door == null ? "" : door.GetCurrentAnimatorStateInfo(0).IsName("VaultOpen") ? "open" : "closed")}"
            + $" | light {(GameObject.Find("PlayerLight").GetComponent<Light>().enabled ? "on" : "off")}"
            + $" | laser {(GameObject.FindGameObjectWithTag("KillsBoth") ? "on" : "off")} | time {Time.timeScale}";
    }

    static string Angles(Quaternion q)
    {
        var e = q.eulerAngles;
        return $"({e.x:F1}, {e.y:F1}, {e.z:F1})";
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are offsets in the parent's space, or
    /// world coordinates when there is no parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent?.transform);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static AudioSource Sound(GameObject g, float seconds)
    {
        var source = g.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = g.name, length = seconds };
        return source;
    }

    static void BuildStart()
    {
        var canvas = Make("Canvas");
        canvas.AddComponent<SceneManagerScript>();
        canvas.AddComponent<StartMenu>().MainCanvas = canvas;
        var settings = Make("Settings").AddComponent<Settings>();
        settings.VolumeSlide = slider = Make("VolumeSlider", canvas).AddComponent<Slider>();
        settings.AMixer = Mixer;
        var reset = Make("ResetData").AddComponent<ResetData>();
        reset.DeleteAllData = reset.SetDefaults = true;
    }

    /// <summary>
    /// Prefabs is made inactive before its children are added, and the stub only wakes and updates
    /// active objects, so the bullet, gun, death effect, enemy and both levels stay dormant
    /// templates that scripts get as references.
    /// </summary>
    static void BuildMain(bool tutorial)
    {
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        var bullet = Make("Bullet", prefabs);
        bullet.AddComponent<BulletController>().TimeLeft = 1;
        bullet.AddComponent<Collider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        var gun = Make("Gun", prefabs);
        gun.AddComponent<GunController>().bullet = bullet;
        // In the stub Animator the GunReload state returns to the default state after 0.5 s of
        // scaled time.
        gun.AddComponent<Animator>().lengths["GunReload"] = 0.5f;
        Sound(gun, 0.5f);
        Make("FirePoint", gun, "FirePoint", z: 0.5f);
        var effect = Make("EnemyDeath", prefabs);
        effect.AddComponent<ParticleSystem>().duration = 0.5f;
        effect.AddComponent<ParticleHandler>();
        var enemy = Make("Enemy", prefabs, "Enemy");
        enemy.AddComponent<EnemyAI>().EnemyParticle = effect;
        enemy.AddComponent<NavMeshAgent>().speed = 2;
        enemy.AddComponent<Collider>().size = new Vector3(1, 2, 1);
        var levels = new[] { Level(prefabs, 0, 12, enemy), Level(prefabs, 1, 16, enemy) };

        if (tutorial) Make("Tutorial").AddComponent<TutorialScript>();
        Make("SceneManager").AddComponent<SceneManagerScript>();
        Make("EventSystem").AddComponent<EventSystem>();
        var baker = Make("NavMeshBaker");
        baker.AddComponent<NavMeshBaker>().Surfaces = new[] { baker.AddComponent<NavMeshSurface>() };
        var spawn = Make("Spawn", tag: "Spawn");
        spawn.transform.rotation = Quaternion.Euler(0, 90, 0);
        var end = Make("EndPos");
        // A 1 by 2 by 4 trigger, so an object whose collider first overlaps it gets OnTriggerEnter
        // in the stub's physics step.
        var endBox = end.AddComponent<Collider>();
        endBox.isTrigger = true;
        endBox.size = new Vector3(1, 2, 4);
        var spawner = Make("LevelSpawner").AddComponent<LevelSpawner>();
        (spawner.LevelPrefabs, spawner.Spawn, spawner.End) = (levels, spawn, end);

        var player = Make("Player", tag: "Player");
        player.transform.rotation = spawn.transform.rotation;
        player.AddComponent<CharacterController>();
        var move = player.AddComponent<Move>();
        (move.Gravity, move.Speed, move.ShootingSpeed, move.Sprint) = (10, 1, 0.5f, 2);
        (move.RotSpeed, move.ShootingRotSpeed, move.JumpHeight) = (90, 45, 0.2f);
        (move.GunToInst, move.EnemyParticle, move.PlayerGraphics) = (gun, effect, Make("PlayerGraphics", player));
        Sound(player, 1);
        var light = Make("PlayerLight");
        light.AddComponent<Light>();
        Sound(light, 0.2f);
        Sound(Make("RejectSFX"), 0.5f);
        // In the tutorial the camera is a child of the player with zero local offset and no
        // CameraFollow, so it moves and turns with the player from then on.
        var camera = Make("Main Camera", tutorial ? player : null, "MainCamera");
        camera.AddComponent<Camera>();
        if (!tutorial) camera.AddComponent<CameraFollow>();
        var minimap = Make("Minimap Camera", y: 30);
        minimap.transform.rotation = Quaternion.Euler(90, 0, 0);
        minimap.AddComponent<Camera>();
        minimap.AddComponent<MinimapCam>();

        // The pause and death canvases start hidden, so Status first reports canvas main.
        var ui = Make("MainUI", tag: "MainUI").AddComponent<PauseMenu>();
        ui.MainCanvas = Make("MainCanvas", ui.gameObject);
        ui.pauseMenuUI = Make("PauseCanvas", ui.gameObject);
        ui.DeathCanvas = Make("DeathCanvas", ui.gameObject);
        ui.pauseMenuUI.SetActive(false);
        ui.DeathCanvas.SetActive(false);
        var ammoText = Make("AmmoText", ui.MainCanvas);
        ammo = ammoText.AddComponent<Text>();
        // Status compares the ammo text's color with Empty (red) and shows Press R while the
        // PressR child is active in the hierarchy.
        var hud = ammoText.AddComponent<AmmoText>();
        (hud.Normal, hud.Empty, hud.PressR) = (new Color(1, 1, 1), new Color(1, 0, 0), pressR = Make("PressR", ammoText));
        var killCount = Make("KillCount", ui.MainCanvas);
        kills = killCount.AddComponent<Text>();
        killCount.AddComponent<KillCount>();
    }

    /// <summary>
    /// One level template laid out along local x, from the front door at -1 to the exit door at
    /// length + 1; for length 12 the enemy spawner is at 9, and the laser, fan and floor are at 6.
    /// OverallMaxEnemy is 3 for level 0 and 4 for level 1.
    /// </summary>
    static GameObject Level(GameObject prefabs, int index, float length, GameObject enemy)
    {
        var level = Make("Level" + index, prefabs, "TheLevel");
        var info = level.AddComponent<LevelInformation>();
        (info.ThisLevel, info.DistBetweenStartEnd) = (index, length);
        var exit = Make("ExitDoor", level, "EndDoor", length + 1);
        exit.AddComponent<DoorController>();
        exit.AddComponent<Animator>();
        var front = Make("FrontDoor", level, x: -1);
        front.AddComponent<FrontDoor>();
        front.AddComponent<Animator>();

        var spawnerObject = Make("EnemySpawn", level, x: length - 3);
        var spawner = spawnerObject.AddComponent<EnemySpawn>();
        (spawner.MaxEnemy, spawner.OverallMaxEnemy, spawner.EnemyToSpawn) = (2, 3 + index, enemy);
        spawner.EnemyParent = Make("EnemyParent", spawnerObject);
        spawner.Graphics = Make("Graphics", spawnerObject);
        spawner.Graphics.AddComponent<MeshRenderer>();
        spawner.PS = spawnerObject.AddComponent<ParticleSystem>();
        spawner.theLight = spawnerObject.AddComponent<Light>();
        spawner.Matts = new[] { new Material { name = "Active" }, new Material { name = "Spent" } };

        var laser = Make("Laser", level, x: length / 2).AddComponent<Laser>();
        (laser.MinTime, laser.MaxTime, laser.MinTimeOn, laser.MaxTimeOn) = (2, 4, 1, 2);
        laser.LaserBeam = Make("LaserBeam", laser.gameObject, "KillsBoth");
        var beam = laser.LaserBeam.AddComponent<Collider>();
        (beam.isTrigger, beam.size) = (true, new Vector3(0.2f, 3, 8));
        Make("Fan", level, x: length / 2, y: 3).AddComponent<Rotator>().YSpeed = 90;
        var floor = Make("Floor", level, x: length / 2);
        floor.transform.localScale = new Vector3(4, 1, length);
        floor.AddComponent<MeshRenderer>().material = new Material { name = "Floor" };
        floor.AddComponent<MaterialTiling>().repeatEvery = 2;
        return level;
    }
}
