/*
 * Repeats the texture along the z scale, so z scale 10 with repeatEvery 2 tiles it five times.
 */
using UnityEngine;

public class MaterialTiling : MonoBehaviour
{
    public float repeatEvery;

    void Start()
    {
        GetComponent<Renderer>().material.mainTextureScale = new Vector2(transform.localScale.z / repeatEvery, 1);
    }
}
