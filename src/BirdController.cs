/*
 * Bird that loops through a list of waypoints, flying to each at birdMovementSpeed and then idling
 * for birdWaitTime before heading to the next.
 */
using UnityEngine;

public class BirdController : MonoBehaviour
{
    public Transform[] positions;
    private Animator anim;
    public float birdMovementSpeed;
    public float birdWaitTime;
    private float birdWaitTimeCounter;
    private int birdPositionIndex;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        foreach(Transform position in positions)
        {
            // The waypoints are detached so they stay fixed in the world instead of moving with
            // the bird.
            position.parent = null;
        }
    }
    
    void Start()
    {
        birdPositionIndex = 0;
        transform.position = positions[birdPositionIndex].position;
    }

    void Update()
    {
        if(birdWaitTimeCounter > 0)
        {
            birdWaitTimeCounter -= Time.deltaTime;
            anim.SetBool("isFlying", false);
        }
        else
        {
            Vector3 direction = positions[birdPositionIndex].position - transform.position;

            // When the target is straight above or below (x difference zero), the previous facing
            // is kept.
            if (direction.x > 0)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else if (direction.x < 0)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }

            transform.position = Vector3.MoveTowards(transform.position, positions[birdPositionIndex].position, birdMovementSpeed * Time.deltaTime);

            anim.SetBool("isFlying", true);
            // Within 0.1 units counts as arrival; the index wraps, so with three points it goes 0,
            // 1, 2, 0.
            if (Vector3.Distance(transform.position, positions[birdPositionIndex].position) < .1f)
            {
                birdWaitTimeCounter = birdWaitTime;
                birdPositionIndex = (birdPositionIndex + 1) % positions.Length;
            }
        }
    }
}
