/*
 * Spider enemy that patrols a loop of waypoints with pauses, chases the player sideways when
 * within spiderScanDistance, and bites on trigger contact. isAttacking is shared state, set both
 * by a bite and by arrow knockback. While it is true the spider neither chases nor bites, so it
 * falls back to patrolling. MakeSpiderKnockback, started by arrows, handles health loss and death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpiderController : MonoBehaviour
{
    public Transform[] positions;
    private Animator anim;
    public GameObject spawnLoot;
    public GameObject bleedEffect;
    public Slider spiderHealthbar;
    public int maxHealth;
    public int currentHealth;
    public bool isDead;
    public float spiderScanDistance;
    public float spiderSpeed;
    public float waitTimer;
    public float timeToWait;
    public int positionIndex;
    public bool isAttacking;
    private Transform playerPosition;
    private Rigidbody2D rb;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
    }
    void Start()
    {
        currentHealth = maxHealth;
        spiderHealthbar.maxValue = maxHealth;
        spiderHealthbar.value = currentHealth;
        foreach (Transform position in positions)
        {
            // Waypoints are detached so they stay put while the spider moves.
            position.parent = null;
        }
        waitTimer = timeToWait;
        playerPosition = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        if(isDead == true)
        {
            return;
        }

        if(Vector2.Distance(transform.position, playerPosition.position) < spiderScanDistance && !isAttacking)
        {
            // The target keeps the spider's own y and z, so chasing only moves it sideways.
            Vector3 chaseTarget = new Vector3(playerPosition.position.x, transform.position.y, transform.position.z);
            anim.SetBool("isMoving", true);
            transform.position = Vector2.MoveTowards(transform.position, chaseTarget, spiderSpeed * Time.deltaTime);
            if (playerPosition.position.x > transform.position.x)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else if (playerPosition.position.x < transform.position.x)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
        else
        {
            // This branch is also reached during a bite cooldown or knockback, so the spider may
            // keep patrolling while isAttacking is set.
            if (waitTimer > 0)
            {
                waitTimer -= Time.deltaTime;
                anim.SetBool("isMoving", false);
            }
            else
            {
                anim.SetBool("isMoving", true);
                Vector3 direction = positions[positionIndex].position - transform.position;

                if (direction.x > 0)
                {
                    transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else if (direction.x < 0)
                {
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                }

                transform.position = Vector2.MoveTowards(transform.position, positions[positionIndex].position, spiderSpeed * Time.deltaTime);

                // Arrival within 0.1 units resets the pause and advances the index, wrapping at
                // the end, for example 1, 2, 0 with three points.
                if (Vector2.Distance(transform.position, positions[positionIndex].position) < .1f)
                {
                    waitTimer = timeToWait;
                    positionIndex++;
                    positionIndex %= positions.Length;
                }
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, spiderScanDistance);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !isAttacking)
        {
            anim.SetTrigger("attack");
            isAttacking = true;
            // The cooldown clears isAttacking after 1.5 s, which limits bites to one per 1.5 s
            // while the player stays in contact.
            StartCoroutine(SetIsAttackingToFalse());
            PlayerHealthController.instance.TakeDamage(20);
            PlayerMovementController.instance.MakePlayerKnockback();
        }
    }

    IEnumerator SetIsAttackingToFalse()
    {
        yield return new WaitForSeconds(1.5f);
        isAttacking = false;
    }

    public IEnumerator MakeSpiderKnockback()
    {
        // This is set first so the spider cannot bite or chase while being knocked back.
        isAttacking=true;
        rb.linearVelocity = Vector2.zero;
        yield return new WaitForSeconds(0.1f);
        SoundManager.instance.PlaySound(1);
        currentHealth--;
        Destroy(Instantiate(bleedEffect, transform.position, Quaternion.identity), 1f);
        UpdateHealthbar();
        if(currentHealth <= 0)
        {
            isDead = true;
            spiderHealthbar.gameObject.SetActive(false);
            // The box colliders stop being triggers and the tag is cleared, so arrows no longer
            // match the Spider branch and the body stays solid.
            BoxCollider2D[] boxColliders = gameObject.GetComponents<BoxCollider2D>();
            foreach(BoxCollider2D boxCollider in boxColliders)
            {
                boxCollider.isTrigger = false;
            }
            gameObject.tag = "Untagged";
            // Health is clamped to zero so the value does not stay negative after death.
            currentHealth = 0;
            anim.SetTrigger("die");
            Instantiate(spawnLoot, transform.position, Quaternion.identity);
            Destroy(gameObject, 3f);
        }
        else
        {
            // Five pushes 0.05 s apart drive the spider away from its facing side at 3 units per
            // second horizontally. After 0.5 s more it stops and isAttacking is released.
            for(int i=0;i<5;i++)
            {
                rb.linearVelocity = new Vector2(-transform.localScale.x * 3, transform.localScale.y);
                yield return new WaitForSeconds(0.05f);
            }
            anim.SetBool("isMoving", false);
            yield return new WaitForSeconds(0.5f);
            rb.linearVelocity = Vector2.zero;
            isAttacking=false;
        }
    }
    private void UpdateHealthbar()
    {
        spiderHealthbar.value = currentHealth;
    }
}
