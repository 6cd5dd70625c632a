/*
 * Instantiates the level prefab indexed by the LevelToSpawn preference at the origin and moves End
 * along x to that level's DistBetweenStartEnd.
 */
using UnityEngine;

public class LevelSpawner : MonoBehaviour
{
    public GameObject[] LevelPrefabs;

    LevelInformation LI;

    public GameObject Spawn;
    public GameObject End;

    // Start is called before the first frame update
    void Start()
    {
        // With no stored value GetInt returns 0, so the first prefab loads; Move stores ThisLevel
        // + 1 on reaching EndPos.
        GameObject level = Instantiate(LevelPrefabs[PlayerPrefs.GetInt("LevelToSpawn")], new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0));
        LI = level.GetComponent<LevelInformation>();
        End.transform.position = new Vector3(LI.DistBetweenStartEnd, 0, 0);
    }
}
