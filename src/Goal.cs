/*
 * Rewards any trigger entry with one point, a full timer refill and a sound.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D c)
    {
        Game.Timer = Game.FullTimer;
        Game.Score++;
        audio.Play();
    }
}
