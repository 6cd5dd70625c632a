/*
 * Runs a two-second camera intro on start. The camera sits at a fixed viewpoint with the main
 * canvas hidden, then moves to the play position and the canvas returns. Until CameraOver is set,
 * Update writes Stopped "true" every frame so Move ignores input, overriding Move.Awake clearing
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    public bool CameraOver;

    public GameObject Cam;

    // Start is called before the first frame update
    void Start()
    {
        Cam = GameObject.FindGameObjectWithTag("MainCamera");
        StartCoroutine(CameraMoveAround());
    }

    void Update()
    {
        if (!CameraOver)
        {
            PlayerPrefs.SetString("Stopped", "true");
        }
    }

    public IEnumerator CameraMoveAround()
    {
        CamPos(0f, 1.5f, 5f);
        CamRot(22, 270, 0);
        GameObject.FindGameObjectWithTag("MainUI").GetComponent<PauseMenu>().MainCanvas.SetActive(false);

        // WaitForSeconds counts scaled time; Move.Start sets timeScale to 1, so this lasts two
        // seconds.
        yield return new WaitForSeconds(2);

        CameraOver = true;
        PlayerPrefs.SetString("Stopped", "false");
        CamPos(0, 0.75f, 0f);
        CamRot(12.5f, 90, 0);

        GameObject.FindGameObjectWithTag("MainUI").GetComponent<PauseMenu>().MainCanvas.SetActive(true);
    }

    public void CamPos(float x, float y, float z)
    {
        // CamPos sets the position relative to the camera's parent, while CamRot sets the world
        // rotation.
        Cam.transform.localPosition = new Vector3(x, y, z);
    }

    public void CamRot(float x, float y, float z)
    {
        Cam.transform.rotation = Quaternion.Euler(x, y, z);
    }
}
