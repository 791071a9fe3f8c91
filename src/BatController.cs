/*
 * Flying enemy that chases the player once inside scanAreaRadius, bites on trigger contact, and
 * dies into a falling body that drops loot. attackTimer is the shared cooldown: a bite sets it to
 * attackTime, and Update keeps the bat frozen until the timer counts below zero. With attackTime
 * 1, the bat pauses about one second after each bite. Health can drop through TakeDamage or
 * MakeBatKnockback, and both end in a similar death setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BatController : MonoBehaviour
{
    public float batSpeed;
    public float scanAreaRadius;
    private Transform target;
    private Animator anim;
    private Rigidbody2D rb;
    private EdgeCollider2D edgeCollider;
    public GameObject spawnLoot;
    public GameObject bleedEffect;
    public Slider batHealthBar;
    public float attackTime;
    private float attackTimer;
    private float distance;
    private int facingDirection;
    public int maxHealth;
    public int currentHealth;
    public bool isDead;
    private void Awake()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        edgeCollider = GetComponent<EdgeCollider2D>();
    }

    void Start()
    {
        currentHealth = maxHealth;
        UpdateHealthBar();
    }

    void Update()
    {
        // This is strictly below zero, while the bite check uses <= 0, so at exactly zero a bite
        // is allowed but the bat waits one more frame before moving.
        if (attackTimer < 0)
        {
            // A destroyed player Transform compares as false in Unity, so the bat just stops
            // acting.
            if(target && !isDead && !GameManager.instance.isDead)
            {
                BatRotate();
                distance = Vector2.Distance(transform.position, target.position);
                if (distance < scanAreaRadius)
                {
                    anim.SetTrigger("fly");
                    transform.position = Vector2.MoveTowards(transform.position, target.position, batSpeed * Time.deltaTime);
                }
            }
        }
        else
        {
            attackTimer -= Time.deltaTime;
        }
    }

    void BatRotate()
    {
        // Facing is +1 when the player is to the right, otherwise -1, and the sign is written
        // straight into the x scale to mirror the sprite.
        facingDirection = transform.position.x < target.position.x ? 1 : -1;
        transform.localScale = new Vector3(facingDirection, 1, 1);
    }

    public void TakeDamage(int damage)
    {
        SoundManager.instance.PlaySoundWithRandomPitch(1);
        currentHealth -= damage;
        Destroy(Instantiate(bleedEffect, transform.position, Quaternion.identity), 1f);
        UpdateHealthBar();
        // The isDead check lets the death setup run once even if more hits land during the 3 s
        // before removal.
        if (currentHealth <= 0 && !isDead)
        {
            gameObject.tag = "Untagged";
            rb.linearVelocity = Vector2.zero;
            // The edge collider is swapped for the box collider and gravity is turned on, so the
            // body drops instead of hovering.
            edgeCollider.enabled = false;
            rb.gravityScale = 1;
            gameObject.GetComponent<BoxCollider2D>().enabled = true;
            attackTimer = attackTime;
            isDead = true;
            anim.SetTrigger("die");
            Instantiate(spawnLoot, transform.position, Quaternion.identity);
            Destroy(gameObject, 3f);
        }
    }

    public IEnumerator MakeBatKnockback()
    {
        rb.linearVelocity = Vector2.zero;
        yield return new WaitForSeconds(0.1f);
        SoundManager.instance.PlaySound(1);
        currentHealth -= 1;
        UpdateHealthBar();
        if(currentHealth <= 0)
        {
            // TakeDamage, called first by the sword, may have killed the bat and dropped its loot.
            if (!isDead) Instantiate(spawnLoot, transform.position, Quaternion.identity);
            isDead = true;
            edgeCollider.enabled = false;
            rb.gravityScale = 1;
            gameObject.GetComponent<BoxCollider2D>().enabled = true;
            anim.SetTrigger("die");
            Destroy(gameObject, 3f);
        }
        else
        {
            // Five pushes 0.05 s apart (0.25 s in total) move the bat away from its facing side at
            // 3 units per second horizontally, with y velocity equal to the y scale. It is then
            // held 0.1 s more before stopping.
            for(int i=0; i < 5; i++)
            {
                rb.linearVelocity = new Vector2(-transform.localScale.x * 3, transform.localScale.y);
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(0.1f);
            rb.linearVelocity = Vector2.zero;
        }
    }

    void OnTriggerStay2D (Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (attackTimer <= 0)
            {
                // Resetting the timer here also freezes chasing in Update for attackTime seconds.
                attackTimer = attackTime;
                anim.SetTrigger("attack");
                rb.linearVelocity = Vector2.zero;
                PlayerHealthController.instance.TakeDamage(10);
                PlayerMovementController.instance.MakePlayerKnockback();
            }
        }   
    }

    void UpdateHealthBar()
    {
        batHealthBar.value = currentHealth;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, scanAreaRadius);
    }
}
