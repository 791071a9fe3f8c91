/*
 * Breakable crate: each hit lowers health by one. When health reaches zero, the crate breaks,
 * scatters coinAmount coins and is removed after 4 s.
 */
using UnityEngine;

public class CrateController : MonoBehaviour
{
    private Animator anim;
    public GameObject impactEffect;
    public GameObject coinPrefab;
    private BoxCollider2D boxCollider;
    /// <summary>
    /// With the default of 3, the first two hits play the hit animation and the third breaks the
    /// crate.
    /// </summary>
    public int health = 3;
    public int coinAmount;
    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    public void HandleCrateDamage()
    {
        health--;
        SoundManager.instance.PlaySoundWithRandomPitch(1);

        if (health <= 0)
        {
            SoundManager.instance.PlaySound(9);

            anim.SetTrigger("break");
            
            boxCollider.enabled = false;

            for (int i = 0; i < coinAmount; i++)
            {
                // randomDir is -1 or 1, and coin i is placed i*0.4 units to a random side. For
                // example, coin 0 sits at the center and coin 2 lands 0.8 left or right.
                int randomDir = Random.Range(0, 2) * 2 -1;
                Vector3 randomCoinPosition = new Vector3(transform.position.x + randomDir * i * 0.4f, transform.position.y, transform.position.z);
                Instantiate(coinPrefab, randomCoinPosition, transform.rotation);
            }
            
            Destroy(gameObject, 4f);
        }
        else
        {
            anim.SetTrigger("hit");
            Instantiate(impactEffect, transform.position, transform.rotation);
        }
    }
}
