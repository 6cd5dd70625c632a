/*
 * Writes the Player's Move.Kills into this Text each frame; BulletController increments it when a
 * Player-owned bullet kills an enemy.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillCount : MonoBehaviour
{
    GameObject Player;

    // Update is called once per frame
    void Update()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        GetComponent<Text>().text = "Kills:  " + Player.GetComponent<Move>().Kills.ToString();
    }
}
