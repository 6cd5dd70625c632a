/*
 * Escape toggles pause unless the death canvas is up. Pausing swaps MainCanvas for the pause panel
 * and sets timeScale and the Stopped preference that Move reads. PlayerDie shows the death canvas;
 * PlayerRevive hides it and hands off to the Player's Move.PlayerRevive, which restores time and
 * respawns. GoToMenu clears the pause state and loads the Start scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene reloads; GoToMenu clears it when leaving a paused scene.
    /// </summary>
    public static bool GameIsPaused = false;

    public GameObject pauseMenuUI;
    public GameObject MainCanvas;
    public GameObject DeathCanvas;

    void Update()
    {
        // The death-canvas check keeps Escape from restarting time while the player is dead, since
        // PlayerDie here leaves GameIsPaused unchanged.
        if (Input.GetKeyDown(KeyCode.Escape) && !DeathCanvas.activeSelf)
        {
            if (GameIsPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    public void Resume()
    {
        MainCanvas.SetActive(true);
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        GameIsPaused = false;
        PlayerPrefs.SetString("Stopped", "false");
    }

    public void Pause()
    {
        MainCanvas.SetActive(false);
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f;
        GameIsPaused = true;
        PlayerPrefs.SetString("Stopped", "true");
    }

    public void PlayerDie()
    {
        DeathCanvas.SetActive(true);
        MainCanvas.SetActive(false);
        pauseMenuUI.SetActive(false);
    }

    public void PlayerRevive()
    {
        DeathCanvas.SetActive(false);
        MainCanvas.SetActive(true);
        pauseMenuUI.SetActive(false);
        GameObject.FindGameObjectWithTag("Player").GetComponent<Move>().PlayerRevive();
    }

    public void GoToMenu()
    {
        PlayerPrefs.SetString("Stopped", "false");
        GameIsPaused = false;
        GameObject.Find("SceneManager").GetComponent<SceneManagerScript>().ChangeScene("Start");
    }
}
