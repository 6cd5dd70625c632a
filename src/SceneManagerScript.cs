/*
 * Loads a scene by name, replacing the current one; other scripts reach ChangeScene through the
 * object named SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManagerScript : MonoBehaviour
{
    // for changing scenes
    public void ChangeScene(string SceneName)
    {
        SceneManager.LoadScene(SceneName);
    }
}
