using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// This is for the start menu
public class StartMenu : MonoBehaviour
{
    // The main canvas object
    public GameObject MainCanvas;

    public void PressStart()
    {
        // change scene
        MainCanvas.GetComponent<SceneManagerScript>().ChangeScene("Start");
    }

    public void Play()
    {
        // change scene
        MainCanvas.GetComponent<SceneManagerScript>().ChangeScene("Main");
    }

    public void HowToPlay()
    {
        // change scene
        MainCanvas.GetComponent<SceneManagerScript>().ChangeScene("Tutorial");
    }
}
