using UnityEngine;

public class ResetData : MonoBehaviour
{
    public bool DeleteAllData;

    public bool SetDefaults;

    // Start is called before the first frame update
    void Start()
    {
        if (DeleteAllData)
        {
            // Runs before defaults, so SetDefaults restores volume after a wipe.
            PlayerPrefs.DeleteAll();
        }

        if (SetDefaults)
        {
            PlayerPrefs.SetFloat("MasterVolume", 1f);
        }

        Debug.Log("Reset!");
    }
}
