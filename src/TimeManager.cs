using UnityEngine;

// Description: this manages the time scale for bullet time,
// and then overtime, gradually returns to normal speed
public class TimeManager : MonoBehaviour
{
    public float slowdownLength;

    void Update()
    {
        // Rises back to 1 over slowdownLength real seconds: length 2 from 0 takes 2 seconds.
        Time.timeScale += (1f / slowdownLength) * Time.unscaledDeltaTime; // overtime Time.timeScale returns to normal
        Time.timeScale = Mathf.Clamp(Time.timeScale, 0f, 1f); // values of 0 to 1
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
    }

    // sent from a script to change time scale
    public void DoSlowmotion(float slowdownFactor, float Length)
    {
        Time.timeScale = slowdownFactor;
        // Keeps physics steps proportional, 0.02 at normal speed; Update keeps it so as time
        // returns to 1.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        slowdownLength = Length;
    }
}
