/*
 * Swinging hazard that rotates back and forth about the z axis between minZ and maxZ and deals 20
 * damage with knockback on player contact.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour
{
    public float speed = 100;
    public float minZ;
    public float maxZ;
    private float z;
    
    void Start()
    {
        // Random.Range(0, 2) on integers gives 0 or 1, so the starting swing direction is a coin
        // flip.
        speed *= Random.Range(0,2)>0 ? -1 : 1; 
    }

    void Update()
    {
        z += Time.deltaTime * speed;

        transform.rotation = Quaternion.AngleAxis(z,Vector3.forward);

        if(z<minZ)
        {
            speed = Mathf.Abs(speed);
        }

        // The angle can overshoot a limit by one frame's step before the speed sign flips.
        if (z>maxZ)
        {
            speed = -Mathf.Abs(speed);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            PlayerHealthController.instance.TakeDamage(20);
            PlayerMovementController.instance.MakePlayerKnockback();
        }
    }
}
