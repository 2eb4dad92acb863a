/*
 * Launches a puck toward the object named "Goal" and fades it out once it has nearly stopped.
 * Shoot aims at a random angle within the goal collider's left edge, narrowed by the puck's radius
 * at each end. Update then watches the speed: below 1 the alpha drops by one per second, and the
 * object is destroyed at zero.
 */
using UnityEngine;

public class Puck : MonoBehaviour
{
    private bool Shot;
    private bool Fading;
    public  bool Collided;
    
    /* OnCollisionEnter2D */
    private void OnCollisionEnter2D(Collision2D c)
    {
        // Obstacle reads this so that only a puck's first contact makes an obstacle scream.
        Collided = true;
    }
    
    /* Shoot */
    public void Shoot()
    {
        GameObject goal = GameObject.Find("Goal");
        Vector2 point   = goal.transform.position;
        
        BoxCollider2D b = goal.collider2D as BoxCollider2D;
        
        float rad       = (collider2D as CircleCollider2D).radius;
        
        Vector2 origin, low, high, axis;
        float angle, force;
        
        origin  = new Vector2(transform.position.x, transform.position.y);
        low     = new Vector2(point.x + b.center.x - b.size.x / 2, point.y + b.center.y + b.size.y / 2 - rad) - origin;
        high    = new Vector2(point.x + b.center.x - b.size.x / 2, point.y + b.center.y - b.size.y / 2 + rad) - origin;
        axis    = new Vector2(0, 1);
        // Vector2.Angle is unsigned, and (sin, cos) of it always points along or to the right of
        // +y, so the aim only lands on targets on that side.
        angle   = Random.Range( Vector2.Angle(low, axis), Vector2.Angle(high, axis) ) * Mathf.Deg2Rad;
        force   = 150.0f;
        
        // Sets a speed of 150 units per second along the chosen direction.
        rigidbody2D.velocity = (new Vector2(Mathf.Sin(angle), Mathf.Cos(angle))) * force;
        Shot = true;
    }

    /* Update */
    private void Update()
    { 
        if (Fading)
        {
            Color col = GetComponent<SpriteRenderer>().color;
            col = new Color(col.r, col.g, col.b, Mathf.Clamp01(col.a - Time.deltaTime));
            if (col.a == 0)
                Destroy(gameObject);
            else
                GetComponent<SpriteRenderer>().color = col;
        }
        else if (Shot && rigidbody2D.velocity.magnitude < 1.0)
                Fading = true;
    }
}
