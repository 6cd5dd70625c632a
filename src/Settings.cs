/*
 * Sets the volume slider from the mixer's exposed Volume parameter, and VolumeChange writes slider
 * changes back to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class Settings : MonoBehaviour
{
    public Slider VolumeSlide;
    public AudioMixer AMixer;

    public void Start()
    {
        float value;
        AMixer.GetFloat("Volume", out value);
        VolumeSlide.value = value;
    }

    public void VolumeChange(float volume)
    {
        AMixer.SetFloat("Volume", volume);
    }
}
