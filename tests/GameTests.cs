/*
 * Plays the game end to end by passing input lines to Game.Run, then checks scenes, transforms,
 * UI, audio and saved settings. The constructor resets shared static state before each test: the
 * registered game, PlayerPrefs, mixer volume, time scale and fixed step, pause flag,
 * pointer-over-UI flag and held keys. xUnit builds a new instance per test, so without this reset
 * one test's state would leak into the next. Parallel runs are turned off by the assembly
 * attribute because all tests share those statics. StartGame, ShootUntilKill and Die set up the
 * situations most tests start from.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        Game.Register();
        PlayerPrefs.DeleteAll();
        // Volume 0 is what VolumeSliderShowsAndSetsTheMixersVolume expects the slider to read
        // first.
        Game.Mixer.SetFloat("Volume", 0);
        (Time.timeScale, Time.fixedDeltaTime, PauseMenu.GameIsPaused, Engine.PointerOverUI) = (1, 0.02f, false, false);
        Engine.SetKeys(new KeyCode[0]);
    }

    static void Run(string line) => Game.Run(line);
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// FindObjectOfType returns an engine Object, so the cast goes through object to let T be any
    /// component type without a generic constraint.
    /// </summary>
    static T Find<T>() => (T)(object)UnityEngine.Object.FindObjectOfType(typeof(T));
    static GameObject Tagged(string tag) => GameObject.FindGameObjectWithTag(tag);
    static Transform Player => Tagged("Player").transform;
    static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("Enemy");
    static PauseMenu UI => Find<PauseMenu>();

    /// <summary>
    /// laserOff disables the object named Laser so its beam cannot kill the player or enemies
    /// during movement and shooting tests.
    /// </summary>
    static void StartGame(bool laserOff = false)
    {
        Engine.LoadScene("Start");
        Run("click StartMenu.Play");
        if (laserOff) GameObject.Find("Laser").SetActive(false);
    }

    /// <summary>
    /// The loop fires at most 60 times and stops as soon as the shooter's Kills changes, so a miss
    /// ends the loop instead of hanging it.
    /// </summary>
    static void ShootUntilKill(Vector3 enemyAt)
    {
        Enemies[0].transform.position = enemyAt;
        float kills = Player.GetComponent<Move>().Kills;
        for (int i = 0; i < 60 && Player.GetComponent<Move>().Kills == kills; i++) Run("Mouse0");
        Run("");
    }

    /// <summary>
    /// Walks 5 units forward, waits up to 300 steps for an object tagged KillsBoth to appear, then
    /// walks 10 more steps into it.
    /// </summary>
    static void Die()
    {
        StartGame();
        Run("50 W");
        // Relies on a GameObject converting to false when none is found.
        for (int i = 0; i < 300 && !Tagged("KillsBoth"); i++) Run("");
        Run("10 W");
    }

    [Fact]
    public void StartMenuButtonsLoadTheirScenes()
    {
        StartGame();
        Assert.Equal("Main", Scene);
        Engine.LoadScene("Start");
        Run("click StartMenu.HowToPlay");
        Assert.Equal("Tutorial", Scene);
        Run("click PauseMenu.GoToMenu");
        // The slider is captured in the Tutorial scene so the final assert can check that loading
        // Start destroyed it.
        var slider = Find<Slider>();
        Run("click StartMenu.PressStart");
        Assert.Equal("Start", Scene);
        Assert.False(slider);
    }

    [Fact]
    public void VolumeSliderShowsAndSetsTheMixersVolume()
    {
        Engine.LoadScene("Start");
        Run("");
        Assert.Equal(0, Find<Slider>().value);
        // The trailing -20 is the value handed to VolumeChange.
        Run("click Settings.VolumeChange -20");
        Assert.True(Game.Mixer.GetFloat("Volume", out var volume) && volume == -20);
        Run("click StartMenu.PressStart");
        // The reloaded scene's new slider reads -20, so the value is kept in the mixer and not in
        // the scene.
        Assert.Equal(-20, Find<Slider>().value);
    }

    [Fact]
    public void StartSceneWipesSavedDataThenSetsDefaults()
    {
        // Console output is captured to check that the wipe logs "Reset!".
        var (stdout, output) = (Console.Out, new StringWriter());
        Console.SetOut(output);
        // A nonzero level makes the wipe back to 0 visible.
        PlayerPrefs.SetInt("LevelToSpawn", 1);
        Engine.LoadScene("Start");
        Run("");
        // stdout is restored before the asserts so a failure cannot leave it redirected for later
        // tests.
        Console.SetOut(stdout);
        Assert.Equal((0, 1f), (PlayerPrefs.GetInt("LevelToSpawn"), PlayerPrefs.GetFloat("MasterVolume")));
        Assert.Contains("Reset!", output.ToString());
    }

    [Fact]
    public void GameFromTheMenuSpawnsTheFirstLevelAndPlacesItsExit()
    {
        PlayerPrefs.SetInt("LevelToSpawn", 1);
        StartGame();
        // Level 0 spawns despite the 1 saved above, because the Start scene resets LevelToSpawn to
        // 0.
        Assert.Equal(0, Tagged("TheLevel").GetComponent<LevelInformation>().ThisLevel);
        Assert.Equal(12, GameObject.Find("EndPos").transform.position.x);
    }

    [Fact]
    public void WalkingSprintingCrouchingTurningAndJumping()
    {
        StartGame(laserOff: true);
        Run("50 W");
        // 50 steps of W cover 5 units along x, which is 0.1 per step.
        Assert.Equal(5, Player.position.x, 2);
        Run("25 S LeftShift");
        // Sprinting covers the same 5 units in 25 steps, twice the walking speed.
        Assert.Equal(0, Player.position.x, 2);
        Run("50 W LeftControl");
        // Crouched, 50 steps cover only 2.5 units, half speed.
        Assert.Equal(2.5, Player.position.x, 2);
        Assert.Equal((0.5f, 1f), (Player.GetComponent<Move>().PlayerGraphics.transform.localScale.y, Player.GetComponent<CharacterController>().height));
        Run("50 D");
        // Turning right for 50 steps takes the yaw from 90 to 180.
        Assert.Equal(180, Player.rotation.eulerAngles.y, 1);
        Run("10 W");
        // At yaw 180, forward is -z, so 10 steps of W move z to -1 while x stays at 2.5.
        Assert.Equal((2.5, -1), (Math.Round(Player.position.x, 2), Math.Round(Player.position.z, 2)));
        Run("10 S");
        Assert.Equal(0, Player.position.z, 2);
        Run("Space");
        Assert.True(Player.position.y > 0);
        // After 100 idle steps the jump has landed back at exactly 0.
        Run("100");
        Assert.Equal(0, Player.position.y);
        Player.position += new Vector3(0, 1, 0);
        Run("");
        // One step after being lifted to a height of 1, the player has dropped by less than 0.1.
        Assert.True(Player.position.y > 0.9f);
    }

    [Fact]
    public void CamerasFollowThePlayer()
    {
        StartGame();
        Run("30 W");
        var camera = Tagged("MainCamera").transform;
        // After 30 steps the player is at x 3 and the camera sits level with that x at height
        // 0.45.
        Assert.Equal((3, 0.45), (Math.Round(camera.position.x, 2), Math.Round(camera.position.y, 2)));
        Assert.Equal((15, 90), (Math.Round(camera.rotation.eulerAngles.x, 2), Math.Round(camera.rotation.eulerAngles.y, 2)));
        Run("25 D");
        // 25 steps of D add 45 degrees of yaw, 1.8 per step.
        Assert.Equal(135, camera.rotation.eulerAngles.y, 1);
        Assert.Equal((3, 30), (Math.Round(GameObject.Find("Minimap Camera").transform.position.x, 2), GameObject.Find("Minimap Camera").transform.position.y));
    }

    [Fact]
    public void FlashlightTurnsOffAndOnWithItsSound()
    {
        StartGame();
        var light = GameObject.Find("PlayerLight");
        Run("T");
        Assert.False(light.GetComponent<Light>().enabled);
        Assert.True(light.GetComponent<AudioSource>().isPlaying);
        // An empty step releases T; GetKeyDown needs the key absent in the previous step, so the
        // second T counts as a new press.
        Run("");
        Run("T");
        Assert.True(light.GetComponent<Light>().enabled);
    }

    [Fact]
    public void FrontDoorOpensAndExitOpensOnceEveryEnemyIsDead()
    {
        StartGame();
        Assert.True(GameObject.Find("FrontDoor").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("VaultOpen"));
        var exit = Tagged("EndDoor").GetComponent<Animator>();
        Assert.True(exit.GetCurrentAnimatorStateInfo(0).IsName("VaultClose"));
        // Enemies are killed over ten steps because spawners replace dead ones until their budget
        // is spent; the exit opens only after that.
        for (int i = 0; i < 10; i++)
        {
            foreach (var enemy in Enemies) enemy.GetComponent<EnemyAI>().EnemyDie();
            Run("");
        }
        Assert.True(exit.GetCurrentAnimatorStateInfo(0).IsName("VaultOpen"));
    }

    [Fact]
    public void PauseStopsTheGameAndMenuLeavesItUnpaused()
    {
        StartGame();
        Run("Escape");
        Assert.Equal((true, false, 0f), (UI.pauseMenuUI.activeSelf, UI.MainCanvas.activeSelf, Time.timeScale));
        Run("50 W");
        // Input is ignored while paused: 50 steps of W leave x at 0.
        Assert.Equal(0, Player.position.x);
        // Escape must be released for a step before a second Escape counts as a new press.
        Run("");
        Run("Escape");
        Assert.Equal((false, true, 1f), (UI.pauseMenuUI.activeSelf, UI.MainCanvas.activeSelf, Time.timeScale));
        Run("");
        Run("Escape");
        Run("click PauseMenu.Resume");
        Assert.Equal(1, Time.timeScale);
        Run("Escape");
        Run("click PauseMenu.GoToMenu");
        Run("click StartMenu.Play");
        // Going to the menu from pause and starting again leaves time running at 1, and Escape
        // still pauses afterwards.
        Assert.Equal(("Main", 1f), (Scene, Time.timeScale));
        Run("Escape");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void GunFiresCountsDownRejectsWhenEmptyAndReloads()
    {
        StartGame(laserOff: true);
        var gun = Tagged("PlayerGun").GetComponent<GunController>();
        var ammo = GameObject.Find("AmmoText").GetComponent<Text>();
        Run("");
        Assert.Equal(("25 / 25", 25), (ammo.text, gun.Ammo));
        Run("40 Mouse0");
        // Holding Mouse0 for 40 steps fires 5 rounds.
        Assert.Equal(20, gun.Ammo);
        Run("200 Mouse0");
        Assert.Equal("0 / 25", ammo.text);
        Assert.Equal(ammo.GetComponent<AmmoText>().Empty, ammo.color);
        // An empty magazine turns the ammo text to its Empty colour, plays the reject sound and
        // shows the PressR prompt.
        Assert.True(GameObject.Find("RejectSFX").GetComponent<AudioSource>().isPlaying && GameObject.Find("PressR"));
        Run("");
        Run("R");
        Assert.Equal(25, gun.Ammo);
        Assert.True(gun.GetComponent<AudioSource>().isPlaying);
        // No shot lands in the first 20 steps after R while the reload runs; one does within the
        // next 10.
        Run("20 Mouse0");
        Assert.Equal(25, gun.Ammo);
        Run("10 Mouse0");
        Assert.Equal(24, gun.Ammo);
    }

    [Fact]
    public void FullMagazineAndClicksOverTheUiChangeNothing()
    {
        StartGame();
        var gun = Tagged("PlayerGun");
        Run("R");
        // R with a full magazine plays no sound and no reload animation.
        Assert.False(gun.GetComponent<AudioSource>().isPlaying || gun.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("GunReload"));
        Run("click PauseMenu.Resume");
        Run("20");
        // A button click alone fires nothing, while one Mouse0 press followed by the same click
        // and wait below costs exactly one round.
        Assert.Equal(25, gun.GetComponent<GunController>().Ammo);
        Run("Mouse0");
        Run("click PauseMenu.Resume");
        Run("20");
        Assert.Equal(24, gun.GetComponent<GunController>().Ammo);
    }

    [Fact]
    public void BulletKillsAnEnemyAndCountsForItsShooter()
    {
        StartGame(laserOff: true);
        // The enemy is placed 4 units ahead on x, where shots from the start position reach it.
        ShootUntilKill(new Vector3(4, 0, 0));
        // The kill text puts two spaces after the colon.
        Assert.Equal("Kills:  1", GameObject.Find("KillCount").GetComponent<Text>().text);
        Assert.True(GameObject.Find("EnemyDeath(Clone)"));
        Run("30");
        // The death effect is gone within 30 steps.
        Assert.False(GameObject.Find("EnemyDeath(Clone)"));
    }

    [Fact]
    public void BulletFliesAtItsSpeedPassesItsOwnersTagAndExpires()
    {
        StartGame(laserOff: true);
        // Turning the flashlight off keeps enemies from chasing while the bullet is measured.
        Run("T");
        Run("Mouse0");
        Run("Mouse0");
        var bullet = GameObject.Find("Bullet(Clone)");
        var start = bullet.transform.position;
        // The player is put 2 units ahead in the bullet's path; the bullet must pass through its
        // owner's tag rather than stop.
        Player.position = start + bullet.transform.TransformDirection(Vector3.forward) * 2;
        Run("10");
        Assert.True(bullet);
        // 3 units covered in 10 steps, 0.3 per step.
        Assert.Equal(3, (bullet.transform.position - start).magnitude, 1);
        Run("40");
        // Within 40 more steps the bullet has destroyed itself.
        Assert.False(bullet);
    }

    [Fact]
    public void SpawnersKeepTheirEnemiesUpUntilTheBudgetIsSpent()
    {
        StartGame(laserOff: true);
        var spawner = Find<EnemySpawn>();
        Run("5");
        // Five steps are enough for the spawner to bring up its two enemies.
        Assert.Equal(2, spawner.EnemyParent.transform.childCount);
        Assert.True(spawner.PS.IsAlive() && spawner.theLight.enabled && spawner.Graphics.GetComponent<MeshRenderer>().material == spawner.Matts[0]);
        Enemies[0].GetComponent<EnemyAI>().EnemyDie();
        Run("2");
        // The dead enemy is replaced, keeping two, and the budget drops to 0.
        Assert.Equal((2, 0), (spawner.EnemyParent.transform.childCount, spawner.OverallMaxEnemy));
        foreach (var enemy in Enemies) enemy.GetComponent<EnemyAI>().EnemyDie();
        Run("2");
        Assert.False(spawner.theLight.enabled);
        // With the budget spent and no enemies left, the light goes off and the graphics switch to
        // the second material.
        Assert.Equal(spawner.Matts[1], spawner.Graphics.GetComponent<MeshRenderer>().material);
    }

    [Fact]
    public void EnemiesChaseOnlyWhileTheFlashlightIsOn()
    {
        StartGame(laserOff: true);
        Run("25");
        // With the light on, the enemy has moved to x 8 within 25 steps.
        Assert.Equal(8, Enemies[0].transform.position.x, 1);
        Run("T");
        Run("50 S");
        Run("250");
        // With the light off the enemy ends at x 0 while the player has backed to -5, so it does
        // not follow the player's later moves.
        Assert.Equal((0, -5), (Math.Round(Enemies[0].transform.position.x, 1), Math.Round(Player.position.x, 1)));
    }

    [Fact]
    public void LaserSwitchesAtRandomWithinItsRanges()
    {
        StartGame();
        var laser = Find<Laser>();
        Assert.False(laser.LaserBeam.activeSelf);
        int frames = 0, switches = 0;
        // frames counts steps since the last switch, and each step is 0.02 seconds.
        for (int i = 0; i < 1500; i++, frames++)
        {
            bool on = laser.LaserBeam.activeSelf;
            Run("");
            if (laser.LaserBeam.activeSelf == on) continue;
            // A switch after 100 steps has frames at 99, giving 2.0 seconds to check against that
            // state's range; resetting frames to -1 makes the loop's increment bring it back to 0.
            float seconds = (frames + 1) * 0.02f;
            // The 0.03 margin absorbs the rounding to whole 0.02-second steps.
            Assert.InRange(seconds, on ? laser.MinTimeOn : laser.MinTime, (on ? laser.MaxTimeOn : laser.MaxTime) + 0.03f);
            (frames, switches) = (-1, switches + 1);
        }
        // 1500 steps are 30 seconds, and at least 8 switches must happen in that time.
        Assert.True(switches >= 8);
    }

    [Fact]
    public void BeamKillsThePlayerAndStopsTheGame()
    {
        Die();
        // Death shows the death canvas, hides the main canvas and freezes time at 0.
        Assert.Equal((true, false, false, 0f), (UI.DeathCanvas.activeSelf, UI.MainCanvas.activeSelf, UI.pauseMenuUI.activeSelf, Time.timeScale));
        Assert.True(Player.GetComponent<AudioSource>().isPlaying);
        var at = Player.position;
        Run("20 W");
        Run("Escape");
        Run("");
        Run("Escape");
        Run("20 W");
        // While dead, W does not move the player and Escape does not open the pause menu.
        Assert.Equal((at, 0f, false), (Player.position, Time.timeScale, UI.pauseMenuUI.activeSelf));
    }

    [Fact]
    public void BeamKillsAnEnemy()
    {
        StartGame();
        while (!Tagged("KillsBoth")) Run("");
        // Once the beam exists, the enemy is moved onto it and must die within one step.
        Enemies[0].transform.position = Tagged("KillsBoth").transform.position;
        Run("");
        Assert.True(GameObject.Find("EnemyDeath(Clone)"));
    }

    [Fact]
    public void ReviveBringsACopyOfThePlayerBackAtSpawn()
    {
        Die();
        var old = Tagged("Player");
        old.GetComponent<Move>().Kills = 2;
        Run("click PauseMenu.PlayerRevive");
        Assert.False(old);
        // The revived player is a new object at the origin that keeps the old Kills of 2, and time
        // runs again.
        Assert.Equal((Vector3.zero, 2f, 1f, true), (Player.position, Player.GetComponent<Move>().Kills, Time.timeScale, UI.MainCanvas.activeSelf));
        GameObject.Find("Laser").SetActive(false);
        ShootUntilKill(new Vector3(3, 0, 0));
        // The kill raises Kills from 2 to 3, so it counts for the revived player.
        Assert.Equal(3, Player.GetComponent<Move>().Kills);
    }

    [Fact]
    public void ReachingTheEndLoadsTheNextLevel()
    {
        StartGame(laserOff: true);
        Run("130 W");
        // 130 steps of W reach 13 units, past the exit at 12, so level 1 is saved and spawned.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("LevelToSpawn"), Tagged("TheLevel").GetComponent<LevelInformation>().ThisLevel));
        // Level 1 places its exit at x 16, compared with 12 for level 0.
        Assert.Equal(16, GameObject.Find("EndPos").transform.position.x);
    }

    [Fact]
    public void TutorialShowsTheIntroThenHandsOver()
    {
        Engine.LoadScene("Start");
        Run("click StartMenu.HowToPlay");
        var camera = Tagged("MainCamera").transform;
        // The intro camera sits behind and above, facing back at yaw 270 with a 22-degree pitch.
        Assert.Equal((new Vector3(0, 1.5f, 5), new Vector3(22, 270, 0)), (camera.localPosition, Round(camera.rotation.eulerAngles)));
        Run("90 W");
        // For the first 90 steps input does not move the player and the main canvas stays hidden.
        Assert.Equal((0f, false), (Player.position.x, UI.MainCanvas.activeSelf));
        Run("20 W");
        // Within 20 more steps the camera switches to its play position and the canvas appears.
        Assert.Equal((new Vector3(0, 0.75f, 0), new Vector3(12.5f, 90, 0), true), (camera.localPosition, Round(camera.rotation.eulerAngles), UI.MainCanvas.activeSelf));
        Assert.True(Player.position.x > 0);
    }

    /// <summary>
    /// Rounding to one decimal keeps float noise from eulerAngles out of the equality checks.
    /// </summary>
    static Vector3 Round(Vector3 v) => new((float)Math.Round(v.x, 1), (float)Math.Round(v.y, 1), (float)Math.Round(v.z, 1));

    [Fact]
    public void BulletTimeSlowsThenReturnsToNormal()
    {
        Engine.LoadScene("Start");
        new GameObject("TimeManager").AddComponent<TimeManager>().DoSlowmotion(0.5f, 1);
        // The fixed step is scaled with time: 0.02 × 0.5 gives 0.01.
        Assert.Equal((0.5f, 0.01f), (Time.timeScale, Time.fixedDeltaTime));
        Run("10");
        // The time scale climbs 0.02 per step, from 0.5 to 0.7 in 10 steps.
        Assert.Equal(0.7, Time.timeScale, 3);
        Run("20");
        // After 20 more steps both values are back at their normal 1 and 0.02.
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
    }

    [Fact]
    public void RotatorTurnsAndFloorTilesAlongItsLength()
    {
        StartGame();
        Run("49");
        // After 49 steps the fan has turned to a yaw of 90.
        Assert.Equal(90, GameObject.Find("Fan").transform.rotation.eulerAngles.y, 1);
        // The floor's texture is tiled 6 times along its length.
        Assert.Equal(6, GameObject.Find("Floor").GetComponent<MeshRenderer>().material.mainTextureScale.x);
    }
}
