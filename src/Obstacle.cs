/*
 * Moves an obstacle across the screen in repeated passes between its start position and that
 * position mirrored about the camera's y. Each pass picks a random direction, sprite and hit
 * sound, and a start delay of up to half a second. Speed rises 5% per point of Game.Score, up to
 * 25 levels, and drops back when the score falls. A hit from a puck that has not yet collided
 * plays the sound and swaps in the matching scream sprite.
 */
using UnityEngine;

/* Obstacle */
public class Obstacle : MonoBehaviour
{
    public float BaseSpeed = 0.5f;
    
    private const int MaxSpeedLevel = 25;
    private Animator MyAnimator;
    private Animator ParentAnimator;
    
    private int SpeedLevel = 0;
    
    private Vector2 From;
    private Vector2 To;
    private float RelativePos = 0;
    
    public Sprite CollisionSprite;
    private int SpriteId;
    
    /// <summary>
    /// These static arrays are loaded once and shared; scream sprites are picked with the same
    /// SpriteId as the normal sprites, so they are matched by position in their folders.
    /// </summary>
    private static Sprite[] ScreamSprites;
    private static Sprite[] Sprites;
    private static AudioClip[] Sounds;
    
    private float MoveAt = 0;
    
    /* randomize */
    private void randomize()
    {
        if (Random.Range(0,2) == 0)
        {
            Vector2 temp = To;
			To = From;
			From = temp;
        }
        
        // Faces up (0 degrees) when moving upward, otherwise turns 180 degrees.
        transform.rotation = Quaternion.Euler(0f, 0f, From.y < To.y ? 0f : 180f);
        
        SpriteId = Random.Range(0, Sprites.Length);
        GetComponent<SpriteRenderer>().sprite = Sprites[SpriteId];
        
        audio.clip = Sounds[Random.Range(0, Sounds.Length)];
        
        MoveAt = Time.fixedTime + Random.Range(0f, 0.5f);
    }
    
    /* Start */
    private void Start()
    {
        if (Sprites == null)
            Sprites = Resources.LoadAll<Sprite>("ObstacleSprites");
        if (ScreamSprites == null)
            ScreamSprites = Resources.LoadAll<Sprite>("ObstacleSpritesScream");
        if (Sounds == null)
            Sounds = Resources.LoadAll<AudioClip>("HitSounds");
        
        From = transform.position;
        To = transform.position;
        // Mirrors the start about the camera's y, e.g. camera y 0 and start y -4 give a target y
        // of 4.
        To.y = 2.0f * Camera.main.transform.position.y - From.y;
        
        MyAnimator = GetComponent<Animator>();
        
        randomize();
    }
    
    /* OnCollisionEnter2D */
    public void OnCollisionEnter2D(Collision2D c)
    {
        Puck p = c.gameObject.GetComponent<Puck>();
        if (p != null && !p.Collided && audio != null)
        {
            audio.Play();
            GetComponent<SpriteRenderer>().sprite = ScreamSprites[SpriteId];
        }
    }
    
    /* Reset */
    private void Reset()
    {
        RelativePos = 0;
        randomize();
    }
    
    /* Update */
    private void Update()
    {
        // A lower score, such as 0 in a new round, resets the speed to 1 so it can be rebuilt
        // below.
        if (SpeedLevel > Game.Score)
        {
            SpeedLevel = 0;
            MyAnimator.speed = 1f;
        }
        
        // e.g. score 3 gives speed 1.05^3 ≈ 1.16; from score 25 on it stays at about 3.39.
        while (SpeedLevel < Mathf.Min(MaxSpeedLevel, Game.Score))
        {
            MyAnimator.speed *= 1.05f;
            ++SpeedLevel;
        }
        
        if (Time.fixedTime >= MoveAt)
        {
            // RelativePos goes from 0 to 1 in 1 / (BaseSpeed * speed) seconds, which is 2 seconds
            // at base speed 0.5 and speed 1.
            RelativePos += BaseSpeed * MyAnimator.speed * Time.deltaTime;
            transform.position = From + (To - From) * RelativePos;
        }
        
        if (RelativePos > 1)
            Reset();
    }
}
