/*
 * Ground enemy that charges the player. When the player comes within scanRadius, it picks a
 * direction once and runs that way at runningSpeed for chargeTime seconds, then checks range
 * again. Touching the player deals 20 damage with knockback, and TakeDamage handles health,
 * bleeding and a one-time death.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoarController : MonoBehaviour
{
    private Animator anim;
    public float walkingSpeed;
    public float runningSpeed;
    private Rigidbody2D rb;
    public GameObject spawnLoot;
    public GameObject bleedEffect;
    public Slider HealthBar;
    public float scanRadius;
    public bool isDead; 
    public bool isCharging;
    public float chargeTime;
    public float chargeTimer;
    private Vector2 playerLocation;
    private int facingDirection;
    public int maxHealth;
    public int currentHealth;
    
    private void Awake()
    {
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
    }
    void Start()
    {
        currentHealth = maxHealth;
        isDead = false;
        UpdateHealthbar();
    }

    void Update()
    {
        if(isDead == true)
        {
            return;
        }

        playerLocation = GameObject.FindGameObjectWithTag("Player").transform.position;
        // Direction is fixed when a charge starts and is not updated during it, so the boar can
        // run past the player. If the player is still in range when the charge ends, the next
        // frame starts a new charge facing them again.
        if(Vector2.Distance(transform.position, playerLocation) < scanRadius && !isDead && !isCharging)
        {
            Rotate();
            isCharging=true;
            chargeTimer = chargeTime;
        }

        if (isCharging)
        {
            // For example, chargeTime 2 gives roughly two seconds of running before isCharging
            // clears.
            chargeTimer-=Time.deltaTime;

            if(chargeTimer > 0)
            {
                rb.linearVelocityX = runningSpeed * facingDirection;
                anim.SetBool("isRunning",true);
            }
            else
            {
                isCharging = false;
                anim.SetBool("isRunning",false);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            PlayerHealthController.instance.TakeDamage(20);
            PlayerMovementController.instance.MakePlayerKnockback();
        }
    }

    public void TakeDamage(int damage)
    {
        SoundManager.instance.PlaySound(1);
        currentHealth -= damage;

        Destroy(Instantiate(bleedEffect, transform.position, Quaternion.identity), 1);
        UpdateHealthbar();

        if(currentHealth <= 0 && !isDead)
        {
            // Disabling the collider and the Rigidbody2D simulation takes the dying boar out of
            // physics, so it stops colliding with the player.
            rb.GetComponent<PolygonCollider2D>().enabled=false;
            rb.simulated = false;
            isDead = true;
            rb.linearVelocity = Vector2.zero;
            anim.SetTrigger("dead");
            // Loot is spawned once, guarded by the isDead check above.
            Instantiate(spawnLoot, transform.position, transform.rotation);
            Destroy(gameObject, 3f);
        }
    }

    /// <summary>
    /// facingDirection is also the charge direction sign, so this must run before charging.
    /// </summary>
    void Rotate()
    {
        facingDirection = transform.position.x < playerLocation.x ? 1 : -1;
        rb.transform.localScale = facingDirection == 1 ? new Vector3(1, 1, 1 ) : new Vector3(-1, 1, 1);
    }

    private void UpdateHealthbar()
    {
        HealthBar.value = currentHealth;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, scanRadius);
    }
}
