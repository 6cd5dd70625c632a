/*
 * Shows the player gun's ammo as "current / full" every frame and switches the text colour when
 * the magazine is empty. It also shows PressR only while the RejectSFX audio is playing, which
 * GunController starts when firing on an empty magazine.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoText : MonoBehaviour
{
    public GameObject PressR;

    public Color Normal;
    public Color Empty;

    void Update()
    {
        GetComponent<Text>().text = GameObject.FindGameObjectWithTag("PlayerGun").GetComponent<GunController>().Ammo.ToString() + " / " + GameObject.FindGameObjectWithTag("PlayerGun").GetComponent<GunController>().FullAmmo.ToString();

        if (GameObject.FindGameObjectWithTag("PlayerGun").GetComponent<GunController>().Ammo <= 0)
        {
            GetComponent<Text>().color = Empty;
        }
        else
        {
            GetComponent<Text>().color = Normal;
        }

        if (GameObject.Find("RejectSFX").GetComponent<AudioSource>().isPlaying)
        {
            PressR.SetActive(true);
        }
        else
        {
            PressR.SetActive(false);
        }
    }
}
