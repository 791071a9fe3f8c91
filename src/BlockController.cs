/*
 * Bump block that reacts when the player is detected just below it. It plays a bump animation,
 * rises 0.3 units and sinks back, and spawns a single coin 0.5 units above its start.
 */
using UnityEngine;

public class BlockController : MonoBehaviour
{
    private Animator anim;
    private Vector3 movementDirection = Vector3.up;
    private Vector3 originalPosition;
    private Vector3 animPosition;

    public Transform bottomPoint;
    public LayerMask playerLayer;
    private bool isAnimStarted = false;
    private bool wasBumped = false;
    public GameObject coinPrefab;
    private Vector3 coinPosition;
    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        originalPosition = transform.position;
        animPosition = transform.position;
        // The top of the bump and the coin height are fixed offsets from the starting position:
        // 0.3 and 0.5 units up.
        animPosition.y += 0.3f;
        coinPosition = transform.position;
        coinPosition.y += 0.5f; 
    }

    void Update()
    {
        CheckCollision();
        StartAnimation();
    }

    void CheckCollision()
    {
        // wasBumped is set on the first hit and never cleared, so the block pays out one coin
        // only.
        if (!wasBumped)
        {
            // A short 0.1-unit ray goes straight down from bottomPoint, filtered to playerLayer,
            // so only a player touching the underside counts.
            RaycastHit2D hit = Physics2D.Raycast(bottomPoint.position, Vector2.down, 0.1f, playerLayer);
            if (hit && hit.collider.gameObject.CompareTag("Player"))
            {
                SoundManager.instance.PlaySoundWithRandomPitch(10);
                anim.Play("mat");
                isAnimStarted = true;
                wasBumped = true;
                Instantiate(coinPrefab, coinPosition, Quaternion.identity);
            }
        }
    }

    void StartAnimation() 
    {
        if (isAnimStarted) 
        { 
            // The block moves at one unit per second along its local axis, so the 0.3-unit rise
            // takes about 0.3 s.
            transform.Translate(movementDirection * Time.smoothDeltaTime);
            
            if(transform.position.y>=animPosition.y)
            {
                movementDirection = Vector3.down;
                
            }

            // Motion stops once the block is back at or below its start height.
            if (transform.position.y <= originalPosition.y)
            {
                isAnimStarted=false;

            }
        }
    }
}
